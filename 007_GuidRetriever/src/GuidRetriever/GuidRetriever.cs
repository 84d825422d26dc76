/*
 * Wraps a GuidClient so callers can start a GUID request, cancel it, or check whether one is
 * running, and get the result as a typed event. When the client reports completion, the handler
 * here builds a GuidRetrievedEventArgs: a cancellation sets Canceled, while transport errors and
 * unreadable responses each become a wrapped Error. A successful response is parsed by
 * ChickenGuidFactory. Subscribe to GuidRetrieved before calling GetGuidAsync, because a result
 * raised with no subscriber is dropped.
 */
using System;

using AsyncTasks;

using WP7ServiceFramework.DataTypes;
using WP7ServiceFramework.ClientBase.ServiceClient;
using GuidServiceClient.ServiceClient;

namespace GuidRetriever
{
    public class GuidRetriever : ICancelable
    {
        #region Events

        public event EventHandler<GuidRetrievedEventArgs> GuidRetrieved;

        #endregion

        #region Constructors

        GuidClient _guidClient = null;

        public GuidRetriever(Uri baseUri)
        {
            _guidClient = new GuidClient(baseUri);
            // The handler is attached once per instance, so every request made through this client
            // reports back through it.
            _guidClient.GuidRetrieved += new EventHandler<ServiceClientOperationEventArgs>(_guidClient_GuidRetrieved);
        }

        public GuidRetriever()
            :
            this(Config.GlobalScoresServiceBaseUri)
        {
        }

        #endregion

        #region Methods

        public void GetGuidAsync()
        {
            _guidClient.GetGuidAsync();
        }

        void _guidClient_GuidRetrieved(object sender, ServiceClientOperationEventArgs e)
        {
            GuidRetrievedEventArgs ea = new GuidRetrievedEventArgs();

            // Cancellation is checked before Error, so a canceled request reports only Canceled
            // even if the client also set an error.
            if (e.Canceled == true)
            {
                ea.Canceled = true;
            }
            else if(e.Error != null)
            {
                HandleGuidRetrievalException(ea, e.Error);
            }
            else
            {
                // Only these three parsing exception types become a GuidDeserializationException;
                // any other exception escapes this handler.
                try
                {
                    ChickenGuid chickenGuid = ChickenGuidFactory.CreateChickenGuid(e.Response);

                    if (chickenGuid == null)
                    {
                        HandleGuidDeserializationException(ea, null);
                    }
                    else
                    {
                        ea.ChickenGuid = chickenGuid;
                    }
                }
                catch (System.Runtime.Serialization.SerializationException serEx)
                {
                    HandleGuidDeserializationException(ea, serEx);
                }
                catch (System.Xml.XmlException xmlEx)
                {
                    HandleGuidDeserializationException(ea, xmlEx);
                }
                catch (InvalidCastException cEx)
                {
                    HandleGuidDeserializationException(ea, cEx);
                }
            }

            if (GuidRetrieved != null)
            {
                this.GuidRetrieved(this, ea);
            }
        }

        public void CancelAsync()
        {
            _guidClient.CancelAsync();
        }

        public bool IsBusy
        {
            get
            {
                return _guidClient.IsBusy;
            }
        }

        /// <summary>
        /// Both helpers pass the original exception along with the message, and the exception type
        /// tells a failed request apart from an unreadable response.
        /// </summary>
        private void HandleGuidRetrievalException(GuidRetrievedEventArgs ea, Exception ex)
        {
            ea.Error = new GuidRetrievalException("An error has occured while requesting a GUID.", ex);
        }

        private void HandleGuidDeserializationException(GuidRetrievedEventArgs ea, Exception ex)
        {
            ea.Error = new GuidDeserializationException("An error has occured while requesting a GUID.", ex);
        }

        #endregion
    }
}
