/*
 * Poisons the chicken for 15 seconds, with the Antidote as its paired effect and PoisonedLoop as
 * its background loop. Starting shows the poison overlay, and Update attaches a bubble clip to the
 * chicken under the "poison" tag every second. Ending normally kills the chicken and fades the
 * bubbles; cancelling fades them and removes the overlay without the kill.
 */
using System;
using Chicken.Effects;
using Chicken.Extensions;
using Chicken.Motions;
using Chicken.Screens.Gameplay;
using Chicken.Sounds;
using Microsoft.Xna.Framework;

namespace Chicken.Effects.Cemetery
{
    class PoisonEffect : CollectibleEffect
    {
        public const float PoisonSeconds = 15;
        private float timeToNextBurst;
        private GameComponents _components = GameComponents.Instance;

        public override EEffect Name
        {
            get { return EEffect.Poison; }
        }

        public override TimeSpan Duration
        {
            get { return TimeSpan.FromSeconds(PoisonSeconds); }
        }

        public override EEffect? PairEffect
        {
            get { return EEffect.Antidote; }
        }

        public override bool KillsOnEnded
        {
            get { return true; }
        }

        protected override GameplaySounds? LoopingBackgroundSound
        {
            get { return GameplaySounds.PoisonedLoop; }
        }

        public override void StartEffect()
        {
            base.StartEffect();
            GameComponents.Instance.GameplayScreen.SpecialEffectsHandler.PlaySpecialEffect(ESpecialEffect.PoisonOverlay);
            // Zero makes the first bubble appear on the first Update.
            timeToNextBurst = 0;
        }

        public override void EndEffect()
        {
            base.EndEffect();
            GameComponents.Instance.GameplayScreen.TestSubject.KillChicken("Poison", null);
            RemoveClips();
            _components.GameplayScreen.SpecialEffectsHandler.RemoveSpecialEffect(ESpecialEffect.PoisonOverlay);
        }

        public override void DoubleEffect()
        {
            _components.GameplayScreen.SpecialEffectsHandler.DoubleSpecialEffect(ESpecialEffect.PoisonOverlay);
        }

        /// <summary>
        /// Cancelling stops the loop, removes the overlay and fades the bubbles, but does not kill
        /// the chicken.
        /// </summary>
        public override void CancelEffect()
        {
            if (_backgroundLoop != null)
                _backgroundLoop.Stop();

            _components.GameplayScreen.SpecialEffectsHandler.RemoveSpecialEffect(ESpecialEffect.PoisonOverlay);
            RemoveClips();
        }

        /// <summary>
        /// Fades the bubble clips that StickToSubject registered under the "poison" tag, passing
        /// 2.0 to FadeClips.
        /// </summary>
        protected void RemoveClips()
        {
            GameplayScreen gps = GameComponents.Instance.GameplayScreen;
            gps.AnimationsHelper.FadeClips("poison", 2.0f);
        }

        public override void Update(GameTime time)
        {
            GameplayScreen gps = GameComponents.Instance.GameplayScreen;
            base.Update(time);

            // Counts down by frame time, so at 60 frames per second a burst comes about every 60
            // frames. Resetting to 1 instead of adding 1 drops any overshoot, so long frames
            // stretch the interval slightly.
            timeToNextBurst -= (float)time.ElapsedGameTime.TotalSeconds;
            if (timeToNextBurst <= 0)
            {
                ClipRenderer r = GameComponents.Instance.GameplayScreen.AnimationsRenderer.AddActiveClip("poisonLoop", Vector2.Zero, false, SpriteSheet, "bubble", false);
                gps.AnimationsHelper.StickToSubject(r, Vector2.Zero, "poison");
                timeToNextBurst = 1f;
            }
        }
    }
}
