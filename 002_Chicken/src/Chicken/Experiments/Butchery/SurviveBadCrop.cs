/*
 * Runs a survival experiment in which the score starts at 100, a diseased-corn effect is kept on
 * the chicken, and the gameplay score is the result. Checkpoints record the score. A death with
 * lives left is handled on the next Update by reapplying the effect and rolling the score back to
 * that record. Deactivation stores the checkpoint score under one key, and activation reads it
 * back. The results screen replaces the base setup with a countdown from the final score to zero.
 */
using System;
using Chicken.Collectibles;
using Chicken.Effects;
using Chicken.Environment.ChunkConfigs;
using Chicken.Experiments.ResultAnimations;
using Chicken.Extensions;
using Chicken.Motions;
using Chicken.Player;
using Chicken.Screens;
using Chicken.Screens.Gameplay;
using Jalnonor.Games.Common;
using Jalnonor.Games.Common.Rendering;
using Jalnonor.Games.Common.Rendering.Animations;
using Jalnonor.Games.Motions.DataTypes;
using Microsoft.Xna.Framework;
using System.Globalization;

namespace Chicken.Experiments.Butchery
{
    class SurviveBadCrop : Experiment
    {
        /// <summary>
        /// Starting score, and also the fallback when no stored score is found on activation.
        /// </summary>
        private const int InitialScoreCount = 100;
        
        /// <summary>
        /// Set by OnDeath only when lives remain, then consumed and cleared by the next Update.
        /// </summary>
        private bool _justDied;
        /// <summary>
        /// Score to restore after a death or on reactivation. It starts at InitialScoreCount and is
        /// overwritten at each checkpoint.
        /// </summary>
        private int _scoreAtCheckpoint;

        public override int ValueOfOneGoalPoint
        {
            get { return 1; }
        }

        private GameComponents _components = GameComponents.Instance;

        public SurviveBadCrop(IChunkConfigProducer iccp)
            : base(iccp)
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
            _scoreAtCheckpoint = InitialScoreCount;
            ApplyDiseasedCornEffect();
            // Overwrites whatever ScoreKeeper held, so each run starts at 100.
            _components.GameplayScreen.ScoreKeeper.Score = InitialScoreCount;
        }

        public override void OnFinished()
        {
            base.OnFinished();

            GameplayScreen gs = GameComponents.Instance.GameplayScreen;

            // Unlike the counting experiments, both the bronze check and the medal come from the
            // gameplay score.
            if (gs.ScoreKeeper.Score >= Factory.Descriptions.BronzeScore)
            {
                ValidateHypothesis(MedalFromScore(gs.ScoreKeeper.Score));
            }
        }

        public override void OnDeath()
        {
            base.OnDeath();

            // A final death leaves the flag false, so nothing is restored for a run that is over.
            _justDied = _components.GameplayScreen.TestSubject.NumberOfLives > 0;
        }

        public override void OnCheckpoint()
        {
            base.OnCheckpoint();

            _scoreAtCheckpoint = _components.GameplayScreen.ScoreKeeper.Score;
        }

        public override void Update(GameTime time)
        {
            base.Update(time);

            // The restore happens on the frame after the death rather than inside OnDeath.
            // Clearing the flag limits it to once per death.
            if (_justDied)
            {
                ApplyDiseasedCornEffect();
                _components.GameplayScreen.ScoreKeeper.Score = _scoreAtCheckpoint;
                _justDied = false;
            }
        }

        public override string AnimationClipPath
        {
            get { return "results_countdown"; }
        }

        public override void InitResultsAnimationClip(ClipRenderer renderer)
        {
            // The base setup is not called. The counter is set to FinalScore and becomes both the
            // start of the countdown and the target of the return value.
            ExperimentProgressCounter = FinalScore;

            scoreCount = FinalScore;
            totalSecondsSinceLastScoreIncrease = 0;
            ResultState = ResultCountState.Counting;
            renderer.ReplaceLayerValue(LayerType.CountItem, "count_item", "star_w_glow");
            renderer.ReplaceText("current_count", scoreCount.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Returns how many points have been counted down so far. progressToNextIncrease receives
        /// the fraction of the current interval already elapsed. The first call after
        /// InitResultsAnimationClip only switches to ReachedGoal and drops scoreCount one below the
        /// counter, so the equality check fires once.
        /// </summary>
        public override int UpdateClipRenderer(ClipRenderer renderer, float elapsedSeconds, out float progressToNextIncrease)
        {
            progressToNextIncrease = 1;

            if (scoreCount == ExperimentProgressCounter)
            {
                ResultState = ResultCountState.ReachedGoal;
                scoreCount--;
                return 0;
            }

            float progressPoints = ExperimentProgressCounter == 0 ? 1 : ExperimentProgressCounter;
            // The interval between decrements is 3 seconds divided by the points, clamped to
            // 0.01–0.05 s. For example, 100 points gives 0.03 s, 20 points gives 0.15 clamped to
            // 0.05, and 500 points gives 0.006 clamped to 0.01. A zero counter is treated as 1 to
            // avoid dividing by zero.
            float minimumTimeBetweenPointIncreases = Math.Max(Math.Min(0.05f, 3f / Math.Abs(progressPoints)), 0.01f);

            progressToNextIncrease = 1;

            if (ResultState != ResultCountState.ReachedResult)
            {
                totalSecondsSinceLastScoreIncrease += elapsedSeconds;

                // When one frame spans several intervals, several points are taken in that frame,
                // and the leftover time carries into the next call.
                while (totalSecondsSinceLastScoreIncrease > minimumTimeBetweenPointIncreases)
                {
                    totalSecondsSinceLastScoreIncrease -= minimumTimeBetweenPointIncreases;
                    scoreCount--;
                }

                progressToNextIncrease = totalSecondsSinceLastScoreIncrease / minimumTimeBetweenPointIncreases;

                // At zero or below, the count is pinned to 0 and ReachedResult stops further
                // decrements. From then on the return value stays at the full counter.
                if (scoreCount <= 0)
                {
                    ResultState = ResultCountState.ReachedResult;
                    scoreCount = 0;
                }
            }
            renderer.ReplaceText("current_count", scoreCount.ToString(CultureInfo.InvariantCulture));

            return ExperimentProgressCounter - scoreCount;
        }

        private void ApplyDiseasedCornEffect()
        {
            GameplayScreen gs = _components.GameplayScreen;

            CollectibleEffect corn = gs.EffectsContainer[EEffect.DiseasedCorn];
            gs.CollectibleEffectManager.TryAddEffect(corn, true, true);
        }

        public override void OnActivated()
        {
            base.OnActivated();

            ApplyDiseasedCornEffect();
            // The chained assignment sets both the live score and the checkpoint score from the
            // value stored by OnDeactivated, or 100 if none exists.
            _components.GameplayScreen.ScoreKeeper.Score = _scoreAtCheckpoint =
                this.GetTombstonedOrDefault("SurviveBadCropScore", InitialScoreCount);
            
        }

        public override void OnDeactivated()
        {
            base.OnDeactivated();

            // Only the checkpoint score is stored, so a resumed game continues from the last
            // checkpoint rather than from the score at deactivation.
            this.StoreGameplayData("SurviveBadCropScore", _scoreAtCheckpoint);
        }
    }
}
