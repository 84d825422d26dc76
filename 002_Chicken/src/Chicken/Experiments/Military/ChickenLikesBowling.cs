/*
 * Starts each run with ten Bunker effects queued on the gameplay screen's DelayedEffectManager and
 * counts the obstacles destroyed with Bunker as the cause. The counter setter passes each value to
 * a CountProgressDrawer that shows the BunkerDestructions sprite. The handler for the static
 * DestructibleObstacle.Destroyed event is added in RegisterHandlers and removed in
 * UnregisterHandlers. At the end, a medal from the score is validated only if the destruction
 * count reached the bronze threshold.
 */
using System;
using Chicken.Obstacles;
using Chicken.Experiments.ProgressDrawers;
using Chicken.Extensions;
using Chicken.Environment.ChunkConfigs;
using Jalnonor.Games.Common.Rendering;
using Microsoft.Xna.Framework;
using Chicken.Textures;
using Chicken.Motions;
using Chicken.Screens.Gameplay;
using Chicken.Effects;

namespace Chicken.Experiments.Military
{
    class ChickenLikesBowling : Experiment
    {
        private const int InitialBunkerCollectibleCount = 10;
        private readonly GameComponents _components = GameComponents.Instance;
        CountProgressDrawer _countDrawer;

        public ChickenLikesBowling(IChunkConfigProducer iccp)
            : base(iccp)
        {
            ProgressDrawer = _countDrawer = new CountProgressDrawer();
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
                _countDrawer.UpdateCount(value);
            }
        }

        public override void LoadContent(Chicken.Textures.ISpriteSheet sheet)
        {
            base.LoadContent(sheet);

            _countDrawer.CountItem = sheet.GetSprite("BunkerDestructions");
        }

        public override void InitializeExperimentData()
        {
            base.InitializeExperimentData();

            GameplayScreen gs = _components.GameplayScreen;

            // The manager is reset before the loop, so the ten Bunker effects are queued after the
            // reset and not after effects left by an earlier run.
            gs.DelayedEffectManager.Reset();

            // No more bunkers are added after this point, because there is no OnCheckpoint
            // override here, unlike the nuke experiment.
            for (int i = 0; i < InitialBunkerCollectibleCount; i++)
                gs.DelayedEffectManager.Add(gs.EffectsContainer[EEffect.Bunker]);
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
            // The count acts as a gate, and the medal itself comes from the total score.
            if (ExperimentProgressCounter >= Factory.Descriptions.BronzeScore)
            {
                ValidateHypothesis(MedalFromScore(gs.ScoreKeeper.Score));
            }
        }

        public override void InitResultsAnimationClip(ClipRenderer renderer)
        {
            base.InitResultsAnimationClip(renderer);
            renderer.ReplaceLayerValue(Jalnonor.Games.Motions.DataTypes.LayerType.Sprite, "count_item", "BunkerDestructions");
        }

        void DestructibleObstacle_Destroyed(object sender, ObstacleDestroyedEventArgs e)
        {
            // Destructions with any other cause do not count toward progress.
            if (e.DestructionCause == EDestructionCause.Bunker)
                ExperimentProgressCounter++;
        }
    }
}
