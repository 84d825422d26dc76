/*
 * Counts distinct obstacles the chicken passes through while immaterial, and keeps a permanent
 * dematerializer effect on the chicken. Each ImmaterialMurder event checks the obstacle against a
 * set, so one obstacle adds at most one point until the set is cleared. The set is emptied at
 * initialization, checkpoints, restarts, final death and finish. The effect is re-added on
 * initialization, restart and reactivation, and reaching the bronze count at the end validates the
 * hypothesis.
 */
using System;
using Chicken.Environment.ChunkConfigs;
using Chicken.Experiments.ProgressDrawers;
using Chicken.Screens;
using Chicken.Screens.Gameplay;
using Chicken.Motions;
using Jalnonor.Games.Common.Rendering;
using Chicken.Player;
using Chicken.Textures;

namespace Chicken.Experiments.Physics
{
    class DematerializerExperiment : Experiment
    {
        private CountProgressDrawer _progressDrawer;
        /// <summary>
        /// Obstacles already counted since the last clear.
        /// </summary>
        private Set<object> _obstaclesAvoided;

        public DematerializerExperiment(IChunkConfigProducer iccp)
            : base(iccp)
        {
            ProgressDrawer = _progressDrawer = new CountProgressDrawer();
        }

        public override bool CanHealChickenAtCheckpoint
        {
            get { return false; }
        }

        public override int ExperimentProgressCounter
        {
            get
            {
                return base.ExperimentProgressCounter;
            }
            set
            {
                base.ExperimentProgressCounter = value;
                _progressDrawer.UpdateCount(value);
            }
        }

        public override void LoadContent(ISpriteSheet sheet)
        {
            base.LoadContent(sheet);

            // The set is created here rather than in the constructor, so LoadContent must run
            // before InitializeExperimentData, which clears it.
            _obstaclesAvoided = new Set<object>();
            _progressDrawer.CountItem = sheet.GetSprite("Dematerializer");
            _progressDrawer.CountItem.Scale = new Microsoft.Xna.Framework.Vector2(0.8f);
        }

        public override void InitResultsAnimationClip(ClipRenderer renderer)
        {
            base.InitResultsAnimationClip(renderer);

            renderer.ReplaceLayerValue(Jalnonor.Games.Motions.DataTypes.LayerType.CountItem, "count_item", "Dematerializer");
        }

        public override void InitializeExperimentData()
        {
            base.InitializeExperimentData();

            // Assigning through the overridden setter also resets the HUD count to 0.
            ExperimentProgressCounter = 0;
            AddPermanentDematerializer();
            _obstaclesAvoided.Clear();
        }

        public override void OnCheckpoint()
        {
            base.OnCheckpoint();

            // Clearing at a checkpoint lets an obstacle counted before the checkpoint score again
            // after it.
            _obstaclesAvoided.Clear();
        }

        public override void OnRestartFromLastCheckpoint()
        {
            base.OnDeath();

            AddPermanentDematerializer();
            _obstaclesAvoided.Clear();
        }

        private void AddPermanentDematerializer()
        {
            GameplayScreen gs = GameComponents.Instance.GameplayScreen;

            gs.CollectibleEffectManager.TryAddEffect(gs.EffectsContainer[EEffect.Dematerializer], true, true);
        }

        public override void RegisterHandlers()
        {
            base.RegisterHandlers();

            GameplayScreen gs = GameComponents.Instance.GameplayScreen;

            // ImmaterialMurder belongs to the current test subject, so UnregisterHandlers must
            // reach the same TestSubject instance to remove the handler.
            gs.TestSubject.ImmaterialMurder += TestSubject_ImmaterialMurder;
        }

        public override void UnregisterHandlers()
        {
            base.UnregisterHandlers();

            GameplayScreen gs = GameComponents.Instance.GameplayScreen;

            gs.TestSubject.ImmaterialMurder -= TestSubject_ImmaterialMurder;
        }

        private void TestSubject_ImmaterialMurder(string murdererName, object murderer)
        {
            // The name argument is ignored, and only the obstacle object decides whether this pass
            // is new.
            if (!_obstaclesAvoided.Contains(murderer))
            {
                _obstaclesAvoided.Add(murderer);
                ++ExperimentProgressCounter;
            }
        }

        public override void OnFinalDeath()
        {
            base.OnFinalDeath();

            _obstaclesAvoided.Clear();
        }

        public override void OnFinished()
        {
            base.OnFinished();
            _obstaclesAvoided.Clear();

            // The obstacle count gates the result, while the medal is picked from the gameplay
            // score.
            if (ExperimentProgressCounter >= Factory.Descriptions.BronzeScore)
            {
                ValidateHypothesis(MedalFromScore(GameComponents.Instance.GameplayScreen.ScoreKeeper.Score));
            }
        }

        public override void OnActivated()
        {
            base.OnActivated();

            AddPermanentDematerializer();
        }
    }
}
