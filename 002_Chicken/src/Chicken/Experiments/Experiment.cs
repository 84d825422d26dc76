/*
 * Provides the shared state and lifecycle of an experiment run: its chunk config producer, medal
 * sprites, final score and time, the screen to show at the end, and a progress counter. The
 * constructor stores the producer, LoadContent initializes it with this experiment and loads the
 * medal sprites, and InitializeExperimentData resets the run, which RestartExperiment repeats.
 * OnFinished and OnFinalDeath snapshot score and play time, ValidateHypothesis records a medal and
 * switches the end screen to ExperimentCompleted, and OnDeactivated and OnActivated save and
 * restore the run's numbers. After a run, the results clip counts from zero toward the progress
 * counter frame by frame.
 */
using System.Linq;
using Microsoft.Xna.Framework.Graphics;
using Jalnonor.Games.Common.Input;
using Jalnonor.Games.Common.Rendering;
using Chicken.Screens;
using Chicken.Screens.Base;
using Chicken.Screens.Gameplay;
using Chicken.Sounds;
using Chicken.Textures;
using Chicken.Environment.ChunkConfigs;
using Chicken.Analytics;
using Chicken.HUD;
using Chicken.Storage;
using Chicken.Motions;
using Chicken.Extensions;
using System;
using Jalnonor.Games.Common.Utils;
using Chicken.Achievements;
using Microsoft.Xna.Framework;

namespace Chicken.Experiments
{
    public abstract class Experiment
    {
        public Laboratory Laboratory;
        public LaboratoryRuntimeData LaboratoryRuntimeData;

        public EExperiment Name;

        private IChunkConfigProducer _iccp;
        /// <summary>
        /// Left at its default until InitializeExperimentData sets ExperimentFailed; only
        /// ValidateHypothesis changes it to ExperimentCompleted.
        /// </summary>
        private EScreen _endGameId;

        public ResultAnimations.ResultCountState ResultState;
        public int FinalScore;
        public int FinalCompletionSeconds;

        /// <summary>
        /// Raised only from OnFinished, before the score and time snapshot is taken.
        /// </summary>
        public event Action ExperimentFinished;

        public EMedalType AwardedMedal { get; set; }

        public virtual string[] ExtraSpriteSheets { get { return new string[0]; } }
        public virtual HudConfig HudConfig 
        {
            get { return HudConfig.ShowAllConfig; } 
        }
        public virtual ProgressDrawer ProgressDrawer { get; set; }

        private GameComponents _components = GameComponents.Instance;

        public string[] SpriteSheets
        {
            // Builds a new array on each read, with the common sheets first and then the
            // subclass's extras.
            get { return CommonSpriteSheets.Concat(ExtraSpriteSheets).ToArray(); }
        }

        protected string[] CommonSpriteSheets =
            new string[]
                {
                    @"SpriteSheets\%\Backgrounds",
                    @"SpriteSheets\%\OCEC",
                    @"Unpackable\%\SideForeground"
                };

        private StaticSprite _bronze;

        protected StaticSprite Bronze
        {
            get { return _bronze; }
        }

        private StaticSprite _silver;

        protected StaticSprite Silver
        {
            get { return _silver; }
        }

        private StaticSprite _gold;

        protected StaticSprite Gold
        {
            get { return _gold; }
        }


        public virtual int MaxLives
        {
            get { return -1; }
        }

        public bool IsEndless
        {
            get { return ChunkConfigProducer.IsInfinite; }
        }

        public virtual IChunkConfigProducer ChunkConfigProducer
        {
            get { return _iccp; }
            set { _iccp = value; }
        }

        public virtual EScreen EndGameId
        {
            get { return _endGameId; }
        }

        public virtual EScreen PauseID
        {
            get { return EScreen.ExperimentPaused; }
        }

        protected Experiment(IChunkConfigProducer iccp)
        {
            _iccp = iccp;
            ProgressDrawer = ProgressDrawer.Empty;
        }

        public virtual string AnimationClipPath
        {
            get { return "objective_count_results"; }
        }

        public virtual void LoadContent(ISpriteSheet sheet)
        {
            // The producer is given this experiment before anything else loads. The medal sprites
            // come from the always-loaded screen group's sheet, not from the sheet argument, and
            // are scaled to 0.4.
            ChunkConfigProducer.Init(this);

            ISpriteSheet defaultSheet = GameComponents.Instance.AlwaysLoadedScreensGroup.SpriteSheet;

            _bronze = defaultSheet.GetSprite("Bronze");
            _silver = defaultSheet.GetSprite("Silver");
            _gold = defaultSheet.GetSprite("Gold");

            SetSmallerSize(0.4f, _bronze, _silver, _gold);
        }



        private void SetSmallerSize(float newScale, params StaticSprite[] sprites)
        {
            foreach (StaticSprite sprite in sprites)
            {
                sprite.Scale = new Vector2(newScale);
            }
        }

        public virtual ExperimentFactory Factory
        {
            get { return _components.Campaign.FactoryByName(Name); }
        }

        protected static readonly Color FontColor = Color.Red;

