/*
 * A slow-down budget of seven seconds runs down while the falling HUD is being touched, and the
 * run ends as soon as the budget reaches zero. A BarProgressDrawer shows the remaining seconds
 * through the property setter. The checkpoint snapshot in _tempRemainingSlowDownSeconds is
 * restored on death and saved or reloaded on deactivation and activation. Once the transition to
 * the pillows starts, the budget stops changing. At the finish, the rounded seconds left are
 * turned into goal points worth 50 each, added to the score, and counted down in the results
 * animation.
 */
using System;
using System.Linq;
using Chicken.Extensions;
using Chicken.HUD;
using Chicken.Screens.Gameplay;
using Microsoft.Xna.Framework;
using Chicken.Textures;
using Chicken.Motions;
using Jalnonor.Games.Common.Rendering;
using Jalnonor.Games.Common.Utils;
using Chicken.Environment.ChunkConfigs;
using Chicken.Experiments.ProgressDrawers;
using Jalnonor.Games.Motions.DataTypes;

namespace Chicken.Experiments.Military
{
    class SurviveWithoutSlowDown : Experiment
    {
        #region Members (Private)

        private const float InitialSlowDownTime = 7f;

        private readonly GameComponents _components = GameComponents.Instance;

        private BarProgressDrawer _progressDrawer;

        private bool _isSlowingDown;
        private float _remainingSlowDownSeconds;
        /// <summary>
        /// The remaining budget at the last checkpoint, or at setup; a death restores the live
        /// value from it.
        /// </summary>
        private float _tempRemainingSlowDownSeconds;
        private bool _pillowsReached = false;
        #endregion


        #region Properties

        /// <summary>
        /// Every assignment also updates the bar, so writing the backing field directly would leave
        /// the bar out of date.
        /// </summary>
        private float RemainingSlowDownSeconds
        {
            get
            {
                return _remainingSlowDownSeconds;
            }
            set
            {
                _remainingSlowDownSeconds = value;
                _progressDrawer.UpdateValue(value);
            }
        }

        public override int ValueOfOneGoalPoint
        {
            get
            {
                return 50;
            }
        }

        #endregion

        #region Constructor

        public SurviveWithoutSlowDown(IChunkConfigProducer iccp)
            : base(iccp)
        {
            ProgressDrawer = _progressDrawer = new BarProgressDrawer(InitialSlowDownTime);
        }

        #endregion

        #region Methods (Public)

        public override void LoadContent(ISpriteSheet sheet)
        {
            base.LoadContent(sheet);

            _progressDrawer.LoadContent(_components.AlwaysLoadedScreensGroup.SpriteSheet);
        }

        public override void InitializeExperimentData()
        {
            base.InitializeExperimentData();

            // Both the live value and the checkpoint snapshot start at the full 7 seconds.
            _tempRemainingSlowDownSeconds = RemainingSlowDownSeconds = InitialSlowDownTime;

            _progressDrawer.Initialize();
        }

        public override void OnCheckpoint()
        {
            base.OnCheckpoint();
            _tempRemainingSlowDownSeconds = RemainingSlowDownSeconds;
        }
        public override void OnDeath()
        {
            base.OnDeath();

            // Time spent during the failed attempt is given back up to the last checkpoint: 5 s at
            // the checkpoint and 2 s at death restores 5 s.
            RemainingSlowDownSeconds = _tempRemainingSlowDownSeconds;
        }

        public override void Update(GameTime time)
        {
            base.Update(time);

            // After the pillows are reached, touches no longer use up time and the run cannot end
            // here.
            if (_pillowsReached)
                return;

            GameplayScreen gs = _components.GameplayScreen;

            if (gs.FallingHud.IsTouchingScreen)
            {
                // Time is subtracted only when the touch was already going on in the previous
                // frame, so the first frame of each touch is free.
                if (_isSlowingDown)
                {
                    RemainingSlowDownSeconds -= time.ElapsedSeconds();

                    // The value is clamped to zero, so the exact comparison with zero below can
                    // succeed.
                    if (RemainingSlowDownSeconds < 0)
                        RemainingSlowDownSeconds = 0;
                }

                _isSlowingDown = true;
            }
            else
                _isSlowingDown = false;

            //check if experiment ended
            if (RemainingSlowDownSeconds == 0)
            {
                // Ends the gameplay once the budget is spent.
                gs.SetEnded();
            }
        }
        public override void OnTransitionToPillowsStarted()
        {
            base.OnTransitionToPillowsStarted();
            _pillowsReached = true;
        }

       

