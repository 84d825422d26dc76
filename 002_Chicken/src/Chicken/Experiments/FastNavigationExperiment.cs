/*
 * Runs a countdown experiment in which the player has one life and a fixed amount of time. Update
 * subtracts elapsed game time and ends the level once the time goes negative. On finish, the whole
 * seconds left become the goal count, and each second is worth 50 score. The results clip then
 * counts that figure down.
 */
using Chicken.Collectibles;
using Chicken.Environment.ChunkConfigs;
using Chicken.Experiments.ProgressDrawers;
using Chicken.Extensions;
using Chicken.Motions;
using Chicken.Screens.Gameplay;
using Chicken.Textures;
using Microsoft.Xna.Framework;
using System;

namespace Chicken.Experiments
{
    class FastNavigation : Experiment
    {
        /// <summary>
        /// Same object as ProgressDrawer, held with its concrete type so the seconds display can be
        /// updated.
        /// </summary>
        private TimeProgressDrawer _timeProgress;
        private TimeSpan _initialTime;
        private TimeSpan _timeLeft
        {
            get;
            set;
        }
        private bool _onTransitionToPillows
        {
            get;
            set;
        }

        public override int ValueOfOneGoalPoint
        {
            get { return 50; }
        }
        
        /// <summary>
        /// Every change to the remaining time goes through here, so the clock display never lags
        /// the stored value.
        /// </summary>
        private void UpdateTimeLeft(TimeSpan value)
        {
            _timeLeft = value;
            _timeProgress.UpdateSeconds((float)_timeLeft.TotalSeconds);
        }

        public FastNavigation(TimeSpan initialTime, IChunkConfigProducer iccp)
            : base(iccp)
        {
            _initialTime = initialTime;
            
            // Assigned to both fields, so the base class draws it and this class can feed it
            // seconds.
            ProgressDrawer = _timeProgress = new TimeProgressDrawer(EFont.CartonSixReallyLarge, 3, 2);
        }

        #region Level Events
        public override void LoadContent(ISpriteSheet sheet)
        {
            base.LoadContent(sheet);
            _timeProgress.Sprite = sheet.GetSprite("Clock_PH");
            // Halves the clock sprite's size on both axes.
            _timeProgress.Sprite.Scale = .5f * Vector2.One;
        }

        public override void InitializeExperimentData()
        {
            base.InitializeExperimentData();

            // A single life means one death stops the countdown for good, because Update returns
            // early while the subject is dead.
            GameComponents.Instance.GameplayScreen.TestSubject.NumberOfLives = 1;
            UpdateTimeLeft(_initialTime);
            _onTransitionToPillows = false;
        }

        /// <summary>
        /// Time stops counting during the pillow transition and after death. Otherwise it drops by
        /// the frame's elapsed time, and the level ends once the remaining time falls below zero.
        /// </summary>
        public override void Update(GameTime time)
        {
            base.Update(time);
            if (_onTransitionToPillows || GameComponents.Instance.GameplayScreen.TestSubject.IsDead)
                return;

            _timeLeft -= time.ElapsedGameTime;
            UpdateTimeLeft(_timeLeft);

            if (_timeLeft.Ticks < 0)
            {
                GameComponents.Instance.GameplayScreen.SetEnded();
            }
        }

        public override void OnTransitionToPillowsStarted()
        {
            base.OnTransitionToPillowsStarted();
            _onTransitionToPillows = true;
        }

        public override void OnFinished()
        {
            base.OnFinished();
            // Rounds the remaining seconds, with a floor of 1. For example, 12.6 s left gives 13,
            // which adds 13 × 50 = 650 score. A timer that ran out, or 0.3 s left, still gives 1,
            // which adds 50.
            ExperimentProgressCounter = (int)Math.Max(Math.Round(_timeLeft.TotalSeconds), 1);
            var G = GameComponents.Instance.GameplayScreen;
            G.ScoreKeeper.Score += ExperimentProgressCounter * ValueOfOneGoalPoint;
            FinalScore = G.ScoreKeeper.Score;
            // The medal comes from the total score after the time bonus has been added.
            ValidateHypothesis(MedalFromScore(G.ScoreKeeper.Score));
        }

        public override void OnActivated()
        {
            base.OnActivated();
            // Reactivation restores the full initial time, not the time that was left.
            UpdateTimeLeft(_initialTime);
        }

        #endregion

        #region ResultUpdates
        public override string AnimationClipPath
        {
            get { return "results_countdown"; }
        }

        public override void InitResultsAnimationClip(ClipRenderer renderer)
        {
            base.InitResultsAnimationClip(renderer);
            // The count animation starts from the earned seconds.
            scoreCount = ExperimentProgressCounter;
            renderer.ReplaceLayerValue(Jalnonor.Games.Motions.DataTypes.LayerType.ScaledSprite, "count_item", "clock_PH");
        }

        public override int UpdateClipRenderer(ClipRenderer renderer, float elapsedSeconds, out float progressToNextIncrease)
        {
            return UpdateDecreasingClipRenderer(renderer, elapsedSeconds, out progressToNextIncrease);
        }
        #endregion

    }
}
