/*
 * Darkens the screen for 3 seconds: the darkened screen is played on start, doubled on a repeat
 * pickup, and reversed when the effect ends.
 */
namespace Chicken.Effects.Common
{
    using System;

    using Chicken.Screens.Gameplay;
    using Chicken.SpecialEffects;

    class LanternEffect : CollectibleEffect
    {
        #region Static Fields

        #endregion

        #region Public Properties

        public override EEffect Name
        {
            get { return EEffect.Lantern; }
        }
        public override TimeSpan Duration
        {
            get { return TimeSpan.FromSeconds(3); }
        }
        #endregion

        #region Public Methods and Operators

        #region Methods

        public override void DoubleEffect()
        {
            base.DoubleEffect();
            GameComponents.Instance.GameplayScreen.SpecialEffectsHandler.DoubleSpecialEffect(ESpecialEffect.DarkenedScreen);
        }

        public override void StartEffect()
        {
            base.StartEffect();
            GameComponents.Instance.GameplayScreen.SpecialEffectsHandler.PlaySpecialEffect(ESpecialEffect.DarkenedScreen);
        }

        public override void EndEffect()
        {
            base.EndEffect();
            // The end reverses the darkened screen rather than removing it.
            GameComponents.Instance.GameplayScreen.SpecialEffectsHandler.ReverseSpecialEffect(ESpecialEffect.DarkenedScreen);
        }

        #endregion

        #endregion
    }
}
