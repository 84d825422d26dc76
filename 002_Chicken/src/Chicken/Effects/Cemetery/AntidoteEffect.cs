/*
 * Heals the chicken when collected by queuing a one-shot Healer component on the gameplay screen.
 * On its next Update the healer heals the chicken, shows the antidote text in the collected splash
 * and removes itself from the random components list.
 */
using System;
using Chicken.Screens.Gameplay;
using Chicken.Textures;
using Microsoft.Xna.Framework;

namespace Chicken.Effects.Cemetery
{
    class AntidoteEffect : CollectibleEffect
    {
        private Healer _healer;

        public override EEffect Name
        {
            get
            {
                return EEffect.Antidote;
            }
        }

        public override TimeSpan Duration
        {
            get
            {
                return TimeSpan.Zero;
            }
        }

        public override bool IsInstant
        {
            get
            {
                return true;
            }
        }

        public override void LoadContent(ISpriteSheet sheet)
        {
            base.LoadContent(sheet);
            // One healer per effect instance, reused each time the antidote applies.
            _healer = new Healer();
        }

        public override void ApplyInstantEffect()
        {
            base.ApplyInstantEffect();

            var gameplayScreen = GameComponents.Instance.GameplayScreen;
            // Healing happens in the healer's next Update, not here.
            gameplayScreen.RandomComponents.Add(_healer);
        }
    }

    class Healer : IComponent
    {
        #region IComponent members
        public void Update(GameTime time)
        {
            var gameplayScreen = GameComponents.Instance.GameplayScreen;
            gameplayScreen.HealChicken();

            gameplayScreen.CollectedSplash.SetNewText(Strings.Antidote, -1);

            // Removing itself right after healing makes each add heal exactly once.
            gameplayScreen.RandomComponents.Remove(this);
        }

        public void DrawBehind(GameTime time)
        {
            
        }

        public void RemoveAndDestroy()
        {
        }
        #endregion
    }
}
