using System;
using System.Xml;
using System.Runtime.Serialization;
using WP7ServiceFramework.ClientBase.ServiceClient;
using GlobalScoresServiceClient.ServiceClient;
using GlobalScoresServiceClient.Hashing;
using WP7ServiceFramework.DataTypes;
using GlobalScores.Exceptions;

namespace GlobalScores.ScoreRetrieval
{
    /// <summary>
    /// Retrieves global scores asynchronously from the specified global scores service.
    /// </summary>
    public class GlobalScoresRetriever : AsyncTasks.ICancelable
    {
        /// <summary>
        /// Occurs when all the global scores were retrieved.
        /// </summary>
        public event EventHandler<GlobalScoresRetrievedEventArgs> GlobalScoresRetrieved;

        /// <summary>
        /// Occurs when all the "Challenge of the Week" scores were retrieved.
        /// </summary>
        public event EventHandler<CotWScoresRetrievedEventArgs> CotWScoresRetrieved;

        /// <summary>
        /// One client serves all four Get calls, and its two completion events are wired once in
        /// the constructor.
        /// </summary>
        private GlobalScoresClient _scoresClient;
        /// <summary>
        /// Read each time a request is built, so UserId must be set before any Get method is
        /// called.
        /// </summary>
        private ChickenGuid _userId;

        /// <summary>
        /// Retrieves/Sets the UserId.
        /// </summary>
        public ChickenGuid UserId
        {
            get
            {
                return _userId;
            }
            set
            {
                _userId = value;
            }
        }

        /// <summary>
        /// Constructs the global score retriever.
        /// </summary>
        /// <param name="baseUri">The base address of the global scores service.</param>
        public GlobalScoresRetriever(Uri baseUri)
        {
            _scoresClient = new GlobalScoresClient(baseUri);
            // Subscribed once for the lifetime of the retriever; every completion, including
            // cancel and failure, is forwarded as GlobalScoresRetrieved.
            _scoresClient.GlobalScoresRetrieved += new EventHandler<ServiceClientOperationEventArgs>(scoresClient_GlobalScoresRetrieved);
            _scoresClient.CotWScoresRetrieved += new EventHandler<ServiceClientOperationEventArgs>(_scoresClient_CotWScoresRetrieved);
        }

        /// <summary>
        /// Constructs the global score retriever.
        /// Uses the base address from the Config file.
        /// </summary>
        public GlobalScoresRetriever()
            : this(Config.GlobalScoresServiceBaseUri)
        {
        }

        #region Global Score Retrieval
        /// <summary>
        /// Gets the global scores asynchronously.
        /// </summary>
        /// <param name="pageSize">The number of records per page.</param>
        /// <param name="pageNo">The page count - this starts from 1.</param>
        /// <exception cref="System.ArgumentOutOfRangeException">Thrown when the pageSize is less than or equal to 0 or when pageNo is less than 1.</exception>
        public void GetGlobalScoresAsync(int leaderboardId, int pageSize, int pageNo)
        {
            // Validation runs before hashing so bad values never reach the service. For example,
            // pageSize 0 throws here and pageNo 1 asks for the first page.
            if (pageSize <= 0)
            {
                throw new ArgumentOutOfRangeException("pageSize", "The number of records per page must be positive.");
            }

            if (pageNo < 1)
            {
                throw new ArgumentOutOfRangeException("pageNo", "The page count starts from 1.");
            }

            // The hash covers exactly the values sent on the next line; changing one argument
            // without the other makes them disagree.
            string hash = GlobalScoresMessageHasher.ComputeHashGetGlobalScores(_userId.Guid, leaderboardId, pageSize, pageNo);
            _scoresClient.GetGlobalScoresAsync(_userId.Guid, leaderboardId, pageSize, pageNo, hash);
        }