        public virtual void InitializeExperimentData()
        {
            // Starts every run as failed, with no medal and a zero counter, so a run that never
            // reaches ValidateHypothesis ends on the failed screen.
            AwardedMedal = EMedalType.None;
            _endGameId = EScreen.ExperimentFailed;
            ResultState = ResultAnimations.ResultCountState.Counting;
            ExperimentProgressCounter = 0;
        }

        public virtual int ExperimentProgressCounter { get; set; }

        public virtual void OnCheckpoint()
        {
        }

        public virtual void OnDeath()
        {
        }

        public virtual void OnRestartFromLastCheckpoint()
        {
        }

        public virtual void OnFinalDeath()
        {
            // Takes the same snapshot as OnFinished, but without raising ExperimentFinished.
            Cleanup();
        }


        public virtual void OnFinished()
        {
            if (ExperimentFinished != null)
            {
                ExperimentFinished();
            }

            Cleanup();
        }

        private void Cleanup()
        {
            FinalScore = _components.GameplayScreen.ScoreKeeper.Score;
            // The cast truncates toward zero, so 83.9 seconds of play is stored as 83.
            FinalCompletionSeconds = (int)_components.GameplayScreen.PlayTime.TotalSeconds;
        }

        public virtual void Update(GameTime time)
        {
        }

        public virtual void HandleInput(InputState input)
        {
        }

        public virtual void RestartExperiment()
        {
            InitializeExperimentData();
        }

        public virtual void OnTransitionToPillowsStarted()
        {
        }

        public virtual void RegisterHandlers()
        {
        }

        public virtual void UnregisterHandlers()
        {
        }

        public virtual void Draw(GameTime time)
        {
        }

        public virtual void DrawAfterTestSubject(GameTime time)
        {
        }

        public virtual void ValidateHypothesis(EMedalType medalType)
        {
            AwardedMedal = medalType;
            _components.UserTemplate.UpdateExperimentStatus(Name, medalType);
            // after the medal is saved: the check looks for a gold among the saved medals
            if (medalType == EMedalType.Gold)
                AchievementsTracker.CheckFirstGoldAchievement();

            _components.Audio.Ui.PlaySound(UiSounds.HappyChicken, false, false);
            _endGameId = EScreen.ExperimentCompleted;
        }

        public virtual void TrackEndedExperiment()
        {
            GameplayScreen gps = _components.GameplayScreen;
            _components.AnalyticsTracker.TrackEndedExperiment(Name, gps.TheSeed, AwardedMedal, gps.ScoreKeeper.Score,
                                                              gps.EnvironmentLevel.ChickenChunkID + 1,
                                                              (int) gps.PlayTime.TotalSeconds,
                                                              DeathStatsTracker.DeathCount);
        }

        private void SubmitTopScientistsEntry()
        {
        }

        private void SubmitEmployeeOfTheWeekEntry()
        {
        }

        protected StaticSprite GetSpriteForMedal(EMedalType medal)
        {
            // None, and any value not listed, give null; the medal sprites are also null until
            // LoadContent has run.
            switch (medal)
            {
                case EMedalType.None:
                    return null;
                case EMedalType.Bronze:
                    return Bronze;
                case EMedalType.Silver:
                    return Silver;
                case EMedalType.Gold:
                    return Gold;
                default:
                    return null;
            }
        }

        public virtual void OnDeactivated()
        {
            // Each value is stored under a key prefixed by the experiment Name, so different
            // experiments use different keys.
            this.StoreGameplayData(Name + "EndGameId", _endGameId);
            this.StoreGameplayData(Name + "ExperimentProgressCounter", ExperimentProgressCounter);
            this.StoreGameplayData(Name + "FinalScore", FinalScore);
            this.StoreGameplayData(Name + "FinalCompletionSeconds", FinalCompletionSeconds);
        }

        public virtual void OnActivated()
        {
            // Each value is restored only if its key was stored; otherwise the current value is
            // kept.
            if (this.HasTombstonedData(Name + "EndGameId"))
            {
                _endGameId = this.GetTombstoned<EScreen>(Name + "EndGameId");
            }

            if (this.HasTombstonedData(Name + "ExperimentProgressCounter"))
            {
                ExperimentProgressCounter = this.GetTombstoned<int>(Name + "ExperimentProgressCounter");
            }

            if (this.HasTombstonedData(Name + "FinalScore"))
            {
                FinalScore = this.GetTombstoned<int>(Name + "FinalScore");
            }

            if (this.HasTombstonedData(Name + "FinalCompletionSeconds"))
            {
                FinalCompletionSeconds = this.GetTombstoned<int>(Name + "FinalCompletionSeconds");
            }
        }


        public virtual int ValueOfOneGoalPoint
        {
            get { return 1; }
        }

        public EMedalType MedalFromScore(int score)
        {
            // Thresholds are checked from the top, and any score below SilverScore yields Bronze,
            // whatever BronzeScore is. With Gold at 100 and Silver at 50, a score of 70 gives
            // Silver and a score of 10 gives Bronze.
            if (score >= Factory.Descriptions.GoldScore)
                return EMedalType.Gold;
            if (score >= Factory.Descriptions.SilverScore)
                return EMedalType.Silver;
            
            return EMedalType.Bronze;
        }

