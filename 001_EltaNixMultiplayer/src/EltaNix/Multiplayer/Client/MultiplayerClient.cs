/*
 * Sends one authenticated HTTP request to the multiplayer service and reports the outcome to a
 * single caller-supplied callback. PerformRequestAsync first asks for a partner token, carrying
 * every request detail in a UserState object through each asynchronous hop. The authentication
 * handler builds the request and either writes a POST body in RequestStreamCallback or goes
 * straight to the response stage, and ResponseReceivedCallback reads the body and Date header.
 * Each stage checks the optional CancelToken and, when it ends the request early, calls back with
 * Canceled or Error set. Response requests pass through a queue shared by all instances, which
 * paces requests to the same endpoint.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using EltaNix.Multiplayer.Proxies;

namespace EltaNix.Multiplayer.Client
{
    internal class MultiplayerClient
    {
        /// <summary>
        /// Set only on POST requests that carry a body.
        /// </summary>
        private const string ContentType = "application/json";

        private readonly Uri _baseUri;

        private readonly Uri _audienceUri;

        /// <summary>
        /// Positive, so BeginGetResponse always routes requests through the throttle queue rather
        /// than starting them directly.
        /// </summary>
        private static readonly TimeSpan ThrottleInterval = TimeSpan.FromSeconds(0.7);

        /// <summary>
        /// Static, so every client instance shares one set of per-endpoint queues and one timer.
        /// </summary>
        private static readonly ThrottledRequestsQueue _throttledRequestsQueue = new ThrottledRequestsQueue(ThrottleInterval);

        /// <summary>
        /// Null URIs are rejected with ArgumentException naming the parameter, before any request
        /// can be made.
        /// </summary>
        public MultiplayerClient(Uri baseUri, Uri audienceUri)
        {
            if (baseUri == null)
            {
                throw new ArgumentException("The base URI can not be null.", "baseUri");
            }
            if (audienceUri == null)
            {
                throw new ArgumentException("The audience URI can not be null.", "audienceUri");
            }

            _baseUri = baseUri;
            _audienceUri = audienceUri;
        }

        /// <summary>
        /// Returns immediately, and the outcome arrives later on customCompletedCallback, which may
        /// be null. The state value comes back as CustomState, and dataObject is sent only for
        /// POST.
        /// </summary>
        public void PerformRequestAsync(string uriFragment, string httpVerb,
            RequestPerformedCallback customCompletedCallback, string dataObject = null, object state = null, CancelToken cancelToken = null)
        {
            // An already-cancelled token stops before authentication. The callback is invoked
            // synchronously with only Canceled set, so CustomState is not returned on this path.
            if (cancelToken != null && cancelToken.CancellationRequested)
            {
                if (customCompletedCallback != null)
                {
                    customCompletedCallback.Invoke(new ServiceClientOperationResult {Canceled = true});
                }
                return;
            }

            // A fresh authenticator per request means its one event subscription only ever sees
            // this request's token.
            IAuthenticator authenticator = new GamerTokenAuthenticator();

            var userState = new UserState
            {
                UriFragment = uriFragment,
                HttpVerb = httpVerb,
                Callback = customCompletedCallback,
                DataObject = dataObject,
                CancelToken = cancelToken,
                CustomState = state
            };

            if (cancelToken != null)
            {
                // The same id is later passed to RegisterCallback and UnregisterCallbacks, so all
                // callbacks for this request are cleared together.
                userState.CancelTokenCallbackRegistrationId = cancelToken.GetCallbackRegistrationRequestId();
            }

            // The handler is attached before AuthenticateAsync, which is the call that eventually
            // raises the event.
            authenticator.Authenticated += authenticator_Authenticated;
            authenticator.AuthenticateAsync(_audienceUri, userState);
        }

        /// <summary>
        /// Runs when the token attempt finishes. It first unsubscribes from the one-off
        /// authenticator, then unpacks the request details that travelled as the event's State.
        /// </summary>
        private void authenticator_Authenticated(object sender, AuthenticationEventArgs ea)
        {
            (sender as IAuthenticator).Authenticated -= authenticator_Authenticated;

            var userState = (UserState) ea.State;
            CancelToken cancelToken = userState.CancelToken;
            RequestPerformedCallback customCompletedCallback = userState.Callback;
            string uriFragment = userState.UriFragment;
            string httpVerb = userState.HttpVerb;
            string dataObject = userState.DataObject;
            object customState = userState.CustomState;

            // A cancellation requested while authenticating takes precedence over any token error,
            // and the callback sees Canceled rather than Error.
            if (cancelToken != null && cancelToken.CancellationRequested)
            {
                var result = new ServiceClientOperationResult { CustomState = customState };
                AbortDueToCancelation(result, customCompletedCallback, cancelToken, userState.CancelTokenCallbackRegistrationId);
                return;
            }

            // An authentication failure clears this request's cancel registrations and hands the
            // AuthenticationException to the callback as Error.
            if (ea.Error != null)
            {
                var result = new ServiceClientOperationResult {Error = ea.Error, CustomState = customState};
                if (cancelToken != null)
                {
                    cancelToken.UnregisterCallbacks(userState.CancelTokenCallbackRegistrationId);
                }
                if (customCompletedCallback != null)
                {
                    customCompletedCallback.Invoke(result);
                }
                return;
            }

            // The base URI's original text and the fragment are joined as they are, so the
            // separating slash must come from one of them.
            var uri = new Uri(_baseUri.OriginalString + uriFragment);

            var request = new HttpWebRequestWithTimeout(uri);
            request.Method = httpVerb;
            // The trimmed token from the authenticator goes into the Authorization header after
            // the "XBL2.0 x=" prefix.
            request.Headers[HttpRequestHeader.Authorization] = "XBL2.0 x=" + ea.AuthenticationToken;
            request.Headers["x-xbl-contract-version"] = "1";
            request.AllowReadStreamBuffering = true;

            // Kept in UserState so the stream and response callbacks can finish this same request.
            userState.WebRequest = request;

            // Only a POST with a non-null body writes a request stream. Every other verb, or a
            // POST with a null body, goes straight to the response stage.
            if (httpVerb == "POST" && dataObject != null)
            {
                request.ContentType = ContentType;
                request.BeginGetRequestStream(RequestStreamCallback, userState);
            }
            else
            {
                BeginGetResponse(request, ResponseReceivedCallback, userState);
            }

            // Registered after the request has started. Cancelling then aborts the in-flight
            // request and drops it from the throttle queue, and the aborted call surfaces as a
            // WebException with RequestCanceled, which the callbacks report as Canceled.
            if (cancelToken != null)
            {
                cancelToken.RegisterCallback((s) =>
                    {
                        var wr = s as WebRequest;
                        if (wr != null)
                        {
                            wr.Abort();
                            _throttledRequestsQueue.RemoveThrottledRequest(wr);
                        }
                    }, request, userState.CancelTokenCallbackRegistrationId);
            }
        }
        
        /// <summary>
        /// Calls BeginGetResponse directly only when the interval is zero or negative. Otherwise
        /// the queue decides when the request actually starts.
        /// </summary>
        private void BeginGetResponse(WebRequest request, AsyncCallback responseReceivedCallback, object state)
        {
            if (ThrottleInterval <= TimeSpan.Zero)
            {
                request.BeginGetResponse(responseReceivedCallback, state);
                return;
            }

            _throttledRequestsQueue.ThrottleRequest(request, responseReceivedCallback, state);
        }

        /// <summary>
        /// Second stage for POST bodies: writes the body text, then moves the request on to the
        /// response stage.
        /// </summary>
        private void RequestStreamCallback(IAsyncResult asyncResult)
        {
            var userState = (UserState) asyncResult.AsyncState;

            CancelToken cancelToken = userState.CancelToken;
            var result = new ServiceClientOperationResult();
            RequestPerformedCallback customCompletedHandler = userState.Callback;
            object customState = userState.CustomState;
            result.CustomState = customState;

            if (cancelToken != null && cancelToken.CancellationRequested)
            {
                AbortDueToCancelation(result, customCompletedHandler, cancelToken, userState.CancelTokenCallbackRegistrationId);
                return;
            }

            WebRequest request = userState.WebRequest;

            string dataObject = userState.DataObject;

            try
            {
                // Both writer and stream are disposed before the response is requested, because
                // the body must be finished first.
                using (Stream requestStream = request.EndGetRequestStream(asyncResult))
                {
                    using (var streamWriter = new StreamWriter(requestStream))
                    {
                        streamWriter.Write(dataObject);
                    }
                }
                
                BeginGetResponse(request, ResponseReceivedCallback, userState);
            }
            catch (WebException ex)
            {
                // An abort triggered by the cancel registration shows up here as RequestCanceled
                // and is reported as a cancellation, not an error.
                if (ex.Status == WebExceptionStatus.RequestCanceled)
                {
                    result.Canceled = true;
                }
                else
                {
                    result.Error = ex;
                }
            }
            catch (IOException ex)
            {
                result.Error = ex;
            }
            catch (NotSupportedException ex)
            {
                result.Error = ex;
            }
            catch (InvalidOperationException ex)
            {
                result.Error = ex;
            }

            // On success nothing is invoked here, because ResponseReceivedCallback reports the
            // final result.
            if (result.Error != null || result.Canceled)
            {
                if (cancelToken != null)
                {
                    cancelToken.UnregisterCallbacks(userState.CancelTokenCallbackRegistrationId);
                }
                if (customCompletedHandler != null)
                {
                    customCompletedHandler.Invoke(result);
                }
            }
        }

        /// <summary>
        /// Final stage: reads the whole response body as text and records the Date header as a UTC
        /// timestamp when it parses.
        /// </summary>
        private void ResponseReceivedCallback(IAsyncResult asynchronousResult)
        {
            var result = new ServiceClientOperationResult();

            var userState = (UserState) asynchronousResult.AsyncState;

            WebRequest request = userState.WebRequest;
            
            RequestPerformedCallback customCompletedHandler = userState.Callback;

            result.CustomState = userState.CustomState;
            
            CancelToken cancelToken = userState.CancelToken;

            try
            {
                if (cancelToken != null && cancelToken.CancellationRequested)
                {
                    AbortDueToCancelation(result, customCompletedHandler, cancelToken, userState.CancelTokenCallbackRegistrationId);
                    return;
                }

                using (var response = request.EndGetResponse(asynchronousResult) as HttpWebResponse)
                {
                    DateTime responseTimestamp;
                    // The header lookup ignores case. AssumeUniversal with AdjustToUniversal
                    // yields a UTC value, and ResponseTimestamp stays null when the header is
                    // missing or does not parse.
                    if (response.Headers.AllKeys.Contains(HttpRequestHeader.Date.ToString(), StringComparer.InvariantCultureIgnoreCase) &&
                        DateTime.TryParse(response.Headers[HttpRequestHeader.Date], CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out responseTimestamp))
                    {
                        result.ResponseTimestamp = responseTimestamp;
                    }

                    using (var streamReader = new StreamReader(response.GetResponseStream()))
                    {
                        result.Response = streamReader.ReadToEnd();
                    }
                }
            }
            catch (WebException ex)
            {
                if (ex.Status == WebExceptionStatus.RequestCanceled)
                {
                    result.Canceled = true;
                }
                else
                {
                    result.Error = ex;
                }
            }
            catch (TimeoutException ex)
            {
                result.Error = ex;
            }
            catch (InvalidOperationException ex)
            {
                result.Error = ex;
            }
            catch (IOException ex)
            {
                result.Error = ex;
            }

            // Registrations are cleared here only on error.
            if (result.Error != null && cancelToken != null)
            {
                cancelToken.UnregisterCallbacks(userState.CancelTokenCallbackRegistrationId);
            }
            
            // Invoked for success, error and caught cancellation alike, so the callback must
            // inspect Canceled and Error before reading Response.
            if (customCompletedHandler != null)
            {
                customCompletedHandler.Invoke(result);
            }
        }

        /// <summary>
        /// Clears the request's cancel registrations and, only when a callback exists, marks the
        /// result Canceled and invokes it.
        /// </summary>
        private void AbortDueToCancelation(ServiceClientOperationResult result,
            RequestPerformedCallback callback, CancelToken cancelToken, int cancelTokenCallbackRegistrationId)
        {
            if (cancelToken != null)
            {
                cancelToken.UnregisterCallbacks(cancelTokenCallbackRegistrationId);
            }
            if (callback != null)
            {
                result.Canceled = true;
                callback.Invoke(result);
            }
        }

        /// <summary>
        /// Holds one request's inputs and progress, passed as AsyncState through authentication,
        /// the request stream and the response stage.
        /// </summary>
        private class UserState
        {
            public string UriFragment { get; set; }

            public string HttpVerb { get; set; }

            public WebRequest WebRequest { get; set; }

            public RequestPerformedCallback Callback { get; set; }

            public string DataObject { get; set; }

            public CancelToken CancelToken { get; set; }

            public int CancelTokenCallbackRegistrationId { get; set; }

            public object CustomState { get; set; }
        }
    }
}
