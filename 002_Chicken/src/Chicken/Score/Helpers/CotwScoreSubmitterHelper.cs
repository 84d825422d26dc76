/*
 * Submits a challenge-of-the-week result to the global score service and does nothing for trial
 * copies. If the user guid is not yet available, the score is kept in _cotwScore and starts guid
 * retrieval unless one is already running. The GetGuidCompleted handler sends the kept score once
 * retrieval succeeds. Submission packs checkpoints and time into an 8-byte blob and clears the
 * cached CotW snapshot values. After the submitter's SynchronizationComplete event, it requests a
 * fresh snapshot unless one is already loading.
 */
using System;
using Chicken.Utils;
using GlobalScores.ScoreSubmission;
using WP7ServiceFramework.DataTypes;
using Microsoft.Xna.Framework.GamerServices;

namespace Chicken.Score.Helpers
{
    class CotwScoreSubmitterHelper
    {
        #region LIBRARY
        public void SubmitCotWScore(int challengeId, long score, int checkpoints, int completionTime)
        {
            if (_components.IsTrial)
            {
                return;
            }

            if (GuidRetrievalStatus.Status == GuidStatus.GuidRetrieved)
            {
                SubmitCotWScore(_components.UserTemplate.UserId, challengeId, score, checkpoints, completionTime);
                return;
            }

            // Only one pending score is held; a second call before the guid arrives overwrites the
            // first.
            GuidRetrievalStatus.GetGuidCompleted += GuidRetrievalStatus_GetGuidCompleted;
            lock (_scoreLocker)
            {
                _cotwScore = new CotWScore()
                {
                    ChallengeId = challengeId,
                    Score = score,
                    Checkpoints = checkpoints,
                    Time = completionTime
                };
            }

            if (GuidRetrievalStatus.Status != GuidStatus.RetrievingGuid)
            {
                GuidRetrievalStatus.GetGuid();
            }
        } 
        #endregion

        #region METHODS
        /// <summary>
        /// Unsubscribes on every completion. If retrieval did not succeed, the stored score is
        /// dropped without being submitted.
        /// </summary>
        void GuidRetrievalStatus_GetGuidCompleted(object sender, EventArgs e)
        {
            GuidRetrievalStatus.GetGuidCompleted -= GuidRetrievalStatus_GetGuidCompleted;
            if (GuidRetrievalStatus.Status == GuidStatus.GuidRetrieved)
            {
                lock (_scoreLocker)
                {
                    ChickenGuid userId = _components.UserTemplate.UserId;
                    int challengeId = _cotwScore.ChallengeId;
                    long score = _cotwScore.Score;
                    int checkpoints = _cotwScore.Checkpoints;
                    int time = _cotwScore.Time;
                    SubmitCotWScore(userId, challengeId, score, checkpoints, time);
                }
            }
        }

        void SubmitCotWScore(ChickenGuid userId, int challengeId, long score, int checkpoints, int time)
        {
            GlobalScoreSubmitter scoreSubmitter = new GlobalScoreSubmitter(TitleSpecificSettingsReader.GlobalScoresServiceURI, userId);

            byte[] blob;
            try
            {
                // Writes checkpoints then time as two little-endian Int32 values, the layout
                // GlobalSurvivalScoreAdapter reads back. If writing throws IOException, the score
                // is sent with a null blob.
                blob = new byte[2 * sizeof(Int32)];

                using (System.IO.MemoryStream ms = new System.IO.MemoryStream(blob, /*writeable*/true))
                {
                    using (System.IO.BinaryWriter bw = new System.IO.BinaryWriter(ms))
                    {
                        bw.Write(checkpoints);
                        bw.Write(time);
                    }
                }
            }
            catch (System.IO.IOException)
            {
                blob = null;
            }

            // SynchronizationComplete is static on GlobalScoreSubmitter, so the handler removes
            // itself on its first call.
            GlobalScoreSubmitter.SynchronizationComplete += GlobalScoreSubmitter_SynchronizationComplete;
            // The cached CotW values are cleared before submitting; PopulateScorePositions fetches
            // them again after synchronization.
            _components.ScoresSnapshotRetriever.CotWScoresValues = null;
            scoreSubmitter.SubmitCotWScoreAsync(challengeId, score, blob);
        }

        void GlobalScoreSubmitter_SynchronizationComplete(object sender, EventArgs e)
        {
            GlobalScoreSubmitter.SynchronizationComplete -= GlobalScoreSubmitter_SynchronizationComplete;
            PopulateScorePositions();
        }

        /// <summary>
        /// Skips the refresh when the snapshot retriever is already fetching CotW scores.
        /// </summary>
        private void PopulateScorePositions()
        {
            ScoresSnapshotRetriever scoreRetriever = _components.ScoresSnapshotRetriever;
            if (!scoreRetriever.IsBusyWithCotW)
            {
                scoreRetriever.GetCotWScoresSnapshot();
            }
        } 
        #endregion

        #region INNER TYPES
        struct CotWScore
        {
            public int ChallengeId;
            public long Score;
            public int Checkpoints;
            public int Time;
        } 
        #endregion 

        #region DATA
        private GameComponents _components = GameComponents.Instance;
        private CotWScore _cotwScore;

        private Object _scoreLocker = new Object();
        #endregion
    }
}
