/*
 * Gives the player nuke effects and counts the obstacles destroyed with Nuke as the cause. Each
 * setup resets the gameplay screen's DelayedEffectManager and queues five Nuke effects, and each
 * checkpoint queues one more. The counter setter passes each value to a CountProgressDrawer that
 * shows the NukeDestructions sprite. The handler for the static DestructibleObstacle.Destroyed
 * event is added and removed in the register and unregister pair. At the end, a medal from the
 * score is validated only when the destruction count has reached the bronze threshold.
 */
using System;
using Chicken.HUD;
using Chicken.Obstacles;
using Chicken.Textures;
using Microsoft.Xna.Framework;
using Chicken.Motions;

namespace Chicken.Experiments.Military
{
    class CorruptedByPower : Experiment
    {
        const int InitialNukeCollectibleCount = 5;
        const int NukeCollectibleCountAtCheckpoint = 1;

        private readonly GameComponents _components = GameComponents.Instance;

        /// <summary>
        /// A default-constructed HudConfig owned by this experiment and returned from the HudConfig
        /// override instead of the base value.
        /// </summary>
        private readonly HudConfig _hudConfig = new HudConfig();
        private Experiments.ProgressDrawers.CountProgressDrawer _countDrawer;

        #region Properities
        public override HudConfig HudConfig
        {
            get { return _hudConfig; }
        }
        #endregion

        #region Constructor
        public CorruptedByPower(Chicken.Environment.ChunkConfigs.IChunkConfigProducer iccp)
            : base(iccp)
        {
            ProgressDrawer = _countDrawer = new Chicken.Experiments.ProgressDrawers.CountProgressDrawer();
        }
        #endregion

        #region Members

        /// <summary>
        /// Overriding the setter keeps the drawer in step, so the increments in the destruction
        /// handler show on screen at once.
        /// </summary>
        public override int ExperimentProgressCounter
        {
            get
            {
                return base.ExperimentProgressCounter;
            }
            set
            {
                base.ExperimentProgressCounter = value;
                _countDrawer.UpdateCount(value);
            }
        }

        #region Methods

        public override void InitializeExperimentData()
        {
            base.InitializeExperimentData();

            Screens.Gameplay.GameplayScreen gs = _components.GameplayScreen;

            // The reset comes before queuing, so a fresh setup starts from five nukes placed after
            // the reset.
            gs.DelayedEffectManager.Reset();

            for (int i = 0; i < InitialNukeCollectibleCount; i++)
                gs.DelayedEffectManager.Add(gs.EffectsContainer[EEffect.Nuke]);
        }

        public override void LoadContent(ISpriteSheet sheet)
        {
            base.LoadContent(sheet);

            _countDrawer.CountItem = sheet.GetSprite("NukeDestructions");
        }
        public override void OnCheckpoint()
        {
            base.OnCheckpoint();

            Screens.Gameplay.GameplayScreen gs = _components.GameplayScreen;

            // Adds one nuke per checkpoint with no reset, so the nukes already queued are kept; a
            // run with two checkpoints is given 5 + 1 + 1 = 7 nukes in total.
            for (int i = 0; i < NukeCollectibleCountAtCheckpoint; i++)
                gs.DelayedEffectManager.Add(gs.EffectsContainer[EEffect.Nuke]);
        }
        public override void RegisterHandlers()
        {
            base.RegisterHandlers();
            DestructibleObstacle.Destroyed += new EventHandler<ObstacleDestroyedEventArgs>(DestructibleObstacle_Destroyed);
        }

        public override void UnregisterHandlers()
        {
            base.UnregisterHandlers();
            DestructibleObstacle.Destroyed -= new EventHandler<ObstacleDestroyedEventArgs>(DestructibleObstacle_Destroyed);
        }

        public override void OnFinished()
        {
            base.OnFinished();

            Screens.Gameplay.GameplayScreen gs = GameComponents.Instance.GameplayScreen;

            // If the count stays below BronzeScore, OnFinished does nothing beyond the base call.
            if (ExperimentProgressCounter >= Factory.Descriptions.BronzeScore)
            {
                ValidateHypothesis(MedalFromScore(gs.ScoreKeeper.Score));
            }
        }

        public override void InitResultsAnimationClip(ClipRenderer renderer)
        {
            base.InitResultsAnimationClip(renderer);
            renderer.ReplaceLayerValue(Jalnonor.Games.Motions.DataTypes.LayerType.Sprite, "count_item", "NukeDestructions");
        }
        #endregion

        #region Handlers

        void DestructibleObstacle_Destroyed(object sender, ObstacleDestroyedEventArgs e)
        {
            // Only destructions caused by a nuke raise the counter.
            if (e.DestructionCause == EDestructionCause.Nuke)
                ExperimentProgressCounter++;
        }

        #endregion

        #endregion
    }
}
