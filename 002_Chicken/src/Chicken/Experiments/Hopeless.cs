/*
 * Runs the endless mode with a single life and awards two achievements at checkpoints. It
 * remembers the last chunk where the chicken touched a wall or flapped, meaning it entered or left
 * the decelerating state. When enough chunks have passed without either, "hatesWalls" or
 * "noFlapping" is awarded. Contact and state listeners are attached only while the matching
 * achievement is still locked. A death moves both markers to the current chunk. A final death
 * finishes the run and submits its score to friends and global leaderboards. The markers are
 * stored on deactivation and restored on activation.
 */
using Chicken.Achievements;
using Chicken.Environment.ChunkConfigs;
using Chicken.Extensions;
using Chicken.Score.Helpers;
using Chicken.Screens.Base;
using Chicken.Utils;
using GlobalScores;
using Box2D.XNA;
using Chicken.Screens.Gameplay;
using Chicken.Textures;
using Chicken.Player;
using Chicken.Analytics;
using Microsoft.Phone.Info;
using Chicken.Score;

namespace Chicken.Experiments
{
    internal class Hopeless : Experiment
    {
        #region Achievement Values

        /// <summary>
        /// Counted in chunks. The award needs a difference greater than this, so a last touch in
        /// chunk 4 earns it at a checkpoint in chunk 10 or later.
        /// </summary>
        private const int TargetNoWallingDistance = 5;
        /// <summary>
        /// A flap in chunk 2 earns the award at a checkpoint in chunk 6 or later, because 6 - 2 = 4
        /// &gt; 3.
        /// </summary>
        private const int TargetNoFlapDistance = 3;

        #endregion

        private readonly GameComponents _components = GameComponents.Instance;

        #region Local Checkpoints

        /// <summary>
        /// -1 means nothing recorded yet, so with no wall touch the award can come at chunk 5,
        /// because 5 - (-1) = 6 &gt; 5.
        /// </summary>
        private int _lastCheckpointWithAWallTouch = -1;
        private int _lastCheckpointWithWingFlap = -1;

        #endregion

        #region Construction 

        public Hopeless(IChunkConfigProducer iccp) : 
            base(iccp)
        {
        }

        public override EScreen PauseID
        {
            get { return EScreen.EndlessPaused; }
        }

        public override EScreen EndGameId
        {
            get { return EScreen.EndlessFailed; }
        }

        public override void InitializeExperimentData()
        {
            base.InitializeExperimentData();
            // Runs after the base setup so the single life overrides whatever count the base gave.
            GameComponents.Instance.GameplayScreen.TestSubject.NumberOfLives = 1;
        }

        public override void RestartExperiment()
        {
            base.RestartExperiment();
            // A restarted run starts both streaks fresh.
            _lastCheckpointWithAWallTouch = -1;
            _lastCheckpointWithWingFlap = -1;
        }

        public override void LoadContent(ISpriteSheet sheet)
        {
            base.LoadContent(sheet);
            _lastCheckpointWithAWallTouch = -1;
            _lastCheckpointWithWingFlap = -1;
        }
        #endregion

        #region Handlers
        /// <summary>
        /// Experiment handlers register
        /// </summary>
        public override void RegisterHandlers()
        {
            base.RegisterHandlers();
            
            GameComponents components = GameComponents.Instance;
            GameplayScreen screen = components.GameplayScreen;
            // An achievement that is already unlocked needs no tracking, so its listener is never
            // attached.
            if (!components.UserTemplate.IsAchievementUnlocked("hatesWalls"))
            {
                screen.ContactListener.BeginContactEvent += ContactListener_BeginContactEvent;
            }
            if (!components.UserTemplate.IsAchievementUnlocked("noFlapping"))
            {
                screen.TestSubject.StateChanged += TestSubject_StateChanged;
            }
            
        }

        private void TestSubject_StateChanged(object sender, StateChangedEventArgs e)
        {
            // Entering or leaving the decelerating state both count as a flap in the current
            // chunk.
            if (e.OldStateType == EStateType.Decelerating || e.NewStateType == EStateType.Decelerating)
            {
                _lastCheckpointWithWingFlap = GameComponents.Instance.GameplayScreen.EnvironmentLevel.ChickenChunkID;
            }
        }

        private void ContactListener_BeginContactEvent(Contact c)
        {
            GameComponents components = GameComponents.Instance;

            // A non-null result marks a contact between the chicken and a wall. Other contacts are
            // ignored.
            if (c.IsChickenToWallContact(components) != null)
            {
                GameplayScreen screen = GameComponents.Instance.GameplayScreen;
                int currentDistance = screen.EnvironmentLevel.ChickenChunkID;

                _lastCheckpointWithAWallTouch = currentDistance;
            }
        }

