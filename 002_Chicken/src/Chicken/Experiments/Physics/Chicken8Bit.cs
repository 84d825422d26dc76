/*
 * Runs the corn survival experiment with the debug-mode effect forced on the chicken. At
 * initialization the effect manager is reset and then the effect is added. The effect is added
 * again on reactivation, and again one Update after any death that leaves lives, since checkpoints
 * do not heal.
 */
using Chicken.Effects;
using Chicken.Effects.Physics;
using Chicken.Environment.ChunkConfigs;
using Chicken.Motions;
using Chicken.Screens;
using Chicken.Screens.Gameplay;
using Jalnonor.Games.Common.Rendering;
using Jalnonor.Games.Common.Rendering.Animations;
using Jalnonor.Games.Motions.DataTypes;
using Microsoft.Xna.Framework;
using Chicken.Particles;
using Chicken.Extensions;

namespace Chicken.Experiments.Physics
{
    class Chicken8Bit : SurviveAndGatherCorn
    {
        /// <summary>
        /// Raised by OnDeath only when lives remain, and consumed by the next Update.
        /// </summary>
        private bool _justDied;
        
        private GameComponents _components = GameComponents.Instance;

        public Chicken8Bit(IChunkConfigProducer iccp)
            : base (iccp, 3)
        { 
        }

        public override bool CanHealChickenAtCheckpoint
        {
            get { return false; }
        }

        public override void InitializeExperimentData()
        {
            base.InitializeExperimentData();

            _justDied = false;
            // The reset clears effects left from earlier play before the debug effect is added.
            _components.GameplayScreen.CollectibleEffectManager.Reset();
            ApplyDebugEffect();
        }

        public override void Update(GameTime time)
        {
            base.Update(time);

            // Reapplying on the frame after a death restores the effect, and clearing the flag
            // keeps it to once per death.
            if (_justDied)
            {
                ApplyDebugEffect();
                _justDied = false;
            }
        }

        public override void OnDeath()
        {
            base.OnDeath();

            _justDied = _components.GameplayScreen.TestSubject.NumberOfLives > 0;
        }

        private void ApplyDebugEffect()
        {
            GameplayScreen gs = _components.GameplayScreen;
            CollectibleEffectManager cem = gs.CollectibleEffectManager;

            cem.TryAddEffect(gs.EffectsContainer[EEffect.DebugMode], true, true);
        }

        public override void OnActivated()
        {
            base.OnActivated();
            ApplyDebugEffect();
        }
    }
}
