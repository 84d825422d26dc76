/*
 * Runs two startup steps in order, fetching the user id and then synchronizing global scores, and
 * raises AllDataSynchronized when both are done. The step counter _i drives NextOperation. When
 * the network is down, a step calls NextOperation straight away. Otherwise it subscribes to a
 * completion event, and that handler unsubscribes and calls NextOperation. If the id step runs
 * offline, a NetworkChecker listener stays attached so the id can be fetched once the network
 * returns.
 */
using System;
using System.Linq;
using System.Net.NetworkInformation;

namespace Chicken.Utils
{
    /// <summary>
    /// Downloads and synchonizes data from the Jalnonor servers.
    /// </summary>
    internal sealed class DataSynchronizer
    {
        /// <summary>
        /// Event Raised when the whole synchronization process has finished.
        /// </summary>
        public event EventHandler AllDataSynchronized;

        private GameComponents _gameComponents;

        /// <summary>
        /// Initializes a new instance of DataSynchronizer class.
        /// </summary>
        /// <param name="gameComponents">Game components.</param>
        public DataSynchronizer(GameComponents gameComponents)
        {
            _gameComponents = gameComponents;
        }

        /// <summary>
        /// Start the synchronization process.
        /// </summary>
        public void StartDataSynchronizations()
        {
            NextOperation();
        }

        /// <summary>
        /// Move on to the next operation.
        /// </summary>
        private void NextOperation()
        {
            // Pre-increment maps the counter to the next step: from 0 the first call runs step 1
            // (user id), the next runs 2 (scores), and the third reaches 3 and finishes.
            switch (++_i)
            {
                case 1:
                    GetUserId();
                    break;
                case 2:
                    SynchronizeGlobalScores();
                    break;
                case 3:
                    // Resetting before raising the event means a handler that starts
                    // synchronization again begins at step 1.
                    _i = 0;
                    if (AllDataSynchronized != null)
                    {
                        AllDataSynchronized(this, null);
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Gets the user id either from network or from file.
        /// </summary>
        private void GetUserId()
        {
            if (_gameComponents.NetworkChecker.CheckNetworkConnection())
            {
                // Subscribing before GetGuid ensures the completion is caught even if it is raised
                // during the call.
                GuidRetrievalStatus.GetGuidCompleted += GuidRetrievalStatus_GetGuidCompleted;
                GuidRetrievalStatus.GetGuid();
            }
            else
            {
                // The id step is skipped for now; this listener retries the id fetch on its own,
                // outside the step sequence.
                _gameComponents.NetworkChecker.NetworkAvailabilityChanged += NetworkChecker_NetworkAvailabilityChanged;
                NextOperation();
            }
        }

        /// <summary>
        /// Synchronizes the global scores.
        /// </summary>
        private void SynchronizeGlobalScores()
        {
            if (_gameComponents.NetworkChecker.CheckNetworkConnection())
            {
                GlobalScores.ScoreSubmission.GlobalScoreSubmitter.SynchronizationComplete += GlobalScoreSubmitter_SynchronizationComplete;
                GlobalScores.ScoreSubmission.GlobalScoreSubmitter.Synchronize();
            }
            else
            {
                NextOperation();
            }
        }

        private void GuidRetrievalStatus_GetGuidCompleted(object sender, EventArgs e)
        {
            // Unsubscribing keeps a later GetGuidCompleted, such as one from the retry in the
            // availability handler, from advancing the step counter again.
            GuidRetrievalStatus.GetGuidCompleted -= GuidRetrievalStatus_GetGuidCompleted;

            NextOperation();
        }

        private void GlobalScoreSubmitter_SynchronizationComplete(object sender, EventArgs e)
        {
            GlobalScores.ScoreSubmission.GlobalScoreSubmitter.SynchronizationComplete -= GlobalScoreSubmitter_SynchronizationComplete;

            NextOperation();
        }

        private void NetworkChecker_NetworkAvailabilityChanged(object sender, NetworkAvailabilityChangedEventArgs e)
        {
            // An id is already present, so the listener is removed without fetching.
            if (_gameComponents.UserTemplate.UserId != null)
            {
                _gameComponents.NetworkChecker.NetworkAvailabilityChanged -= NetworkChecker_NetworkAvailabilityChanged;
                return;
            }

            // Notifications reporting no network leave the listener attached for the next change.
            if (e.IsNetworkAvailable)
            {
                _gameComponents.NetworkChecker.NetworkAvailabilityChanged -= NetworkChecker_NetworkAvailabilityChanged;
                GuidRetrievalStatus.GetGuid();
            }
        }

        /// <summary>
        /// 0 means idle, 1 is the user id step, 2 is the score step, and 3 finishes and resets to
        /// 0.
        /// </summary>
        private int _i;
    }

}
