/*
 * Experiment in which each collected bandage adds one to the counter and awards a fixed score
 * bonus. Setup gives the test subject 10 lives and queues speed-up and speed-down effects. The
 * same effect batch is queued again at every checkpoint. On finish, a count at or above the bronze
 * threshold validates the hypothesis with a score-based medal.
 */
using Chicken.Collectibles;
using Chicken.Environment.ChunkConfigs;
using Chicken.Experiments.ProgressDrawers;
using Chicken.Textures;
using Jalnonor.Games.Common.Rendering;
using Microsoft.Xna.Framework;
using Chicken.Player;
using Chicken.Motions;
using Jalnonor.Games.Motions.DataTypes;

namespace Chicken.Experiments.Butchery
{
    internal class SuperMeatChicken : Experiment
    {
        /// <summary>
        /// Number of speed-up/speed-down pairs per batch, so each batch queues 10 effects.
        /// </summary>
        private const int EffectsCount = 5;
        /// <summary>
        /// Bonus score granted for each bandage.
        /// </summary>
        private const int BandageValue = 1000;

        CountProgressDrawer _countDrawer;
        public override int ExperimentProgressCounter
        {
            get { return base.ExperimentProgressCounter; }
            set
            {
                base.ExperimentProgressCounter = value;
                _countDrawer.UpdateCount(value);
            }
        }

        /// <summary>
        /// Captured once when the experiment is constructed and used by setup, checkpoints and the
        /// bandage handler.
        /// </summary>
        readonly GameComponents _components = GameComponents.Instance;

        public SuperMeatChicken(IChunkConfigProducer iccp)
            : base(iccp)
        {
            ProgressDrawer = _countDrawer = new CountProgressDrawer();
        }

        public override void LoadContent(ISpriteSheet sheet)
        {
            base.LoadContent(sheet);
            _countDrawer.CountItem = sheet.GetSprite("Bandage");
            _countDrawer.CountItem.Scale = new Vector2(0.8f);
        }

        public override void InitializeExperimentData()
        {
            base.InitializeExperimentData();

            var gps = _components.GameplayScreen;
            gps.TestSubject.NumberOfLives = 10;
            for (int i = 0; i < EffectsCount; i++)
            {
                // Effects are queued alternately, up then down, five times.
                gps.DelayedEffectManager.Add(gps.EffectsContainer[EEffect.SpeedUp]);
                gps.DelayedEffectManager.Add(gps.EffectsContainer[EEffect.SpeedDown]);
            }
        }

        public override void OnCheckpoint()
        {
            base.OnCheckpoint();
            var gps = _components.GameplayScreen;
            // Repeats the initial batch, so every checkpoint adds another 10 queued effects.
            for (int i = 0; i < EffectsCount; i++)
            {
                gps.DelayedEffectManager.Add(gps.EffectsContainer[EEffect.SpeedUp]);
                gps.DelayedEffectManager.Add(gps.EffectsContainer[EEffect.SpeedDown]);
            }
        }

        public override void RegisterHandlers()
        {
            base.RegisterHandlers();

            CollectibleFactory.Collected += CollectibleFactory_Collected;
        }

        void CollectibleFactory_Collected(CollectibleFactory collectible)
        {
            // Only bandages count; every other collectible is ignored.
            if (collectible.Name == ECollectible.Bandage)
            {
                ExperimentProgressCounter++;
                _components.GameplayScreen.ScoreKeeper.GiveBonusScore(BandageValue, false);
            }
        }

        public override void UnregisterHandlers()
        {
            base.UnregisterHandlers();

            CollectibleFactory.Collected -= CollectibleFactory_Collected;
        }

        public override void OnFinished()
        {
            base.OnFinished();
            var components = GameComponents.Instance;
            if (ExperimentProgressCounter >= Factory.Descriptions.BronzeScore)
            {
                ValidateHypothesis(MedalFromScore(components.GameplayScreen.ScoreKeeper.Score));
            }
        }

        public override void InitResultsAnimationClip(ClipRenderer renderer)
        {
            base.InitResultsAnimationClip(renderer);
            // Swaps the results clip's count_item layer value for the bandage motion.
            renderer.ReplaceLayerValue(LayerType.Overafter, "count_item", "BandageMotion");
        }
    }
}
