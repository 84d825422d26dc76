/*
 * Plays a blood splatter special effect when collected, and keeps the effect alive until that
 * splatter finishes. StartEffect subscribes to the splatter's ended event and sets MustNotRemove.
 * The handler then clears the flag, asks the collectible effect manager to remove this effect and
 * unsubscribes. Collecting another one while this is active replays the splatter, and ending the
 * effect removes it.
 */
using System;
using Chicken.SpecialEffects;

namespace Chicken.Effects.Butchery
{
    class BucketOfOrgansEffect : CollectibleEffect
    {
        public override EEffect Name
        {
            get
            {
                return EEffect.BucketOfOrgans;
            }
        }

        public override TimeSpan Duration
        {
            get
            {
                return TimeSpan.FromSeconds(3);
            }
        }

        public override void StartEffect()
        {
            base.StartEffect();
            BasicSpecialEffect splatterEffect = GameComponents.Instance.GameplayScreen.SpecialEffectsHandler.PlaySpecialEffect(ESpecialEffect.BloodSplatter);
            splatterEffect.SpecialEffectEnded += OrgansEffectEnded;
            // Stays set for as long as the splatter plays; only OrgansEffectEnded clears it.
            MustNotRemove = true;
        }

        public override void DoubleEffect()
        {
            base.DoubleEffect();
            GameComponents.Instance.GameplayScreen.SpecialEffectsHandler.PlaySpecialEffect(ESpecialEffect.BloodSplatter);
        }

        private void OrgansEffectEnded(BasicSpecialEffect be)
        {
            // Cleared before the removal request so the flag no longer holds the effect.
            MustNotRemove = false;
            var gameplayScreen = GameComponents.Instance.GameplayScreen;
            gameplayScreen.CollectibleEffectManager.RemoveEffect(this);
            // Unsubscribes through the BloodSplatter instance the handler currently returns by
            // name, not through the be argument.
            BasicSpecialEffect bloodSplatter = gameplayScreen.SpecialEffectsHandler.EffectForName(ESpecialEffect.BloodSplatter);
            bloodSplatter.SpecialEffectEnded -= OrgansEffectEnded;
        }

        public override void EndEffect()
        {
            base.EndEffect();
            GameComponents.Instance.GameplayScreen.SpecialEffectsHandler.RemoveSpecialEffect(ESpecialEffect.BloodSplatter);
        }
    }
}