        public override void OnFinished()
        {
            base.OnFinished();

            if (RemainingSlowDownSeconds > 0)
            {
                // The seconds left are rounded to whole goal points: 3.6 s gives 4 points, so 4 ×
                // 50 = 200 is added to the score. With no time left, there is no bonus and no
                // medal.
                ExperimentProgressCounter = (int)Math.Round(RemainingSlowDownSeconds);

                GameplayScreen gs = GameComponents.Instance.GameplayScreen;

                gs.ScoreKeeper.Score += ExperimentProgressCounter * ValueOfOneGoalPoint;
                FinalScore = gs.ScoreKeeper.Score;

                ValidateHypothesis(MedalFromScore(_components.GameplayScreen.ScoreKeeper.Score));
            }
        }

        public override void OnDeactivated()
        {
            base.OnDeactivated();
            // The checkpoint snapshot is saved, not the live value, so resuming has the same
            // effect as dying at that moment.
            this.StoreGameplayData<float>("SurviveWithoutSlowDownTime", _tempRemainingSlowDownSeconds);
        }

        public override void OnActivated()
        {
            base.OnActivated();
            // Falls back to the full 7 seconds when nothing was stored, and sets the live and
            // snapshot values together.
            _tempRemainingSlowDownSeconds = RemainingSlowDownSeconds = this.GetTombstonedOrDefault<float>("SurviveWithoutSlowDownTime", InitialSlowDownTime, true);
        }
        #endregion

        #region ResultAnimations

        public override string AnimationClipPath
        {
            get { return "results_countdown"; }
        }

        public override void InitResultsAnimationClip(ClipRenderer renderer)
        {
            base.InitResultsAnimationClip(renderer);

            scoreCount = ExperimentProgressCounter;

            renderer.ReplaceLayerValue(LayerType.Sprite, "count_item", "slow_down_result");
        }

        /// <summary>
        /// The results count goes down from the earned points to zero and returns how many points
        /// have been counted so far.
        /// </summary>
        public override int UpdateClipRenderer(ClipRenderer renderer, float elapsedSeconds, out float progressToNextIncrease)
        {
            progressToNextIncrease = 1;

            // The first call only marks the goal as reached and steps the count down once, so
            // later calls carry on with the countdown.
            if (scoreCount == ExperimentProgressCounter)
            {
                ResultState = ResultAnimations.ResultCountState.ReachedGoal;
                scoreCount--;

                return 0;
            }

            float TotalIncreaseCnt = ExperimentProgressCounter == 0 ? 1 : ExperimentProgressCounter;
            // Each step takes at most 0.05 s, and less when there are many points: 4 points use
            // 0.05 s steps and 100 points use 0.03 s steps, so the countdown lasts no more than 3
            // s.
            float TimeIncrease = Math.Min(0.05f, 3f / TotalIncreaseCnt);

            progressToNextIncrease = 1;

            if (ResultState != ResultAnimations.ResultCountState.ReachedResult)
            {
                totalSecondsSinceLastScoreIncrease += elapsedSeconds;

                // On a long frame, several steps can be taken at once.
                while (totalSecondsSinceLastScoreIncrease > TimeIncrease)
                {
                    totalSecondsSinceLastScoreIncrease -= TimeIncrease;
                    scoreCount--;
                }

                progressToNextIncrease = totalSecondsSinceLastScoreIncrease / TimeIncrease;

                // Stops at zero and clamps any overshoot from the loop.
                if (scoreCount <= 0)
                {
                    ResultState = ResultAnimations.ResultCountState.ReachedResult;
                    scoreCount = 0;
                }
            }

            renderer.ReplaceText("current_count", scoreCount.ToString());

            // With 4 points and a shown count of 1, this returns 3.
            return ExperimentProgressCounter - scoreCount;
        }

        #endregion
    }
}