        /// <summary>
        /// Gets the global scores asynchronously with pivot user.
        /// </summary>
        /// <param name="pageSize">The width of the view - from where score ranks + 1 / - 1. This value must be an odd number.</param>
        /// <exception cref="System.ArgumentOutOfRangeException">Thrown when the pageSize is less than or equal to 0.</exception>
        public void GetGlobalScoresWithPivotUserAsync(ChickenGuid pivotUserId, int leaderboardId, int pageSize)
        {
            // Only positivity is checked here. There is no page number because the view is
            // positioned around pivotUserId.
            if (pageSize <= 0)
            {
                throw new ArgumentOutOfRangeException("pageSize", "The number of records per page must be positive.");
            }

            // The hasher takes pivot before leaderboard, while the client call takes leaderboard
            // before pivot, so keep each call's own order.
            string hash = GlobalScoresMessageHasher.ComputeHashGetGlobalScoresWithPivotUser(_userId.Guid, pivotUserId.Guid, leaderboardId, pageSize);
            _scoresClient.GetGlobalScoresWithPivotUserAsync(_userId.Guid, leaderboardId, pivotUserId.Guid, pageSize, hash);
        }

        /// <summary>
        /// Called when the global scores have been retrieved.
        /// </summary>
        private void scoresClient_GlobalScoresRetrieved(object sender, ServiceClientOperationEventArgs e)
        {
            GlobalScoresRetrievedEventArgs ea = new GlobalScoresRetrievedEventArgs();

            // Cancellation wins over an error: a canceled call reports Canceled with no Error and
            // no response.
            if (e.Canceled == true)
            {
                ea.Canceled = true;
            }
            else if (e.Error != null)
            {
                HandleGlobalScoresRetrievalException(ea, e.Error);
            }
            else
            {
                try
                {
                    GlobalScoresResponse response = GlobalScoresFactory.CreateGlobalScores(e.Response);
                    if (response == null)
                    {
                        // The payload parsed but was not the expected type, so there is no inner
                        // exception to wrap and null is passed.
                        HandleGlobalScoresDeserializationException(ea, null);
                    }
                    else
                    {
                        ea.GlobalScoresResponse = response;
                    }
                }
                catch (SerializationException exception)
                {
                    HandleGlobalScoresDeserializationException(ea, exception);
                }
                catch (XmlException exception)
                {
                    HandleGlobalScoresDeserializationException(ea, exception);
                }
            }

            // Copied to a local so an unsubscribe between the null check and the call cannot leave
            // a null delegate.
            EventHandler<GlobalScoresRetrievedEventArgs> handler = GlobalScoresRetrieved;
            if (handler != null)
            {
                // Raised for every outcome; subscribers should check Canceled, then Error, before
                // reading GlobalScoresResponse.
                handler(this, ea);
            }
        }
        #endregion Global Score Retrieval

        #region CotW Score Retrieval
        /// <summary>
        /// Gets the "Challenge of the Week" scores asynchronously.
        /// </summary>
        /// <param name="pageSize">The number of records per page.</param>
        /// <param name="pageNo">The page count - this starts from 1.</param>
        /// <exception cref="System.ArgumentOutOfRangeException">Thrown when the pageSize is less than or equal to 0 or when pageNo is less than 1.</exception>
        public void GetCotWScoresAsync(int pageSize, int pageNo)
        {
            if (pageSize <= 0)
            {
                throw new ArgumentOutOfRangeException("pageSize", "The number of records per page must be positive.");
            }

            if (pageNo < 1)
            {
                throw new ArgumentOutOfRangeException("pageNo", "The page count starts from 1.");
            }

            // The CotW hash has no leaderboard id; it covers only user, page size and page number.
            string hash = GlobalScoresMessageHasher.ComputeHashGetCotWScores(_userId.Guid, pageSize, pageNo);
            _scoresClient.GetCotWScoresAsync(_userId.Guid, pageSize, pageNo, hash);
        }

        /// <summary>
        /// Gets the "Challenge of the Week" scores with pivot user asynchronously.
        /// </summary>
        /// <param name="pageSize">The width of the view - from where score ranks + 1 / - 1.</param>
        /// <exception cref="System.ArgumentOutOfRangeException">Thrown when the pageSize is less than or equal to 0.</exception>
        public void GetCotWScoresWithPivotUserAsync(ChickenGuid pivotUserId, int pageSize)
        {
            if (pageSize <= 0)
            {
                throw new ArgumentOutOfRangeException("pageSize", "The number of records per page must be positive.");
            }

            // Unlike the global pivot call, the hasher and the client here take user, pivot and
            // pageSize in the same order.
            string hash = GlobalScoresMessageHasher.ComputeHashGetCotWScoresWithPivotUser(_userId.Guid, pivotUserId.Guid, pageSize);
            _scoresClient.GetCotWScoresWithPivotUserAsync(_userId.Guid, pivotUserId.Guid, pageSize, hash);
        }

