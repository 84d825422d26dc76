/*
 * A three-second effect that drives the gameplay special-effects handler for
 * ESpecialEffect.NinjaMask. Start plays it, DoubleEffect doubles it and EndEffect reverses it,
 * each after the base lifecycle call.
 */
using System;

namespace Chicken.Effects.Ninja
{
    class NinjaMaskEffect : CollectibleEffect
    {
        public override EEffect Name { get { return EEffect.NinjaMask; } }

        public override TimeSpan Duration { get { return TimeSpan.FromSeconds(3); } }

        /// <summary>
        /// GameComponents.Instance is read when the effect is constructed, so it must exist by the
        /// time the ByName factory runs.
        /// </summary>
        GameComponents _components = GameComponents.Instance;

        public override void StartEffect()
        {
            base.StartEffect();
            _components.GameplayScreen.SpecialEffectsHandler.PlaySpecialEffect(ESpecialEffect.NinjaMask);
        }

        public override void DoubleEffect()
        {
            base.DoubleEffect();

            _components.GameplayScreen.SpecialEffectsHandler.DoubleSpecialEffect(ESpecialEffect.NinjaMask);
        }

        public override void EndEffect()
        {
            base.EndEffect();
            _components.GameplayScreen.SpecialEffectsHandler.ReverseSpecialEffect(ESpecialEffect.NinjaMask);
        }
    }
}