        public virtual float SecondsBetweenScoreIncrease
        {
            get { return .1f; }
        }

        public virtual bool CanHealChickenAtCheckpoint
        {
            get { return true; }
        }

        public virtual bool GivesLifeAtCheckpoint
        {
            get { return true; }
        }

        public virtual void InitResultsAnimationClip(ClipRenderer renderer)
        {
            // Resets the count shown by the results clip and labels the target with the bronze
            // score; this must run before UpdateClipRenderer.
            scoreCount = 0;
            totalSecondsSinceLastScoreIncrease = 0f;
            ResultState = ResultAnimations.ResultCountState.Counting;

            renderer.ReplaceText("current_count", scoreCount.ToString());
            renderer.ReplaceText("required_count", Factory.Descriptions.BronzeScore.ToString());

        }

        protected int scoreCount;
        /// <summary>
        /// Carries leftover time between frames, so steps are not lost when a frame is longer or
        /// shorter than the delay.
        /// </summary>
        public float totalSecondsSinceLastScoreIncrease;

        public virtual int UpdateClipRenderer(ClipRenderer renderer, float elapsedSeconds, out float progressToNextIncrease)
        {

            // A zero counter is treated as 1 to avoid dividing by zero. The delay is at most 0.01
            // seconds: a counter of 500 gives 3/500 = 0.006, while a counter of 100 gives 0.03,
            // which is capped to 0.01.
            var countDivisor = ExperimentProgressCounter == 0 ? 1 : ExperimentProgressCounter;
            var delayBetweenScoreIncrease = Math.Min(0.01f, 3f / countDivisor);

            // Stays 1 once counting has already finished.
            progressToNextIncrease = 1f;


            if (ResultState != ResultAnimations.ResultCountState.ReachedResult)
            {
                totalSecondsSinceLastScoreIncrease += elapsedSeconds;

                // Adds one to the count for each whole delay that has passed. With a 0.006 delay
                // and a 0.016-second frame, two steps are taken, 0.004 is left over, and the
                // progress is about 0.67.
                while (totalSecondsSinceLastScoreIncrease > delayBetweenScoreIncrease)
                {
                    totalSecondsSinceLastScoreIncrease -= delayBetweenScoreIncrease;
                    scoreCount++;
                }

                progressToNextIncrease = totalSecondsSinceLastScoreIncrease / delayBetweenScoreIncrease;

                // When the counter is at least the bronze score, the count first stops at that
                // score with ReachedGoal; on later frames this test fails, counting resumes, and
                // ReachedResult is set when the count reaches the counter. When the counter is
                // lower, the count normally reaches the counter first and ends with ReachedResult.
                if (scoreCount >= Factory.Descriptions.BronzeScore && ResultState != ResultAnimations.ResultCountState.ReachedGoal)
                {
                    ResultState = ResultAnimations.ResultCountState.ReachedGoal;
                    scoreCount = Factory.Descriptions.BronzeScore;

                }
                else if (scoreCount >= ExperimentProgressCounter)
                {
                    ResultState = ResultAnimations.ResultCountState.ReachedResult;
                    scoreCount = ExperimentProgressCounter;
                }
            }

            renderer.ReplaceText("current_count", scoreCount.ToString());

            // Returns the count now shown.
            return scoreCount;
        }

        protected int UpdateDecreasingClipRenderer(ClipRenderer renderer, float elapsedSeconds, out float progressToNextIncrease)
        {
            progressToNextIncrease = 1f;
            // When the count equals the counter, the call only marks ReachedGoal, steps the count
            // down by one and returns 0, without updating the text.
            if (scoreCount == ExperimentProgressCounter)
            {
                ResultState = ResultAnimations.ResultCountState.ReachedGoal;
                scoreCount--;
                return 0;
            }

            var countDivisor = ExperimentProgressCounter == 0 ? 1 : ExperimentProgressCounter;
            // Counts down one step per delay, with the delay capped at 0.1 seconds: a counter of
            // 20 gives 3/20 = 0.15, which is capped to 0.1, so the countdown takes about two
            // seconds.
            var delayBetweenScoreIncrease = Math.Min(0.1f, 3f / countDivisor);


            if (ResultState != ResultAnimations.ResultCountState.ReachedResult)
            {
                totalSecondsSinceLastScoreIncrease += elapsedSeconds;

                while (totalSecondsSinceLastScoreIncrease > delayBetweenScoreIncrease)
                {
                    totalSecondsSinceLastScoreIncrease -= delayBetweenScoreIncrease;
                    scoreCount--;
                }

                progressToNextIncrease = totalSecondsSinceLastScoreIncrease / delayBetweenScoreIncrease;

                if (scoreCount <= 0)
                {
                    ResultState = ResultAnimations.ResultCountState.ReachedResult;
                    scoreCount = 0;
                }
            }

            renderer.ReplaceText("current_count", scoreCount.ToString());
            // Returns how far the count has dropped from the counter; once the count is clamped to
            // zero, this equals the counter.
            return ExperimentProgressCounter - scoreCount;
        }
    }
}
