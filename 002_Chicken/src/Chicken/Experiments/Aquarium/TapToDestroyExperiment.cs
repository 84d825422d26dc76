/*
 * Counts obstacles destroyed by tapping. Each TappableInLevelObstacle.ObstacleTapped event adds
 * one to the progress, which is shown with a DeathFingerCounter icon. The DeathFinger effect is
 * given to the collectible effect manager again on start, activation, checkpoints and restarts
 * from a checkpoint, so tapping stays available after each of these. Finishing at or above the
 * bronze count validates the hypothesis with a medal from the gameplay score.
 */
using System;
using Jalnonor.Games.Common;
using Jalnonor.Games.Common.Rendering;
using Jalnonor.Games.Common.Rendering.Animations;
using Chicken.Environment.ChunkConfigs;
using Microsoft.Xna.Framework;
using Jalnonor.Games.Common.Input;
using Chicken.Obstacles.Aquarium;
using Chicken.HUD;
using Chicken.Screens.Gameplay;
using Chicken.SpecialEffects;
using Chicken.Experiments.ProgressDrawers;


namespace Chicken.Experiments.Aquarium
{
    class TapToDestroyExperiment : Experiment
    {
        #region Score handling

        CountProgressDrawer _progressDrawer;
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
        #endregion

        public TapToDestroyExperiment(IChunkConfigProducer iccp)
            : base(iccp)
        {
            ProgressDrawer = _progressDrawer = new CountProgressDrawer();
        }

        public override void RegisterHandlers()
        {
            base.RegisterHandlers();

            // The removal in UnregisterHandlers wraps the same method in a new Action. Delegate
            // equality compares target and method, so that -= still removes this subscription.
            TappableInLevelObstacle.ObstacleTapped += new Action<TappableInLevelObstacle>(ObstacleTapped);
        }

        void ObstacleTapped(TappableInLevelObstacle obj)
        {
            ExperimentProgressCounter += 1;
        }

        public override void UnregisterHandlers()
        {
            base.UnregisterHandlers();

            TappableInLevelObstacle.ObstacleTapped -= new Action<TappableInLevelObstacle>(ObstacleTapped);
        }

        /// <summary>
        /// Shared by start, activation, checkpoint and restart, so the death-finger effect is
        /// restored whenever play resumes.
        /// </summary>
        void RefreshDeathFinger()
        {
            // Activate the death finger
            var screen = GameComponents.Instance.GameplayScreen;
            screen.CollectibleEffectManager.TryAddEffect(screen.EffectsContainer[EEffect.DeathFinger], true, true);
        }

        public override void InitializeExperimentData()
        {
            base.InitializeExperimentData();

            RefreshDeathFinger();

            // Assigning through the property also resets the HUD count to 0.
            ExperimentProgressCounter = 0;
        }

        public override void LoadContent(Textures.ISpriteSheet sheet)
        {
            base.LoadContent(sheet);

            _progressDrawer.CountItem = sheet.GetSprite("DeathFingerCounter");
        }

        public override void OnCheckpoint()
        {
            base.OnCheckpoint();

            RefreshDeathFinger();
        }

        public override void OnRestartFromLastCheckpoint()
        {
            base.OnRestartFromLastCheckpoint();

            RefreshDeathFinger();
        }

        public override void OnFinished()
        {
            base.OnFinished();

            GameComponents components = GameComponents.Instance;
            var screen = components.GameplayScreen;

            // Below the bronze count nothing is validated; at or above it, the medal tier follows
            // the overall score.
            if(ExperimentProgressCounter>=Factory.Descriptions.BronzeScore)
            {
                ValidateHypothesis(MedalFromScore(screen.ScoreKeeper.Score));
            }
        }

        public override void OnActivated()
        {
            base.OnActivated();

            // Make sure the death finger is restarted
            RefreshDeathFinger();
        }
        #region Animations
        public override void InitResultsAnimationClip(Motions.ClipRenderer renderer)
        {
            base.InitResultsAnimationClip(renderer);
            // The results clip's count_item layer reuses the DeathFingerCounter image.
            renderer.ReplaceLayerValue(Jalnonor.Games.Motions.DataTypes.LayerType.DynamicImage, "count_item", "DeathFingerCounter");
        }
        #endregion
    }
}
