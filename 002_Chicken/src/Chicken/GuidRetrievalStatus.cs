using System;
using Chicken.Utils;
using GuidRetriever;
using Microsoft.Xna.Framework;
using Jalnonor.Games.Common.Rendering;

namespace Chicken
{
    /// <summary>
    /// All members are static, so there is one retrieval per process. The static constructor reads
    /// GuidServiceURI, so the settings must be read before this class is first touched, as
    /// LoadContent does.
    /// </summary>
    internal static class GuidRetrievalStatus
    {
        /// <summary>
        /// GetGuidCompleted is an event that will be fired when the guid
        /// retrieving process has been completed, either because an error
        /// occured or because a guid was successfully retrieved.
        /// </summary>
        public static event EventHandler GetGuidCompleted;
        private static GuidStatus _status;
        private static object _statusLock;
        private static GameComponents _components;
        private static GuidRetriever.GuidRetriever _guidRetriever;

        static GuidRetrievalStatus()
        {
            _components = GameComponents.Instance;

            _statusLock = new object();
            Status = GuidStatus.Idle;

            _guidRetriever = new GuidRetriever.GuidRetriever(TitleSpecificSettingsReader.GuidServiceURI);
            _guidRetriever.GuidRetrieved += _guidRetriever_GuidRetrieved;
        }

        static public GuidStatus Status
        {
            get
            {
                // Every read and write of the status goes through the lock. The retriever's
                // completion handler sets it too, on whatever thread that runs.
                lock (_statusLock)
                {
                    return _status;
                }
            }

            private set
            {
                lock (_statusLock)
                {
                    _status = value;
                }
            }
        }

        /// <summary>
        /// Retrieves an unique Guid, if this device doesn't have one already
        /// GetGuid raises the GetGuidCompleted event, if an error occures a call to GetGuid will not block
        /// but the GetGuidCompleted event will be fired to indicate the error
        /// </summary>
        static public void GetGuid()
        {
            // With a stored id, the call completes at once without going to the network.
            if (_components.UserTemplate.UserId != null)
            {
                Status = GuidStatus.GuidRetrieved;
                if (null != GetGuidCompleted)
                    GetGuidCompleted(null, null);
                return;
            }

            switch (Status)
            {
                case GuidStatus.GuidRetrieved: // This is the case for when the game is tombstoned.
                case GuidStatus.RetrievingGuid:
                    break;
                default:
                    // Idle and the two error statuses reach this branch, so a later GetGuid
                    // retries after a failure or a cancel.
                    Status = GuidStatus.RetrievingGuid;
                    _guidRetriever.GetGuidAsync();
                    break;
            }
        }

        static private void _guidRetriever_GuidRetrieved(object sender, GuidRetrievedEventArgs e)
        {
            // Check if it was successfull, and if not something exceptionally wrong has happened, so we:
            // - Indicate that something went wrong, by raising the GetGuidCompleted event.
            // - Return.

            if (e.Canceled)
            {
                // A cancel goes back to Idle, so the next GetGuid starts a new request.
                Status = GuidStatus.Idle;
                if (null != GetGuidCompleted)
                    GetGuidCompleted(null, null);
                return;
            }

            if (null != e.Error)
            {
                try
                {
                    // The error is rethrown only so the catch clauses can sort it by type.
                    throw e.Error;
                }
                catch (GuidRetrievalException)
                {
                    Status = GuidStatus.NetworkError;
                    if (null != GetGuidCompleted)
                        GetGuidCompleted(null, null);
                    return;
                }
                catch (GuidDeserializationException)
                {
                    Status = GuidStatus.GuidParseError;
                    if (null != GetGuidCompleted)
                        GetGuidCompleted(null, null);
                    return;
                }
                catch (Exception)
                {
                    // All other exceptions are viewed the same as GuidRetrievalException exceptions.
                    Status = GuidStatus.NetworkError;
                    if (null != GetGuidCompleted)
                        GetGuidCompleted(null, null);
                    return;
                }
            }

            // Check if it was successfull (we've got a Guid), and if not request a new Guid and return.

            if (e.ChickenGuid.Guid.Equals(Guid.Empty))
            {
                (sender as GuidRetriever.GuidRetriever).GetGuidAsync();
                return;
            }

            // Unsubscribed after success. Later calls return early on the stored UserId.
            _guidRetriever.GuidRetrieved -= _guidRetriever_GuidRetrieved;

            // Success!! We've retrieved a valid guid which we store and indicate the success by raising
            // the GetGuidCompleted event.

            _components.UserTemplate.UserId = e.ChickenGuid;
            Status = GuidStatus.GuidRetrieved;
            if (null != GetGuidCompleted)
                GetGuidCompleted(null, null);
        }
    }
}