        /// <summary>
        /// Checks for achievements at each checkpoint
        /// </summary>
        public override void OnCheckpoint()
        {
            base.OnCheckpoint();
            // 1. Award achievements
            GameComponents components = GameComponents.Instance;
            GameplayScreen screen = GameComponents.Instance.GameplayScreen;
            int currentDistance = screen.EnvironmentLevel.ChickenChunkID;
            // The unlock check is repeated here because both checks run at every checkpoint,
            // whether or not the listener was attached.
            if (currentDistance - _lastCheckpointWithAWallTouch > TargetNoWallingDistance &&
                !components.UserTemplate.IsAchievementUnlocked("hatesWalls"))
            {
                components.AchievementManager.AwardAchievementAsync("hatesWalls");
            }
            
            // A chicken still decelerating at the checkpoint counts as flapping in this chunk,
            // even with no state change in it.
            if (screen.TestSubject.StateType == EStateType.Decelerating)
            {
                _lastCheckpointWithWingFlap = currentDistance;
            }

            if (currentDistance - _lastCheckpointWithWingFlap > TargetNoFlapDistance &&
                !components.UserTemplate.IsAchievementUnlocked("noFlapping"))
            {
                components.AchievementManager.AwardAchievementAsync("noFlapping");
            }

            // Checked at every checkpoint, independent of the two streaks.
            AchievementsTracker.CheckPass20Checkpoints();
        }
        
        /// <summary>
        /// Unregisters all component event listeners
        /// </summary>
        public override void UnregisterHandlers()
        {
            base.UnregisterHandlers();

            GameplayScreen screen = GameComponents.Instance.GameplayScreen;
            // Runs whether or not RegisterHandlers attached these. Removing a delegate that was
            // never added leaves a standard C# event unchanged.
            screen.ContactListener.BeginContactEvent -= ContactListener_BeginContactEvent;
            screen.TestSubject.StateChanged -= TestSubject_StateChanged;
        }
        #endregion

        public override void OnDeath()
        {
            base.OnDeath();
            int currentDistance = GameComponents.Instance.GameplayScreen.EnvironmentLevel.ChickenChunkID;
            // After a death, both streaks restart from the chunk where the chicken died.
            _lastCheckpointWithAWallTouch = currentDistance;
            _lastCheckpointWithWingFlap = currentDistance;
        }

        public override void OnFinalDeath()
        {
            base.OnFinalDeath();
            // A final death ends the run through the same path as a normal finish, which includes
            // the leaderboard submission.
            OnFinished();
        }

        #region On Finished & Leaderboards

        public override void OnFinished()
        {
            base.OnFinished();
            int score = FinalScore;
            int completionTime = (int) _components.GameplayScreen.PlayTime.TotalSeconds;
            // One less than the current chunk ID, so a run ending in chunk 12 reports 11
            // checkpoints.
            int checkpoints = _components.GameplayScreen.EnvironmentLevel.CurrentChunkID - 1;
            // Virtual, so a subclass can replace submission. SurvivalChallenge turns it into a
            // no-op.
            CheckLeaderboardsSubmissions(score, checkpoints, completionTime);
        }

        protected virtual void CheckLeaderboardsSubmissions(long score, int checkpoints, int completionTime)
        {
            var leaderboardsSubmissionHelper = new HopelessScoreSubmitterHelper();

            // The same score, checkpoints and time go first to the friends leaderboard and then to
            // the global one.
            leaderboardsSubmissionHelper.SubmitFriendsScore(Laboratory.Id, score, checkpoints, completionTime);
            leaderboardsSubmissionHelper.SubmitGlobalScore(Laboratory.Id, score, checkpoints, completionTime);
        } 
        #endregion

        public override void OnDeactivated()
        {
            base.OnDeactivated();
            // Store Local Checkpoints
            this.StoreGameplayData("LastCheckpointWithAWallTouch", _lastCheckpointWithAWallTouch);
            this.StoreGameplayData("LastCheckpointWithFlap", _lastCheckpointWithWingFlap);
        }

        public override void OnActivated()
        {
            base.OnActivated();

            // Get Local Checkpoints
            _lastCheckpointWithAWallTouch = this.GetTombstonedOrDefault("LastCheckpointWithAWallTouch", -1, true);
            _lastCheckpointWithWingFlap = this.GetTombstonedOrDefault("LastCheckpointWithFlap", -1, true);
            // Runs after the markers are restored, so scores are requested for the resumed
            // session.
            RefreshScores();
        }

        protected virtual void RefreshScores()
        {
            ScoresSnapshotRetriever retriever = _components.ScoresSnapshotRetriever;
            // A new request is made only while no request of the same kind is busy, which avoids
            // stacking duplicate fetches.
            if (!retriever.IsBusyWithFriends)
            {
                retriever.GetFriendsScoresSnapshot(Factory, false);
            }
            if (!retriever.IsBusyWithGlobal)
            {
                retriever.GetGlobalScoresSnapshot(Factory, false);
            }
        }

        public override void TrackEndedExperiment()
        {
            GameplayScreen gameplayScreen = _components.GameplayScreen;

            // The chunk ID is sent plus one, as in the survival challenge report, together with
            // the death count.
            _components.AnalyticsTracker
                     .TrackFinishedSurvival(Name
                                          , gameplayScreen.TheSeed
                                          , gameplayScreen.ScoreKeeper.Score
                                          , gameplayScreen.EnvironmentLevel.ChickenChunkID + 1
                                          , (int) gameplayScreen.PlayTime.TotalSeconds
                                          , DeathStatsTracker.DeathCount);
        }
    }
}
