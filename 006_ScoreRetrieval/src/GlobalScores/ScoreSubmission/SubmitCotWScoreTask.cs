using System;
using System.Runtime.Serialization;

using AsyncTasks;
using WP7ServiceFramework.DataTypes;
using GlobalScoresServiceClient.ServiceClient;
using GlobalScoresServiceClient.Hashing;

namespace GlobalScores.ScoreSubmission
{
    /// <summary>
    /// Implements a CotW score submission task.
    /// This task will be serialized to the phone storage if the application is closed.
    /// </summary>
    [DataContract, KnownType(typeof(GlobalScoreSubmissionData))]
    public class SubmitCotWScoreTask : IAsyncTask, ICancelable
    {
        /// <summary>
        /// A struct, so an unset task holds default values rather than null.
        /// </summary>
        private GlobalScoreSubmissionData _state;
        private GlobalScoresClient _client;

        [DataMember]
        public object State
        {
            get
            {
                return (object)_state;
            }
            set
            {
                // Unboxing null throws NullReferenceException, and any other type throws
                // InvalidCastException.
                _state = (GlobalScoreSubmissionData)value;
            }
        }

        /// <summary>
        /// Starts submitting the Challenge of the Week score.
        /// </summary>
        public void StartAsyncExecution(object param)
        {
            // Bad input still raises AsyncExecutionCompleted once, with neither Error nor Canceled
            // set.
            if ((param == null) || !(param is GlobalScoreSubmissionData))
            {
                EventHandler<AsyncExecutionCompletedEventArgs> handler = AsyncExecutionCompleted;
                if (handler != null)
                {
                    handler(this, new AsyncExecutionCompletedEventArgs());
                }
                return;
            }

            GlobalScoreSubmissionData data = (GlobalScoreSubmissionData)param;

            // A new client is created for every run, replacing any earlier one.
            _client = new GlobalScoresClient(data.Uri);
            _client.CotWScoreSubmitted += new EventHandler<WP7ServiceFramework.ClientBase.ServiceClient.ServiceClientOperationEventArgs>(_client_ScoreSubmitted);

            // The hash orders user before id, but the client call takes id before user.
            string hash = GlobalScoresMessageHasher.ComputeHashSubmitCotWScore(data.UserId.Guid, data.LeaderboardId, data.Score, data.Blob);
            _client.SubmitCotWScoreAsync(data.LeaderboardId, data.UserId.Guid, data.Score, data.Blob, hash);
        }

        /// <summary>
        /// Starts the serialization submit the Challenge of the Week score.
        /// (WCF STUPID "feature") - that's why we need 2 start functions.
        /// </summary>
        public void StartAsyncExecution()
        {
            // Uses the State kept on the task, which is the member that gets serialized.
            StartAsyncExecution((object)_state);
        }

        /// <summary>
        /// Called when the CotW score has been submitted.
        /// </summary>
        private void _client_ScoreSubmitted(object sender, WP7ServiceFramework.ClientBase.ServiceClient.ServiceClientOperationEventArgs e)
        {
            EventHandler<AsyncExecutionCompletedEventArgs> handler = AsyncExecutionCompleted;
            if (handler != null)
            {
                // Only Canceled and Error are passed on; the service response itself is not.
                handler(this, new AsyncExecutionCompletedEventArgs()
                {
                    Canceled = e.Canceled,
                    Error = e.Error
                });
            }
        }

        /// <summary>
        /// Called when a submit CotW score task has been completed.
        /// </summary>
        public event EventHandler<AsyncExecutionCompletedEventArgs> AsyncExecutionCompleted;

        /// <summary>
        /// Cancels the async operation.
        /// Should _not_ affect the WCF operations.
        /// </summary>
        public void CancelAsync()
        {
            if (_client != null)
            {
                _client.CancelAsync();
            }
        }

        /// <summary>
        /// IS the task busy?
        /// </summary>
        public bool IsBusy
        {
            get
            {
                // False before the first start and for input rejected before a client was created.
                bool isBusy = ((_client != null) && (_client.IsBusy));
                return isBusy;
            }
        }
    }
}
