/*
 * Instantly resets the delayed effect manager and changes each active collectible effect that has
 * a positive multiplier. Effects that kill when they end have their remaining time halved; all
 * others are restarted at their full duration.
 */
using System;

namespace Chicken.Effects.Cemetery
{
    class BadLuckEffect : CollectibleEffect
    {
        public override EEffect Name
        {
            get
            {
                return EEffect.BadLuck;
            }
        }

        public override bool IsInstant
        {
            get
            {
                return true;
            }
        }

        public override TimeSpan Duration
        {
            get
            {
                return new TimeSpan();
            }
        }

        public override void ApplyInstantEffect()
        {
            base.ApplyInstantEffect();

            var gameplayScreen = GameComponents.Instance.GameplayScreen;
            gameplayScreen.DelayedEffectManager.Reset();

            foreach (var effect in gameplayScreen.CollectibleEffectManager.Effects)
            {
                if (effect.Multiplier > 0)
                    effect.RemainingTime = effect.KillsOnEnded ? TimeSpan.FromTicks(effect.RemainingTime.Ticks / 2) : effect.Duration;
            }
        }
    }
}
