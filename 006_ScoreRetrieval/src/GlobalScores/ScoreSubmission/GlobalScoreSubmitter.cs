using System;
using System.Net.NetworkInformation;

using AsyncTasks;
using WP7ServiceFramework.DataTypes;
using GlobalScoresServiceClient.ServiceClient;

namespace GlobalScores.ScoreSubmission
{
    /// <summary>
    /// Allows the submitting of scores to the global scores service.
    /// </summary>
	public class GlobalScoreSubmitter : ICancelable
    {
        /// <summary>
        /// Occurs when the scores submissions have been synchronized.
        /// Uses the Global Score Submission queue.
        /// </summary>
        /// <remarks>
        /// C#'s event accessors use Interlocked.CompareExchange => thread-safety is already in place.
        /// </remarks>
        public static event EventHandler SynchronizationComplete;

        /// <summary>
        /// Occurs when the global scores submissions have been synchronized.
        /// Uses the Global Score Submission queue.
        /// </summary>
        /// <remarks>
        /// C#'s event accessors use Interlocked.CompareExchange => thread-safety is already in place.
        /// </remarks>
        public static event EventHandler GlobalScoresSynchronizationComplete;

        /// <summary>
        /// Used only for CancelAsync and IsBusy; queued tasks create their own clients.
        /// </summary>
        private GlobalScoresClient _scoresClient;
        private Uri _baseUri;
        private IPendingAsyncTasks<SubmitGlobalScoreTask> _pendingGlobalScoresSubmissions;
        private IPendingAsyncTasks<SubmitCotWScoreTask> _pendingCotWScoresSubmissions;
        /// <summary>
        /// Static because the queues are process-wide singletons touched by both instance methods
        /// and the static Synchronize and PersistScores.
        /// </summary>
        private static object _locker = new object();
        private ChickenGuid _userId;

        /// <summary>
        /// Constructs the global score submitter.
        /// </summary>
        /// <param name="baseUri">The base address of the global scores service.</param>
        public GlobalScoreSubmitter(Uri baseUri, ChickenGuid userId)
        {
            _baseUri = baseUri;
            _userId = userId;

            // Instance is shared, so every submitter sees the same queue, and each constructor
            // sets its cap to 10 again.
            _pendingGlobalScoresSubmissions = SerialPendingAsyncTasks<SubmitGlobalScoreTask>.Instance;
            _pendingGlobalScoresSubmissions.MaxPendingTasksCount = 10;

            _pendingCotWScoresSubmissions = SerialPendingAsyncTasks<SubmitCotWScoreTask>.Instance;
            _pendingCotWScoresSubmissions.MaxPendingTasksCount = 10;

            _scoresClient = new GlobalScoresClient(baseUri);
        }

        /// <summary>
        /// Constructs the global score submitter.
        /// Uses the default config file setting for URL.
        /// </summary>
        public GlobalScoreSubmitter(ChickenGuid userId) : this(Config.GlobalScoresServiceBaseUri, userId)
        {
        }

        /// <summary>
        /// Submits the score asynchronously.
        /// The score is batched in a queue and will be submitted periodically to the server i.e. 10 submissions at a time.
        /// </summary>
        /// <param name="score">The score.</param>
        public void SubmitGlobalScoreAsync(int leaderboardId, long score, byte[] blob)
        {
            GlobalScoreSubmissionData data = new GlobalScoreSubmissionData()
            {
                Uri = _baseUri,
                UserId = _userId,
                LeaderboardId = leaderboardId,
                Score = score,
                Blob = blob
            };

            // Set only when processing starts. Otherwise the completion event is raised directly
            // below, so callers still get one notification.
            bool submitTasks = false;
		
            //  The submission and starting of the tasks need to be atomic, so we need to lock
            lock (_locker)
            {                
                // Keeps at most one queued task per leaderboard. For example, with 500 queued,
                // submitting 700 replaces it, while submitting 300 or 500 is dropped.
                bool beingProcessed = false;
                foreach (SubmitGlobalScoreTask scoreSubmitTask in _pendingGlobalScoresSubmissions)
                {
                    GlobalScoreSubmissionData curData = (GlobalScoreSubmissionData)scoreSubmitTask.State;
                    if (leaderboardId == curData.LeaderboardId)
                    {
                        if (score > curData.Score)
                        {
                            // Replaces the whole struct, including Blob, not just the score.
                            scoreSubmitTask.State = data;
                        }
                        beingProcessed = true;
                        break;
                    }
                }

                if (!beingProcessed)
                {
                    SubmitGlobalScoreTask scoreSubmitTask = new SubmitGlobalScoreTask() { State = data };
                    _pendingGlobalScoresSubmissions.AddPendingAsyncTask(scoreSubmitTask);
                }

                // When offline, the task stays queued until Synchronize or a later submission
                // finds a network.
                if (NetworkInterface.GetIsNetworkAvailable())
                {
                    submitTasks = true;
                    // The static handler detaches itself on completion and then starts the CotW
                    // queue.
                    this._pendingGlobalScoresSubmissions.PendingAsyncTasksExecutionCompleted += new EventHandler<PendingAsyncTasksExecutionCompletedEventArgs>(tasks_PendingGlobalScoresCompleted);
                    this._pendingGlobalScoresSubmissions.ProcessPendingAsyncTasks();
                }
            }
			
            // Raised after the lock is released, so a subscriber does not run while holding it.
            if (!submitTasks)
            {
                EventHandler handler = GlobalScoresSynchronizationComplete;
                if (handler != null)
                {
                    // Sender and args are both null here and in the static handlers; subscribers
                    // must not rely on them.
                    handler(null, null);
                }
            }
        }

