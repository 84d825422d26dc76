/*
 * Shows an unlock announcement: a sprite with a line of text below it and an optional "Unlocked"
 * label. Play builds three animated elements at fixed screen positions. Update and Draw advance
 * and render all three only while the sprite's element still reports unfinished transitions. Play
 * must run first, because Update and Draw skip their work while that element is null.
 */
using System;
using Chicken.Textures;
using Chicken.UserControls;
using Microsoft.Xna.Framework;
using Jalnonor.Games.Common.Rendering;
using Microsoft.Xna.Framework.Graphics;
using Chicken.Extensions;

namespace Chicken.SpecialEffects
{
    public class UnlockedThingieSplash
    {
        private FosufidRenderElement _fosuRe;
        private FosufidSpriteFont _fosuText;
        private FosufidSpriteFont _fosuUnlocked;
        private StaticSprite _sprite;


        public void Play(StaticSprite unlockSprite, string text, bool showUnlocked = true)
        {
            _sprite = unlockSprite;
            // Half the unscaled size as origin places the sprite by its center at (240, 400).
            _sprite.Origin = unlockSprite.UnscaledSize / 2f;
            _fosuRe = new FosufidRenderElement(_sprite, false, new Vector2(240, 400), 0, 2, 1, 1, TimeSpan.FromSeconds(0.75), 0.2f);
            _fosuRe.Alpha = 1;

            _fosuText = new FosufidSpriteFont(EFont.HashuFontLarger, text, Color.Gray, false, new Vector2(240, 600), 1, 1, 0, 1, TimeSpan.FromSeconds(0.75), 0.2f, 480, 1);
            _fosuText.Alpha = 1;

            // The label element is built in both branches, so Update and Draw can call it without
            // a null check; when hidden, the four numeric arguments after its position are 0, 0,
            // 0, 0 instead of 1, 1, 0, 1.
            if (showUnlocked)
            {
                _fosuUnlocked = new FosufidSpriteFont(EFont.HashuFontLarger, Strings.Unlocked, Color.Gray, false, new Vector2(240, 650), 1, 1, 0, 1, TimeSpan.FromSeconds(0.75), 0.2f, 480, 1);
                _fosuUnlocked.Alpha = 1;
            }
            else
            {
                _fosuUnlocked = new FosufidSpriteFont(EFont.HashuFontLarger, Strings.Unlocked, Color.Gray, false, new Vector2(240, 650), 0, 0, 0, 0, TimeSpan.FromSeconds(0.75), 0.2f, 480, 1);
                _fosuUnlocked.Alpha = 1;
            }
        }

        public void Update(GameTime gameTime)
        {
            // The sprite element alone decides when the splash stops; the two text elements are
            // advanced on its schedule.
            if (_fosuRe != null && !_fosuRe.TransitionsOver)
            {
                _fosuRe.Update(gameTime);
                _fosuText.Update(gameTime);
                _fosuUnlocked.Update(gameTime);
            }
        }

        public void Draw(GameTime gameTime)
        {
            // Once the sprite's transitions end, nothing is drawn until Play is called again.
            if (_fosuRe != null && !_fosuRe.TransitionsOver)
            {
                _fosuRe.Draw(gameTime);
                _fosuText.Draw(gameTime);
                _fosuUnlocked.Draw(gameTime);
            }
        }
    }
}
