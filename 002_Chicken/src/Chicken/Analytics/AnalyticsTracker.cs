/*
 * Gathers gameplay, challenge, feedback and achievement data and passes each record to a private
 * per-event method. Every call goes through AnalyticsHelper.TrackFeature, so it runs at once if
 * analytics setup is done, or later when setup completes. CollectDeathStats reads
 * DeathStatsTracker and the current gameplay screen, copies the values into locals and clears the
 * tracker before handing the record on. The public Track methods take enums, seeds and counts, and
 * they convert the experiment, seed number and medal to strings inside the deferred action, so
 * that conversion happens whenever the action actually runs.
 */
using System;
using Chicken.Seeds;
using Chicken.Storage;

namespace Chicken.Analytics
{
    internal class AnalyticsTracker
    {
        /// <summary>
        /// This field is cached at construction, but CollectDeathStats also looks up
        /// GameComponents.Instance again directly.
        /// </summary>
        private GameComponents _components = GameComponents.Instance;


        /// <summary>
        /// Does nothing unless at least one death was recorded since the last reset.
        /// UpdateDeathStats adds a tally entry with every death, so this guard also makes sure the
        /// cause-of-death string has at least one entry, which its trailing-comma trim needs.
        /// </summary>
        public void CollectDeathStats()
        {
            if (DeathStatsTracker.DeathCount > 0)
            {
                
                var gameplay = GameComponents.Instance.GameplayScreen;

                // The sensitivity is clamped to the range 0 to 1 before sending; for example, a
                // stored 1.3 is reported as 1, and -0.2 is reported as 0.
                float accelerometerSensitivity = Microsoft.Xna.Framework.MathHelper.Clamp(_components.UserTemplate.Settings.AccelerometerSensitivity, 0, 1);
                // Reports ChickenChunkID plus one, so chunk ID 0 is sent as 1.
                int chunkNumber = _components.GameplayScreen.EnvironmentLevel.ChickenChunkID + 1;
                string metaData = null;
                // The cast truncates, so 95.8 seconds of play is sent as 95.
                int playTime = (int)gameplay.PlayTime.TotalSeconds;
                string experiment = gameplay.ExperimentFactory.Name.ToString();
                string seed = gameplay.TheSeed.SeedNb.ToString();
                int cornCount = gameplay.ScoreKeeper.CornCount;
                string causeOfDeath = DeathStatsTracker.GetObstacleKillCountString();

                // This runs after the cause-of-death string is built, because it clears both the
                // death count and the tally that string is read from. The next session then starts
                // counting from zero.
                DeathStatsTracker.ResetTracker();

                // The lambda captures only locals, so a deferred send still reports the values as
                // they were at this moment.
                AnalyticsHelper.TrackFeature(() =>
                {
                    AnalyticsDeathStatsFeature(accelerometerSensitivity, causeOfDeath, chunkNumber, metaData, playTime, experiment, seed, cornCount);
                });
            }
        }

        public void TrackPlayedCotW(int challengeId)
        {
            AnalyticsHelper.TrackFeature(() =>
            {
                PlayedCotW(challengeId);
            });
        }

        /// <summary>
        /// Survival runs and regular experiments are tracked as separate events that carry the same
        /// experiment and seed payload.
        /// </summary>
        public void TrackPlayedSurvival(EExperiment experimentName, Seed seed)
        {
            AnalyticsHelper.TrackFeature(() =>
            {
                PlayedSurvival(experimentName.ToString(), seed.SeedNb.ToString());
            });
        }

        public void TrackPlayedExperiment(EExperiment experimentName, Seed seed)
        {
            AnalyticsHelper.TrackFeature(() =>
            {
                PlayedExperiment(experimentName.ToString(), seed.SeedNb.ToString());
            });
        }

        /// <summary>
        /// The medal is sent as its enum name, through ToString.
        /// </summary>
        public void TrackEndedExperiment(EExperiment experimentName, Seed seed, EMedalType medalType, int score, int checkpoints, int secondsPlayed, int deathCount)
        {
            AnalyticsHelper.TrackFeature(() =>
            {
                EndedExperiment(experimentName.ToString(), seed.SeedNb.ToString(), medalType.ToString(), score, checkpoints, secondsPlayed, deathCount);
            });
        }

