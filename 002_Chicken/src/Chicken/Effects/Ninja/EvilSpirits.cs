/*
 * Runs a 15-second effect that ends by killing the chicken. While it is active, it attaches a
 * spirit glow clip to the chicken on the first Update and then every 3.5 seconds. In the final two
 * seconds it starts the BlackScreen special effect once. Ending kills the chicken, fades the glow
 * clips and removes the black screen; cancelling stops the background loop and clears the clips
 * and black screen without killing.
 */
using System;
using Chicken.Collectibles;
using Chicken.Player;
using Chicken.Screens.Gameplay;
using Chicken.Sounds;
using Chicken.Textures;
using Chicken.Extensions;
using Microsoft.Xna.Framework;

namespace Chicken.Effects.Ninja
{
    class EvilSpirits : CollectibleEffect
    {
        public override EEffect Name
        {
            get { return EEffect.EvilSpirits; }
        }

        public override TimeSpan Duration
        {
            get { return TimeSpan.FromSeconds(Seconds); }
        }

        public override bool KillsOnEnded
        {
            get { return true; }
        }

        GameComponents _components = GameComponents.Instance;

        public const float Seconds = 15;
        /// <summary>
        /// Threshold for the black screen: with the 15-second duration, it starts once about 13
        /// seconds have passed.
        /// </summary>
        TimeSpan TwoSeconds = TimeSpan.FromSeconds(2);

        private float _timeToNextBurst;
        /// <summary>
        /// Set after BlackScreen starts, so it is played only once per run; StartEffect clears it.
        /// </summary>
        private bool _isTintScreenActive;

        protected override GameplaySounds? LoopingBackgroundSound
        {
            get { return GameplaySounds.SpiritsLoop; }
        }

        public override void StartEffect()
        {
            base.StartEffect();
            _timeToNextBurst = 0;
            _isTintScreenActive = false;
        }

        public override void EndEffect()
        {
            base.EndEffect();
            _components.GameplayScreen.TestSubject.KillChicken("EvilSpirits", null);
            RemoveClips();
            _components.GameplayScreen.SpecialEffectsHandler.RemoveSpecialEffect(ESpecialEffect.BlackScreen);
        }

        /// <summary>
        /// Only forwards to the special effects handler's doubling of BlackScreen; this override
        /// does not call the base method.
        /// </summary>
        public override void DoubleEffect()
        {
            _components.GameplayScreen.SpecialEffectsHandler.DoubleSpecialEffect(ESpecialEffect.BlackScreen);
        }

        public override void CancelEffect()
        {
            if (_backgroundLoop != null)
            {
                _backgroundLoop.Stop();
            }
            RemoveClips();
            _components.GameplayScreen.SpecialEffectsHandler.RemoveSpecialEffect(ESpecialEffect.BlackScreen);
        }

        protected void RemoveClips()
        {
            // Fades every clip stuck with the "evilSpirits" tag, which Update gives to each glow
            // clip.
            _components.GameplayScreen.AnimationsHelper.FadeClips("evilSpirits", 2);
        }

        public override void Update(GameTime time)
        {
            GameplayScreen screen = _components.GameplayScreen;

            base.Update(time);

            _timeToNextBurst -= (float)time.ElapsedGameTime.TotalSeconds;
            if (_timeToNextBurst <= 0)
            {
                var ac = _components.GameplayScreen.AnimationsRenderer.AddActiveClip("OCEC/EvilSpirits", Vector2.Zero, false, SpriteSheet, "dojo_spirit_glow");
                screen.AnimationsHelper.StickToSubject(ac, Vector2.Zero,"evilSpirits");
                _timeToNextBurst = 3.5f;
            }

            if (RemainingTime<TwoSeconds&&!_isTintScreenActive)
            {
                _components.GameplayScreen.SpecialEffectsHandler.PlaySpecialEffect(ESpecialEffect.BlackScreen);
                _isTintScreenActive = true;
            }
        }
    }
}
