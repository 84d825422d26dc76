/*
 * Counts how many obstacles the Super Ninja Chicken effect destroys. The count comes from a static
 * obstacle-destroyed event, is shown through a count drawer and is reused as the results clip's
 * count icon. A medal is awarded only when the destruction count reaches the bronze threshold. The
 * medal grade itself comes from the score, not from the count.
 */
using Chicken.Collectibles;
using Chicken.Effects;
using Chicken.Effects.Ninja;
using Chicken.Experiments.ProgressDrawers;
using Chicken.Experiments.ResultAnimations;
using Chicken.Motions;
using Chicken.Obstacles;
using Chicken.Screens.Gameplay;
using System;
using Chicken.Environment.ChunkConfigs;
using Chicken.Textures;

namespace Chicken.Experiments.Ninja
{
    class DestroyDojoStuff : Experiment
    {
        #region Constants
        #region Effects
        /// <summary>
        /// This is the number of Super Ninja Chicken effects that are given to the player (regardless how many he had), when the experiment starts
        /// </summary>
        const int InitialSuperNinjaCollectibleCount = 0;

        /// <summary>
        /// This is the number of Super Ninja Chicken effects that the player is given when he reached a checkpoint
        /// </summary>
        const int SuperNinjaCollectibleCountAtCheckpoint = 0;
        #endregion
        #endregion
        #region Progress and Results
        private CountProgressDrawer _countDrawer;
        #endregion

        private readonly GameComponents _components = GameComponents.Instance;

        public DestroyDojoStuff(IChunkConfigProducer iccp) : base(iccp)
        {
            ProgressDrawer = _countDrawer = new CountProgressDrawer();
        }

        /// <summary>
        /// The setter also refreshes the on-screen counter, so every change made through this
        /// property, including the handler's increments, stays visible.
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

        #region Level Events
        public override void InitializeExperimentData()
        {
            base.InitializeExperimentData();

            var G = _components.GameplayScreen;
            // Clears any queued delayed effects before the configured starting number of Super
            // Ninja effects is queued.
            G.DelayedEffectManager.Reset();

            for (int i = 0; i < InitialSuperNinjaCollectibleCount; i++)
            {
                G.DelayedEffectManager.Add(G.EffectsContainer[EEffect.SuperNinjaChicken]);
            }
        }

        public override void LoadContent(ISpriteSheet sheet)
        {
            base.LoadContent(sheet);
            _countDrawer.CountItem = sheet.GetSprite("SuperNinjaDestructions");
        }

        public override void OnCheckpoint()
        {
            base.OnCheckpoint();
            var G = _components.GameplayScreen;
            for (int i = 0; i < SuperNinjaCollectibleCountAtCheckpoint; i++)
            {
                G.DelayedEffectManager.Add(G.EffectsContainer[EEffect.SuperNinjaChicken]);
            }
        }

        public override void RegisterHandlers()
        {
            base.RegisterHandlers();
            // The event is static, so this handler must be removed in UnregisterHandlers.
            // Otherwise the experiment stays referenced and keeps counting after it ends.
            DestructibleObstacle.Destroyed += DestructibleObstacle_Destroyed;
        }

        public override void UnregisterHandlers()
        {
            base.UnregisterHandlers();
            DestructibleObstacle.Destroyed -= DestructibleObstacle_Destroyed;
        }

        public override void OnFinished()
        {
            base.OnFinished();
            var G = GameComponents.Instance.GameplayScreen;

            // The count gates the medal, but MedalFromScore grades the score. A high score with
            // too few destructions therefore gets no medal.
            if (ExperimentProgressCounter >= Factory.Descriptions.BronzeScore)
                ValidateHypothesis(MedalFromScore(G.ScoreKeeper.Score));
        }
        #endregion

        #region Results Animation
        public override void InitResultsAnimationClip(ClipRenderer renderer)
        {
            base.InitResultsAnimationClip(renderer);
            renderer.ReplaceLayerValue(Jalnonor.Games.Motions.DataTypes.LayerType.ScaledSprite, "count_item", "SuperNinjaDestructions");
        }
        #endregion

        #region DestructibleObstacle.Destroyed Handler
        private void DestructibleObstacle_Destroyed(object sender, ObstacleDestroyedEventArgs e)
        {
            // Destructions from any other cause are ignored.
            if (e.DestructionCause != EDestructionCause.SuperNinjaChicken) return;
            ExperimentProgressCounter += 1;
        }
        #endregion
    }
}