        public void TrackFinishedSurvival(EExperiment experimentName, Seed seed, int score, int checkpoints, int secondsPlayed, int deathCount)
        {
            AnalyticsHelper.TrackFeature(() =>
            {
                FinishedSurvival(experimentName.ToString(), seed.SeedNb.ToString(), score, checkpoints, secondsPlayed, deathCount);
            });
        }

        public void TrackFinishedSurvivalChallenge(EExperiment experimentName, Seed seed, int score, int checkpoints, int secondsPlayed, int deathCount)
        {
            AnalyticsHelper.TrackFeature(() =>
            {
                FinishedSurvivalChallenge(experimentName.ToString(), seed.SeedNb.ToString(), score, checkpoints, secondsPlayed, deathCount);
            });
        }

        public void TrackFinishedGreuceanuChallenge(EExperiment experimentName, Seed seed, int rotations, int secondsPlayed)
        {
            AnalyticsHelper.TrackFeature(() =>
            {
                FinishedGreuceanuChallenge(experimentName.ToString(), seed.SeedNb.ToString(), rotations, secondsPlayed);
            });
        }

        public void TrackFinishedTimeAttackChallenge(EExperiment experimentName, Seed seed, int secondsPlayed)
        {
            AnalyticsHelper.TrackFeature(() =>
            {
                FinishedTimeAttackChallenge(experimentName.ToString(), seed.SeedNb.ToString(), secondsPlayed);
            });
        }

        public void TrackFinishedCotW(int challengeId, int score, int checkpoints, int secondsPlayed, int deaths)
        {
            AnalyticsHelper.TrackFeature(() =>
            {
                FinishedCotW(challengeId, score, checkpoints, secondsPlayed, deaths);
            });
        }

        /// <summary>
        /// The session ID becomes the first field of the event, ahead of the experiment and the
        /// seed.
        /// </summary>
        public void TrackStartedMpChallenge(EExperiment experimentName, Seed seed, string sessionId)
        {
            AnalyticsHelper.TrackFeature(() =>
            {
                MultiplayerSessionInitiated(sessionId, experimentName.ToString(), seed.SeedNb.ToString());

            });
        }

        /// <summary>
        /// Feedback text goes through the same deferral, so a message submitted before setup
        /// completes is sent when SetupDone is raised.
        /// </summary>
        public void SubmitFeedback(string message)
        {
            AnalyticsHelper.TrackFeature(() =>
            {
                AnalyticsFeedback(message);
            });
        }

        public void TrackUnlockedAchievement(string achievementKey)
        {
            AnalyticsHelper.TrackFeature(() =>
            {
                AchievementUnlocked(achievementKey);
            });
        }


        #region Analytics.Feature DEFINITIONS
        private void AnalyticsDeathStatsFeature(float AccelerometerSensitivity, string CauseOfDeath, int ChunkNumber, string MetaData, int PlayTime, string Experiment, string Seed, int CornCount)
        {
        }

        private void PlayedCotW(int ChallengeId)
        {
        }

        private void PlayedSurvival(string Experiment, string Seed)
        {
        }

        private void PlayedExperiment(string Experiment, string Seed)
        {
        }

        private void AnalyticsFeedback(string Message)
        {
        }

        private void EndedExperiment(string Experiment, string Seed, string Medal, int Score, int Checkpoints, int SecondsPlayed, int Deaths)
        {
        }

        private void FinishedSurvival(string Experiment, string Seed, int Score, int Checkpoints, int SecondsPlayed, int Deaths)
        {
        }

        private void FinishedCotW(int ChallengeId, int Score, int Checkpoints, int SecondsPlayed, int Deaths)
        {
        }

        private void FinishedSurvivalChallenge(string Experiment, string Seed, int Score, int Checkpoints, int SecondsPlayed, int Deaths)
        {
        }

        private void FinishedTimeAttackChallenge(string Experiment, string Seed, int SecondsPlayed)
        {
        }

        private void FinishedGreuceanuChallenge(string Experiment, string Seed, int Rotations, int SecondsPlayed)
        {
        }

        private void MultiplayerSessionInitiated(string SessionId, string Experiment, string Seed)
        {
        }

        private void MultiplayerSessionEnded(string SessionId, string Experiment, string Seed, string Scores)
        {
        }

        private void PurchasedPdlc(Guid OfferId, int PointsPrice)
        {
        }

        private void AchievementUnlocked(string AchievementKey)
        {
        }

        #endregion
    }
}
