
/*
 * Wraps GUID retrieval as an initializer. It subscribes to the completion event once, at
 * construction, and each Init clears the last error and starts a new retrieval. On completion, a
 * network or parse error is recorded, and InitDone fires whatever the outcome.
 */
namespace Chicken.Score.Initializers
{
    /// <summary>
    /// The initializer for the Guid used globally for global leaderboards
    /// </summary>
    class GuidInitializer : IInitializer
    {
        public GuidInitializer()
        {
            // The subscription lasts for the object's lifetime, so every completed retrieval
            // reaches this handler, including ones started elsewhere.
            GuidRetrievalStatus.GetGuidCompleted += GuidRetrievalStatus_GetGuidCompleted;
        }

        void GuidRetrievalStatus_GetGuidCompleted(object sender, System.EventArgs e)
        {
            // Only these two statuses set an error. Any other status leaves it null, and
            // IsInitialized then depends on the status being GuidRetrieved.
            switch (GuidRetrievalStatus.Status)
            {
                case GuidStatus.NetworkError:
                case GuidStatus.GuidParseError:
                    InitializationError = new GuidInitializationException();
                    break;
            }

            if (InitDone != null)
                InitDone(this);
        }

        #region IInitializer Members

        public void Init()
        {
            // The error is cleared first, so a retry is judged only on its own outcome.
            InitializationError = null;
            GuidRetrievalStatus.GetGuid();
        }

        public bool IsInitialized
        {
            get { return InitializationError == null && GuidRetrievalStatus.Status == GuidStatus.GuidRetrieved; }
        }

        public event InitDoneHandler InitDone;
        public InitializationException InitializationError { get; private set; }

        #endregion
    }
}