        /// <summary>
        /// Called when the CotW scores have been retrieved.
        /// </summary>
        private void _scoresClient_CotWScoresRetrieved(object sender, ServiceClientOperationEventArgs e)
        {
            CotWScoresRetrievedEventArgs ea = new CotWScoresRetrievedEventArgs();

            // Same precedence as the global handler: cancel first, then transport error, then
            // parse.
            if (e.Canceled == true)
            {
                ea.Canceled = true;
            }
            else if (e.Error != null)
            {
                HandleCotWScoresRetrievalException(ea, e.Error);
            }
            else
            {
                try
                {
                    CotWScoresResponse response = GlobalScoresFactory.CreateCotWScores(e.Response);
                    if (response == null)
                    {
                        HandleCotWScoresDeserializationException(ea, null);
                    }
                    else
                    {
                        ea.CotWScoresReponse = response;
                    }
                }
                catch (SerializationException exception)
                {
                    HandleCotWScoresDeserializationException(ea, exception);
                }
                catch (XmlException exception)
                {
                    HandleCotWScoresDeserializationException(ea, exception);
                }
            }

            EventHandler<CotWScoresRetrievedEventArgs> handler = CotWScoresRetrieved;
            if (handler != null)
            {
                handler(this, ea);
            }
        }
        #endregion CotW Score Retrieval

        #region ICancelable Members

        /// <summary>
        /// Cancels the retrieval asynchronously.
        /// </summary>
        public void CancelAsync()
        {
            // Cancels the shared client, so it affects whichever Get call is in flight.
            _scoresClient.CancelAsync();
        }

        /// <summary>
        /// Is the client busy?
        /// </summary>
        public bool IsBusy
        {
            get
            {
                return _scoresClient.IsBusy;
            }
        }
        #endregion ICancelable Members

        #region Score Resolution
        /// <summary>
        /// Handles the exceptions that occured while retrieving so that
        /// only a high-level message is exposed.
        /// </summary>
        /// <param name="ea">The event args.</param>
        /// <param name="ex">The exception.</param>
        private void HandleGlobalScoresRetrievalException(GlobalScoresRetrievedEventArgs ea, Exception ex)
        {
            // The original exception is kept only as InnerException; the message carries no
            // service detail.
            ea.Error = new GlobalScoresRetrievalException("An error has occured while retrieving the global scores.", ex);
        }

        /// <summary>
        /// Handlees the exceptions that occured while deserializing the score response so that
        /// only a high-level message is exposed.
        /// </summary>
        /// <param name="ea">The event args.</param>
        /// <param name="ex">The exception.</param>
        private void HandleGlobalScoresDeserializationException(GlobalScoresRetrievedEventArgs ea, Exception ex)
        {
            // ex is null when the response parsed to the wrong type rather than throwing.
            ea.Error = new GlobalScoresRetrievalException("An error has occured while retrieving the global scores.", ex);
        }

        /// <summary>
        /// Handles the exceptions that occured while retrieving so that
        /// only a high-level message is exposed.
        /// </summary>
        /// <param name="ea">The event args.</param>
        /// <param name="ex">The exception.</param>
        private void HandleCotWScoresRetrievalException(CotWScoresRetrievedEventArgs ea, Exception ex)
        {
            ea.Error = new GlobalScoresRetrievalException("An error has occured while retrieving the \"Challenge of the Week\" scores.", ex);
        }

        /// <summary>
        /// Handlees the exceptions that occured while deserializing the score response so that
        /// only a high-level message is exposed.
        /// </summary>
        /// <param name="ea">The event args.</param>
        /// <param name="ex">The exception.</param>
        private void HandleCotWScoresDeserializationException(CotWScoresRetrievedEventArgs ea, Exception ex)
        {
            // ex is null when the response parsed to the wrong type rather than throwing.
            ea.Error = new GlobalScoresRetrievalException("An error has occured while retrieving the \"Challenge of the Week\" scores.", ex);
        }
        #endregion Score Resolution
    }
}
