/*
 * Runs the corn survival experiment with the chicken kept under the shrink-ray effect. The effect
 * is added once at initialization and at every checkpoint. After a death with lives left, or on
 * reactivation, it is added once per unit of the current chunk ID. Each application resets the
 * effect's ShrinkFactor to the value captured in RegisterHandlers, and UnregisterHandlers restores
 * that value on the shared effect.
 */
using Microsoft.Xna.Framework.Graphics;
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
    class ShrunkenChicken : SurviveAndGatherCorn
    {
        private bool _justDied;
        /// <summary>
        /// Captured in RegisterHandlers. Until then it is 0, and that 0 is what ApplyShrinkEffect
        /// would write into the effect.
        /// </summary>
        private float _originalShrinkFactor;
        
        private GameComponents _components = GameComponents.Instance;

        public ShrunkenChicken(IChunkConfigProducer iccp)
            : base(iccp, 3)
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
            _components.GameplayScreen.CollectibleEffectManager.Reset();
            ApplyShrinkEffect();
        }

        public override void Update(GameTime time)
        {
            base.Update(time);

            if (_justDied)
            {
                // The current chunk ID is the number of times the effect is added, so in chunk 4
                // it is added four times. A chunk ID of 0 or less adds it none.
                ApplyShrinkEffect(_components.GameplayScreen.EnvironmentLevel.CurrentChunkID);
                _justDied = false;
            }
        }

        public override void OnCheckpoint()
        {
            base.OnCheckpoint();

            ApplyShrinkEffect();
        }

        public override void OnDeath()
        {
            base.OnDeath();

            _justDied = _components.GameplayScreen.TestSubject.NumberOfLives > 0;
        }

        private void ApplyShrinkEffect(int count = 1)
        {
            GameplayScreen gs = _components.GameplayScreen;

            ShrinkRayEffect shrink = gs.EffectsContainer[EEffect.ShrinkRay] as ShrinkRayEffect;

            for (int i = 0; i < count; ++i)
            {
                gs.CollectibleEffectManager.TryAddEffect(shrink, true, true);
            }

            // After the adds, ShrinkFactor is reset to the captured value, so any change made to
            // it while adding does not persist.
            shrink.ShrinkFactor = _originalShrinkFactor;

        }

        public override void RegisterHandlers()
        {
            base.RegisterHandlers();

            _originalShrinkFactor = (_components.GameplayScreen.EffectsContainer[EEffect.ShrinkRay] as ShrinkRayEffect).ShrinkFactor;
        }

        /// <summary>
        /// Puts the shared effect's factor back, so later users of EffectsContainer see the
        /// original value.
        /// </summary>
        public override void UnregisterHandlers()
        {
            base.UnregisterHandlers();

            (_components.GameplayScreen.EffectsContainer[EEffect.ShrinkRay] as ShrinkRayEffect).ShrinkFactor = _originalShrinkFactor;
        }

        public override void OnActivated()
        {
            base.OnActivated();
            ApplyShrinkEffect(_components.GameplayScreen.EnvironmentLevel.CurrentChunkID);
        }
    }
}
