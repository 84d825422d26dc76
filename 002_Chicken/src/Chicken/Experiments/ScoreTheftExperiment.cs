/*
 * Runs an experiment where the score starts at a fixed value and must stay at or above the bronze
 * threshold to earn a medal. Each goal point is worth 1 score. Its results clip counts the final
 * score down to zero, with the tick interval shrinking for large scores.
 */
using Chicken.Collectibles;
using Chicken.Environment.ChunkConfigs;
using Chicken.Experiments.ResultAnimations;
using Chicken.Motions;
using Chicken.Screens.Gameplay;
using Chicken.Textures;
using Microsoft.Xna.Framework;
using System;

namespace Chicken.Experiments
{
    class ScoreTheft : Experiment
    {
        private int _initialScoreCount;

        public override int ValueOfOneGoalPoint
        {
            get { return 1; }
        }

        private GameComponents _components = GameComponents.Instance;

        public ScoreTheft(int initialScoreCount, IChunkConfigProducer iccp): base(iccp)
        {
            this._initialScoreCount = initialScoreCount;
        }

        #region Level Events

        public override void InitializeExperimentData()
        {
            base.InitializeExperimentData();
            // Overwrites whatever score the base initialisation left.
            _components.GameplayScreen.ScoreKeeper.Score = _initialScoreCount;
        }

        public override void OnFinished()
        {
            base.OnFinished();
            GameplayScreen G = GameComponents.Instance.GameplayScreen;
            if (G.ScoreKeeper.Score >= Factory.Descriptions.BronzeScore)
                ValidateHypothesis(MedalFromScore(G.ScoreKeeper.Score));
        }

        #endregion

        #region ResultAnimation

        public override string AnimationClipPath
        {
            get { return "results_countdown"; }
        }

        /// <summary>
        /// Both the counter and the displayed count start at FinalScore, so the first
        /// UpdateClipRenderer call sees them equal.
        /// </summary>
        public override void InitResultsAnimationClip(ClipRenderer renderer)
        {
            ExperimentProgressCounter = FinalScore;
            scoreCount = FinalScore;
            totalSecondsSinceLastScoreIncrease = 0;
            ResultState = ResultCountState.Counting;
            renderer.ReplaceLayerValue(Jalnonor.Games.Motions.DataTypes.LayerType.ScaledSprite, "count_item", "star_w_glow");
            renderer.ReplaceText("current_count", scoreCount.ToString());
        }

        /// <summary>
        /// The first call only marks ReachedGoal, steps the count down by one and reports 0. Later
        /// calls drop the count once per interval until it reaches 0, then clamp it there. The
        /// return value is how far the count has fallen from the final score.
        /// </summary>
        public override int UpdateClipRenderer(ClipRenderer renderer, float elapsedSeconds, out float progressToNextIncrease)
        {
            progressToNextIncrease = 1f;
            if (scoreCount == ExperimentProgressCounter)
            {
                ResultState = ResultCountState.ReachedGoal;
                scoreCount--;
                return 0;
            }

            //to avoid NaN
            float div = ExperimentProgressCounter == 0 ? 1 : ExperimentProgressCounter;
            // Seconds per decrement, at most 0.01. For a score of 250, 3/250 = 0.012, so 0.01 is
            // used and the countdown takes 2.5 s. For a score of 1000 the interval is 0.003, so
            // the countdown takes about 3 s.
            float coef = Math.Min(.01f, 3 / Math.Abs(div));
            progressToNextIncrease = 1f;
            if (ResultState != ResultCountState.ReachedResult)
            {
                totalSecondsSinceLastScoreIncrease += elapsedSeconds;
                // A long frame can remove several points at once. The leftover time carries into
                // the next frame.
                while (totalSecondsSinceLastScoreIncrease > coef)
                {
                    totalSecondsSinceLastScoreIncrease = totalSecondsSinceLastScoreIncrease - coef;
                    scoreCount--;
                }

                progressToNextIncrease = totalSecondsSinceLastScoreIncrease / coef;

                // Stops further counting and keeps the display from showing negative numbers.
                if (scoreCount <= 0)
                {
                    ResultState = ResultCountState.ReachedResult;
                    scoreCount = 0;
                }
            }

            renderer.ReplaceText("current_count", scoreCount.ToString());
            return ExperimentProgressCounter - scoreCount;
        }

        #endregion
    }
}
