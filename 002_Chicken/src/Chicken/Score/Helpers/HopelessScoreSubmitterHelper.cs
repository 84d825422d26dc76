/*
 * Sends a finished run's score to the friends and global leaderboards. A global score needs the
 * user's GUID: if it is not yet retrieved, the score is parked in one shared field and sent from
 * the GUID-completed handler. Both global paths meet in the private overload, which packs
 * checkpoints and time into user data, starts an async submit and clears the cached global values.
 * Its completion handler then refreshes the friends and global snapshots. Trial mode blocks both
 * kinds of submission.
 */
using System;
using System.IO;
using Chicken.Utils;
using GlobalScores.ScoreSubmission;
using Microsoft.Xna.Framework.GamerServices;
using WP7ServiceFramework.DataTypes;

namespace Chicken.Score.Helpers
{
    /// <summary>
    /// This class sorts out the problem when a score is submitted before the guid has been retrieved
    /// </summary>
    class HopelessScoreSubmitterHelper
    {
        private GameComponents _components = GameComponents.Instance;
        private object _scoreLocker = new object();
        private HopelessScore _hopelessScore;

        public void SubmitFriendsScore(ELaboratoryName labName, long score, int checkpoints, int completionTime)
        {
            // Nothing is sent in trial mode, after a sign-in error, or once a game update has been
            // flagged as required.
            if (!_components.IsTrial
                && XboxLiveSignInStatus.Status != SigninStatus.Error
                && !XboxLiveSignInStatus.UpdateNeeded)
                try
                {
                    var scoreSubmitter = new Chicken.Score.SurvivalScores.SurvivalScoreSubmitter();
                    // The cached friends values are cleared inside the try, before the submit
                    // call, so they are gone even if that call throws.
                    _components.ScoresSnapshotRetriever.FriendsScoresValues = null;
                    scoreSubmitter.SubmitSurvivalScore(labName, score, checkpoints, completionTime);
                }
                catch (NullGamerException ngex)
                {
                    System.Diagnostics.Debug.WriteLine("NullGamerException found while submitting Friends Score");
                }
                catch (Microsoft.Xna.Framework.GamerServices.GamerPrivilegeException ppex)
                {
                    System.Diagnostics.Debug.WriteLine("GamerPrivilegeException found while submitting Friends Score");
                }
                catch (Microsoft.Xna.Framework.GamerServices.GameUpdateRequiredException upex)
                {
                    System.Diagnostics.Debug.WriteLine("GameUpdateRequiredException found while submitting Friends Score");
                    // Setting this flag makes the guard above skip every later friends submission.
                    XboxLiveSignInStatus.UpdateNeeded = true;
                }
                catch (System.Exception ex)
                {
                    System.Diagnostics.Debug.WriteLine("Exception found while submitting Friends Score. " + ex.Message);
                }
        }

        public void SubmitGlobalScore(ELaboratoryName labName, long score, int checkpoints, int completionTime)
        {
            if (_components.IsTrial)
                return;

            ChickenGuid userId = _components.UserTemplate.UserId;
            // With the GUID in hand the score goes straight out; otherwise it waits for the
            // completion event.
            if (GuidRetrievalStatus.Status == GuidStatus.GuidRetrieved)
            {
                SubmitGlobalScore(userId, labName, score, checkpoints, completionTime);
            }
            else
            {
                GuidRetrievalStatus.GetGuidCompleted += new System.EventHandler(GuidRetrievalStatus_GetGuidCompleted);
                lock (_scoreLocker)
                {
                    // Only one pending score is kept, so a second call before the GUID arrives
                    // replaces the first.
                    _hopelessScore = new HopelessScore()
                    {
                        Laboratory = labName,
                        Score = score,
                        Checkpoints = checkpoints,
                        Time = completionTime
                    };
                }

                // A call made while a retrieval is already running just waits on that request
                // instead of starting another.
                if (GuidRetrievalStatus.Status != GuidStatus.RetrievingGuid)
                    GuidRetrievalStatus.GetGuid();
            }
        }

        void GuidRetrievalStatus_GetGuidCompleted(object sender, System.EventArgs e)
        {
            // Unsubscribing first means this handler runs once for each subscription made above.
            GuidRetrievalStatus.GetGuidCompleted -= GuidRetrievalStatus_GetGuidCompleted;
            // If retrieval failed, the parked score is not sent and stays in the field.
            if (GuidRetrievalStatus.Status == GuidStatus.GuidRetrieved)
            {
                // Shares the lock with the write in SubmitGlobalScore, so the four values come
                // from the same parked score.
                lock (_scoreLocker)
                {
                    // The user id is read now, after retrieval, not when the score was parked.
                    ChickenGuid userId = _components.UserTemplate.UserId;
                    ELaboratoryName lab = _hopelessScore.Laboratory;
                    long score = _hopelessScore.Score;
                    int checkpoints = _hopelessScore.Checkpoints;
                    int time = _hopelessScore.Time;
                    SubmitGlobalScore(userId, lab, score, checkpoints, time);
                }
            }
        }

        private void SubmitGlobalScore(ChickenGuid userId, ELaboratoryName lab, long score, int checkpoints, int time)
        {
            var scoreSubmitter = new GlobalScoreSubmitter(TitleSpecificSettingsReader.GlobalScoresServiceURI, userId);
            byte[] userDataBytes;
            try
            {
                // Two Int32 values at 4 bytes each fill the buffer exactly: BinaryWriter writes
                // them little-endian, so checkpoints = 3 gives bytes 03 00 00 00 at offsets 0 to
                // 3, and time fills offsets 4 to 7.
                userDataBytes = new byte[8];
                using (var ms = new MemoryStream(userDataBytes, true))
                {
                    using (var bw = new BinaryWriter(ms))
                    {
                        bw.Write(checkpoints);
                        bw.Write(time);
                    }
                }
            }
            catch (IOException ioe)
            {
                // On an IO failure the score is still submitted, just with null user data.
                userDataBytes = null;
            }

            GlobalScoreSubmitter.GlobalScoresSynchronizationComplete += new System.EventHandler(GlobalScoreSubmitter_SynchronizationComplete);
            _components.ScoresSnapshotRetriever.GlobalScoresValues = null;
            // The leaderboard variant comes from the Variants table, keyed by laboratory.
            scoreSubmitter.SubmitGlobalScoreAsync((int)ScoreRetriever.Variants[lab], score, userDataBytes);
        }

        private void GlobalScoreSubmitter_SynchronizationComplete(object sender, System.EventArgs e)
        {
            GlobalScoreSubmitter.SynchronizationComplete -= GlobalScoreSubmitter_SynchronizationComplete;
            PopulateScorePositions();
        }

        /// <summary>
        /// Requests fresh friends and global snapshots, skipping any that is already being fetched.
        /// </summary>
        private void PopulateScorePositions()
        {
            ScoresSnapshotRetriever snapshotRetriever = _components.ScoresSnapshotRetriever;
            Chicken.Experiments.ExperimentFactory factory = _components.GameplayScreen.ExperimentFactory;

            if (!snapshotRetriever.IsBusyWithFriends)
            {
                snapshotRetriever.GetFriendsScoresSnapshot(factory, true);
            }

            if (!snapshotRetriever.IsBusyWithGlobal)
            {
                snapshotRetriever.GetGlobalScoresSnapshot(factory, true);
            }
        }

        /// <summary>
        /// Holds the one global score waiting for the GUID.
        /// </summary>
        struct HopelessScore
        {
            public ELaboratoryName Laboratory;
            public long Score;
            public int Checkpoints;
            public int Time;
        }
    }
}
