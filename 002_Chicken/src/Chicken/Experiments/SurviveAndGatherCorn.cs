/*
 * Base class for survival experiments. It sets the subject's lives to a count given at
 * construction. On finish it always validates the hypothesis with a medal from the gameplay score,
 * with no minimum count. Its results use the "survive_results" clip and a three-step state
 * machine. Each UpdateClipRenderer call advances scoreCount and moves ResultState from Counting to
 * ReachedGoal to ReachedResult.
 */
using Jalnonor.Games.Common;
using Jalnonor.Games.Common.Rendering;
using Jalnonor.Games.Common.Rendering.Animations;
using Chicken.Environment.ChunkConfigs;
using Microsoft.Xna.Framework;
using Jalnonor.Games.Common.Input;


namespace Chicken.Experiments
{
    class SurviveAndGatherCorn : Experiment
    {
        /// <summary>
        /// Defaults to 3; Escape and BulaAttack pass 3 explicitly.
        /// </summary>
        int _initialLives;

        public SurviveAndGatherCorn(IChunkConfigProducer iccp, int initialLives = 3)
            : base(iccp)
        {
            _initialLives = initialLives;
        }

        public override void InitializeExperimentData()
        {
            base.InitializeExperimentData();
            
            // Give the player the initial number of lives at the start.
            GameComponents.Instance.GameplayScreen.TestSubject.NumberOfLives = _initialLives;
        }

        public override void OnFinished()
        {
            base.OnFinished();

            GameComponents components = GameComponents.Instance;
            var screen = components.GameplayScreen;
            int score = screen.ScoreKeeper.Score;

            // Unconditional, unlike the count experiments, which first require the bronze count.
            ValidateHypothesis(MedalFromScore(score));
        }

        #region Animations

        public override string AnimationClipPath
        {
            get { return "survive_results"; }
        }

        public override void InitResultsAnimationClip(Motions.ClipRenderer renderer)
        {
         
            // Resets the inherited counting state so the results sequence starts over; the base
            // clip setup is not called.
            scoreCount = 0;
            totalSecondsSinceLastScoreIncrease = 0;

            ResultState = ResultAnimations.ResultCountState.Counting;
        }

        public override int ValueOfOneGoalPoint
        {
            // Zero value per goal point.
            get { return 0; }
        }

        public override int UpdateClipRenderer(Motions.ClipRenderer renderer, float elapsedSeconds, out float progressToNextIncrease)
        {
            progressToNextIncrease = 0;
            // Advances one step per call whatever elapsedSeconds is: call 1 sets Counting, call 2
            // ReachedGoal and call 3 ReachedResult. From call 4 on, the state stays ReachedResult
            // while the returned count keeps rising.
            scoreCount++;
            if (scoreCount == 1)
            {
                ResultState = ResultAnimations.ResultCountState.Counting;
            }
            if (scoreCount == 2)
            {
                ResultState = ResultAnimations.ResultCountState.ReachedGoal;
            }
            if (scoreCount == 3)
            {
                ResultState = ResultAnimations.ResultCountState.ReachedResult;
            }

            return scoreCount;
        }

        #endregion
    }
}