        /// <summary>
        /// Submits the CotW score asynchronously.
        /// The score is batched in a queue and will be submitted periodically to the server i.e. 10 submissions at a time.
        /// </summary>
        /// <param name="score">The score.</param>
        public void SubmitCotWScoreAsync(int cotWId, long score, byte[] blob)
        {
            GlobalScoreSubmissionData data = new GlobalScoreSubmissionData()
            {
                Uri = _baseUri,
                UserId = _userId,
                LeaderboardId = cotWId,
                Score = score,
                Blob = blob
            };

            bool submitTasks = false;

            //  The submission and starting of the tasks need to be atomic, so we need to lock
            lock (_locker)
            {               
                // CotW submissions are not merged; each call appends a new task.
                SubmitCotWScoreTask scoreSubmitTask = new SubmitCotWScoreTask() { State = data };
                _pendingCotWScoresSubmissions.AddPendingAsyncTask(scoreSubmitTask);

                if (NetworkInterface.GetIsNetworkAvailable())
                {
                    submitTasks = true;
                    this._pendingCotWScoresSubmissions.PendingAsyncTasksExecutionCompleted += new EventHandler<PendingAsyncTasksExecutionCompletedEventArgs>(tasks_PendingCotWScoresCompleted);
                    this._pendingCotWScoresSubmissions.ProcessPendingAsyncTasks();
                }
            }

            if (!submitTasks)
            {
                // The offline CotW path raises SynchronizationComplete, the same event that ends
                // the chained global-then-CotW run.
                EventHandler handler = SynchronizationComplete;
                if (handler != null)
                {
                    handler(null, null);
                }
            }
        }

        /// <summary>
        /// Queries cached scores and attempts to submit them to the global scores service.
        /// Invokes the SynchronizationComplete event on completion.
        /// </summary>
        public static void Synchronize()
        {
            // Starts only the global queue. The CotW queue is started from
            // tasks_PendingGlobalScoresCompleted, so the global queue always runs first.
            lock (_locker)
            {
                SerialPendingAsyncTasks<SubmitGlobalScoreTask> globalScoresTasks = SerialPendingAsyncTasks<SubmitGlobalScoreTask>.Instance;
                globalScoresTasks.PendingAsyncTasksExecutionCompleted += new EventHandler<PendingAsyncTasksExecutionCompletedEventArgs>(tasks_PendingGlobalScoresCompleted);
                globalScoresTasks.ProcessPendingAsyncTasks();
            }
        }

        /// <summary>
        /// Persists the submitted scores to the current phone's storage.
        /// </summary>
        public static void PersistScores()
        {
            lock (_locker)
            {
                // Both queues are written under one lock, so no submission can slip in between the
                // two writes.
                SerialPendingAsyncTasks<SubmitGlobalScoreTask>.Instance.PersistPendingTasksToStorage();
                SerialPendingAsyncTasks<SubmitCotWScoreTask>.Instance.PersistPendingTasksToStorage();
            }
        }

        /// <summary>
        /// Called when the score submissions have been synchronized.
        /// Submits the CotW scores to the global scores service.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The event args.</param>
        private static void tasks_PendingGlobalScoresCompleted(object sender, PendingAsyncTasksExecutionCompletedEventArgs e)
        {
            // Detaches before doing anything else. Removal works with a new delegate because
            // delegates to the same static method compare equal.
            SerialPendingAsyncTasks<SubmitGlobalScoreTask>.Instance.PendingAsyncTasksExecutionCompleted -= new EventHandler<PendingAsyncTasksExecutionCompletedEventArgs>(tasks_PendingGlobalScoresCompleted);
            EventHandler handler = GlobalScoresSynchronizationComplete;
            if (handler != null)
            {
                handler(null, null);
            }

            // Chains the CotW queue after the global one, so SynchronizationComplete marks the end
            // of both.
            SerialPendingAsyncTasks<SubmitCotWScoreTask> submitCotWScoresTasks = SerialPendingAsyncTasks<SubmitCotWScoreTask>.Instance;
            submitCotWScoresTasks.PendingAsyncTasksExecutionCompleted += new EventHandler<PendingAsyncTasksExecutionCompletedEventArgs>(tasks_PendingCotWScoresCompleted);
            submitCotWScoresTasks.ProcessPendingAsyncTasks();
        }

        /// <summary>
        /// Called when the CotW score submissions have been synchronized.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The event args.</param>
        private static void tasks_PendingCotWScoresCompleted(object sender, PendingAsyncTasksExecutionCompletedEventArgs e)
        {
            // Detaches so a later run needs a fresh subscription and this event is not raised
            // again for it.
            SerialPendingAsyncTasks<SubmitCotWScoreTask>.Instance.PendingAsyncTasksExecutionCompleted -= new EventHandler<PendingAsyncTasksExecutionCompletedEventArgs>(tasks_PendingCotWScoresCompleted);
            EventHandler handler = SynchronizationComplete;
            if (handler != null)
            {
                handler(null, null);
            }
        }

        #region ICancelable Members

        /// <summary>
        /// Cancels _scoresClient only; queued submission tasks are not affected.
        /// </summary>
        public void CancelAsync()
        {
            _scoresClient.CancelAsync();
        }

        public bool IsBusy
        {
            get
            {
                return _scoresClient.IsBusy;
            }
        }
        #endregion     
    }
}
