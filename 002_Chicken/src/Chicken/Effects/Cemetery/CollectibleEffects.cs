/*
 * Gives the subject a 20-second burning state that ends in death. Starting it flags the subject as
 * on fire under this effect's Id. Each Update spawns a fire clip about once a second and stuck to
 * the subject, and triggers the blood screen once when under two seconds remain. The natural end
 * kills the subject and fades the clips tagged "fire". Cancelling clears the flag, the clips and
 * the blood screen without killing.
 */
namespace Chicken.Effects.Cemetery
{
    using System;

    using Chicken.Player;
    using Chicken.SpecialEffects;
    using Chicken.Sounds;
    using Chicken.States.Special;

    using Microsoft.Xna.Framework;

    internal class FireEffect : EffectWithPersistentId
    {
        #region Static Fields

        #endregion

        #region Fields

        /// <summary>
        /// Once RemainingTime drops below this, the blood screen is triggered.
        /// </summary>
        private readonly TimeSpan TwoSeconds = TimeSpan.FromSeconds(2.0);
        private GameComponents _components = GameComponents.Instance;
        /// <summary>
        /// Stops the blood screen from being played again on later frames; StartEffect re-arms it.
        /// </summary>
        private bool _once;
        /// <summary>
        /// Seconds until the next fire clip is spawned; counted down by elapsed game time.
        /// </summary>
        private float timeToNextBurst;

        #endregion

        #region Public Properties

        public override EEffect Name
        {
            get { return EEffect.Fire; }
        }

        public override TimeSpan Duration
        {
            get { return TimeSpan.FromSeconds(20); }
        }

        public override bool KillsOnEnded
        {
            get
            {
                return true;
            }
        }

        protected override GameplaySounds? LoopingBackgroundSound
        {
            get
            {
                return GameplaySounds.FireLoop;
            }
        }
        #endregion

        #region Public Methods and Operators

        #region Methods

        public override void StartEffect()
        {
            base.StartEffect();
            var gameplay = GameComponents.Instance.GameplayScreen;

            gameplay.TestSubject.IsOnFire.Add(Id, true);
            _once = false;
            // Zero makes the first Update spawn a clip at once.
            this.timeToNextBurst = 0;
        }

        public override void Update(GameTime time)
        {
            base.Update(time);
            this.timeToNextBurst -= (float)time.ElapsedGameTime.TotalSeconds;
            var gameplay = GameComponents.Instance.GameplayScreen;
            // After a spawn the timer is 1, so at 60 frames per second (about 0.0167 s each) the
            // next clip comes roughly 60 frames later.
            if (this.timeToNextBurst <= 0)
            {
                var cr = gameplay.AnimationsRenderer.AddActiveClip("ChickenOnFire", Vector2.Zero, false, SpriteSheet, "particle_1", false);
                // The "fire" tag is what FadeClips uses in EndEffect and CancelEffect to find
                // these clips.
                gameplay.AnimationsHelper.StickToSubject(cr, Vector2.Zero, "fire");
                this.timeToNextBurst = 1;
            }
            
            if (RemainingTime < TwoSeconds && !_once)
            {
                _components.GameplayScreen.SpecialEffectsHandler.PlaySpecialEffect(ESpecialEffect.BloodScreen);
                _once = true;
            }
        }

        public override void EndEffect()
        {
            base.EndEffect();
            var gameplay = _components.GameplayScreen;
            gameplay.TestSubject.IsOnFire.Remove(Id);
            // Only the natural end kills; CancelEffect leaves the subject alive.
            gameplay.TestSubject.KillChicken("FireEffect", null);
            gameplay.AnimationsHelper.FadeClips("fire", 4);
            _components.GameplayScreen.SpecialEffectsHandler.RemoveSpecialEffect(ESpecialEffect.BloodScreen);
        }

        public override void CancelEffect()
        {
            // The looping sound is stopped here directly, and the clips fade over 2 instead of 4
            // as on the natural end.
            if (_backgroundLoop != null)
            {
                _backgroundLoop.Stop();
            }

            var gameplayScreen = GameComponents.Instance.GameplayScreen;
            gameplayScreen.AnimationsHelper.FadeClips("fire", 2);
            gameplayScreen.TestSubject.IsOnFire.Remove(Id);
            gameplayScreen.SpecialEffectsHandler.RemoveSpecialEffect(ESpecialEffect.BloodScreen);
        }

        public override void DoubleEffect()
        {
            // A second pickup of the same effect only doubles the blood screen here.
            _components.GameplayScreen.SpecialEffectsHandler.DoubleSpecialEffect(ESpecialEffect.BloodScreen);
        }

        #endregion

        #endregion
    }
}
