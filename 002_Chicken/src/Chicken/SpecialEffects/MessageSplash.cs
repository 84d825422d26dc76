/*
 * Shows short splash messages as up to four stacked text lines: each message is split on '%' and
 * each piece goes to one of four preallocated FosufidSpriteFont instances. Random messages come
 * from a pool that loses each message it picks. When the pool is empty it is refilled, alternating
 * between the general and the special list. Update and Draw only touch lines whose transitions are
 * still running.
 */
using Chicken.UserControls;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Chicken.SpecialEffects
{
    public class MessageSplash
    {
        private const char SpecialChar = '%';

        private Vector2 _centerScreen = new Vector2(GameConstants.VIRTUAL_RESOLUTION_X / 2, GameConstants.VIRTUAL_RESOLUTION_Y / 2);


        /// <summary>
        /// Number of '%'-separated pieces in the last message. Draw uses it to center the block,
        /// even when it is larger than the four lines available.
        /// </summary>
        private int _usedFosus = 0;

        private bool _isSpecial = false;

        private string[] _initialMessagesGlobal = new string[]
        {
            "Awesomeness%unlocked!",
            "You rock!",
            "Chicken%loves you!",
            "Long way%to go!",
            "A fine day%for falling!",
            "The eagles%are coming!",
            "SUBLIMINAL MSG:%You like this game!",
            "You really%are skilled,%aren't you?",
            "Keep Calm%And%Carry On",
            "GODLIKE!",
            "Chicken...%I am your scientist!",
            "A.W.E.S.O.M.E",
            "Don't try this%at home",
            "Fly, chicken,%Fly!"
        };

        private string[] _initialMessagesSpecial = new string[]
        { 
            "Still % Alive?",
            "The corn is % a lie!",
            "Chickens may live%10 years%New record!"
        };


        List<string> _currentMessages;

        private List<FosufidSpriteFont> _fosuTexts = new List<FosufidSpriteFont>();


        public MessageSplash()
        {
            for (int i = 0; i < 4; i++)
            {
                _fosuTexts.Add(new FosufidSpriteFont(EFont.HashuFontLarger, "", Color.White, false,
                    new Vector2(0, 0), 0.7f, 0.9f, 0, 1, TimeSpan.FromSeconds(1.5), 0.5f, GameConstants.VIRTUAL_RESOLUTION_X, 1));
            }

            _isSpecial = false;

            // With _isSpecial false here, the first pool is the general list; the flag then flips,
            // so the next refill takes the special list.
            SetNewCurrent();
        }

        private void SetNewCurrent()
        {
            _currentMessages = _isSpecial ? _initialMessagesSpecial.ToList() : _initialMessagesGlobal.ToList();
            _isSpecial = !_isSpecial;
        }

        public void Play(string text)
        {
            CreateNewFosu(text);
        }

        private void CreateNewFosu(string text)
        {
            // Pieces beyond the fourth are dropped, and unused lines get empty text so leftovers
            // from a previous message don't show.
            string[] newMSGs = text.Split(SpecialChar);

            _usedFosus = newMSGs.Length;
            for (int i = 0; i < 4; i++)
            {
                if (i < _usedFosus)
                {
                    _fosuTexts[i].SetNewText(newMSGs[i], GameConstants.VIRTUAL_RESOLUTION_X);
                    _fosuTexts[i].ReinitializeTransitions();
                }
                else
                {
                    _fosuTexts[i].SetNewText("", GameConstants.VIRTUAL_RESOLUTION_X);
                    _fosuTexts[i].ReinitializeTransitions();
                }
            }
        }


        public void PlayRandomText()
        {
            string newText;
            // An empty pool is refilled before a message is picked.
            if (_currentMessages.Count > 0)
            {
                newText = GetRandomText();
            }
            else
            {
                SetNewCurrent();
                newText = GetRandomText();
            }
            CreateNewFosu(newText);
        }

        private string GetRandomText()
        {
            int index = _currentMessages.Count == 1 ? 0 : new Random().Next(0, _currentMessages.Count() - 1);
            string val = _currentMessages[index];
            // The picked message leaves the pool, so none repeats until the pool is refilled.
            _currentMessages.Remove(val);
            return val;
        }

        public void Update(GameTime gameTime)
        {

            foreach (FosufidSpriteFont f in _fosuTexts)
            {
                if (f != null && !f.TransitionsOver)
                {
                    f.Update(gameTime);
                }
            }
        }

        public void Draw(GameTime gameTime)
        {
            // Lines are 40 units apart, starting half the block height above the center; with 3
            // pieces, the lines sit 60 and 20 above the center and 20 below it.
            Vector2 basePos = _centerScreen - Vector2.UnitY * 40 * _usedFosus / 2;

            for (int i = 0; i < 4; i++)
            {
                FosufidSpriteFont f = _fosuTexts[i];
                if (f != null && !f.TransitionsOver)
                {
                    f.Position = basePos + i * 40 * Vector2.UnitY;
                    f.Draw(gameTime);
                }
            }
        }
    }
}
