/*
 * Plays the endless mode rules with a three-life cap, but replaces leaderboard submission and
 * score refreshing with no-ops. The inherited setup sets lives to 1, and each checkpoint adds one
 * until the cap, so the chicken reaches 3 lives after two checkpoints. Progress is read straight
 * from the score keeper, and the finished run is reported to analytics as a survival challenge.
 */
using Chicken.Achievements;
using Chicken.Analytics;
using Chicken.Environment.ChunkConfigs;
using Chicken.Extensions;
using Chicken.Player;
using Chicken.Screens.Gameplay;
using Chicken.Utils;
using Microsoft.Phone.Info;

namespace Chicken.Experiments.Challenge
{
    internal class SurvivalChallenge : Hopeless
    {
        public SurvivalChallenge(IChunkConfigProducer iccp)
            : base(iccp)
        {
        }

        public override int MaxLives
        {
            get { return 3; }
        }

        public override bool GivesLifeAtCheckpoint
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Overrides the leaderboard step that Hopeless.OnFinished calls, so a finished challenge
        /// submits nothing.
        /// </summary>
        protected override void CheckLeaderboardsSubmissions(long score, int checkpoints, int completionTime) { }

        /// <summary>
        /// Overrides the score snapshot requests that Hopeless.OnActivated makes, so reactivation
        /// fetches nothing.
        /// </summary>
        protected override void RefreshScores() { }

        public override void OnCheckpoint()
        {
             base.OnCheckpoint();
            TestSubject chicken = GameComponents.Instance.GameplayScreen.TestSubject;
            if (chicken.NumberOfLives < MaxLives)
            {
                chicken.NumberOfLives++; 
            }
        }

        public override int ExperimentProgressCounter
        {
            get
            {
                // Progress is the live score, so nothing needs to be stored.
                return GameComponents.Instance.GameplayScreen.ScoreKeeper.Score;
            }
            // Writes are discarded, because the getter never reads a stored value.
            set
            {
            }
        }

        public override void TrackEndedExperiment()
        {
            GameplayScreen screen = GameComponents.Instance.GameplayScreen;
            // The chunk ID is sent plus one, so a run that ended in chunk 0 reports 1.
            GameComponents.Instance.AnalyticsTracker
                          .TrackFinishedSurvivalChallenge(Name
                                                        , screen.TheSeed
                                                        , screen.ScoreKeeper.Score
                                                        , screen.EnvironmentLevel.ChickenChunkID + 1
                                                        , (int) screen.PlayTime.TotalSeconds
                                                        , DeathStatsTracker.DeathCount);
        }
    }
}
