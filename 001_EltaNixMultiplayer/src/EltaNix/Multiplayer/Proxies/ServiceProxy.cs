/*
 * Base for proxies that turn MultiplayerClient results into events. Each call creates a client for
 * the proxy's service and audience URIs and sends its result to GenericCallback. GenericCallback
 * copies the caller state and raises the event with Canceled or a wrapped error when the request
 * did not succeed. Otherwise it runs an optional parser over the response text before raising the
 * event. GetXuidAsync follows this pattern and fills UserClaims from the response.
 */
using System;
using System.Net.NetworkInformation;
using EltaNix.Multiplayer.Client;
using EltaNix.Multiplayer.DataObjects;

namespace EltaNix.Multiplayer.Proxies
{
    public abstract class ServiceProxy
    {
        public event EventHandler<UserClaimsEventArgs> PlayerXuidRetrieved;

        protected readonly Uri serviceUri;

        protected readonly Uri audienceUri;

        /// <summary>
        /// Both URIs are validated once here, and every request from this proxy reuses them.
        /// </summary>
        protected ServiceProxy(Uri serviceUri, Uri audienceUri)
        {
            if (serviceUri == null)
            {
                throw new ArgumentException("The service URI can not be null.", "serviceUri");
            }
            if (audienceUri == null)
            {
                throw new ArgumentException("The audience URI can not be null.", "audienceUri");
            }

            this.serviceUri = serviceUri;
            this.audienceUri = audienceUri;
        }

        public void GetXuidAsync(object state = null, CancelToken cancelToken = null)
        {
            var client = new MultiplayerClient(serviceUri, audienceUri);
            // The parser runs only on success, and an exception it throws is reported as the
            // event's Error rather than escaping.
            client.PerformRequestAsync(UriCreator.MakeUriGetXuid(), "GET",
                result => GenericCallback(result, PlayerXuidRetrieved, (ea, str) => ea.UserClaims = DataObjectsFactory.CreateUserClaims(str)), state: state, cancelToken: cancelToken);
        }

        /// <summary>
        /// Raises ev at most once per result, and nothing happens when ev has no handlers. The
        /// optional action converts the response string into event data.
        /// </summary>
        protected void GenericCallback<T>(ServiceClientOperationResult result, EventHandler<T> ev, Action<T, string> action = null)
            where T : MultiplayerEventArgs, new()
        {
            var ea = new T();
            // Returns false only after it has already raised the event for a cancellation or an
            // error, so this method must not raise it again.
            bool processCallbackResult = PreProcessCallbackResult(result, ea, ev);

            if (processCallbackResult)
            {
                if (action != null)
                {
                    try
                    {
                        action.Invoke(ea, result.Response);
                    }
                    catch (Exception ex)
                    {
                        // Any exception from the parser is wrapped into Error, and the event still
                        // fires afterwards.
                        HandleMultiplayerException(ea, ex);
                    }
                }

                if (ev != null)
                {
                    ev.Invoke(this, ea);
                }
            }
        }

        private bool PreProcessCallbackResult<T>(ServiceClientOperationResult result, T ea, EventHandler<T> ev)
            where T : MultiplayerEventArgs
        {
            // Copied first so the caller's state reaches handlers in every outcome.
            ea.State = result.CustomState;

            if (result.Canceled)
            {
                if (ev != null)
                {
                    ea.Canceled = true;
                    ev.Invoke(this, ea);
                }
                return false;
            }

            if (result.Error != null)
            {
                HandleMultiplayerException(ea, result.Error);
                if (ev != null)
                {
                    ev.Invoke(this, ea);
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// Error is always a MultiplayerException with the original exception kept as its inner
        /// exception.
        /// </summary>
        protected void HandleMultiplayerException(MultiplayerEventArgs ea, Exception ex)
        {
            ea.Error = new MultiplayerException("An error has occured. Check the inner exception for details.", ex);
        }
    }
}
