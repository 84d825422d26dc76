using System;
using System.IO;
using System.Net;
using System.Threading;

namespace EltaNix.Multiplayer.Client
{
    /// <summary>
    /// Encapsulates an HttpWebRequest that will have a timeout when calling BeginGetResponse.
    /// Keep in mind that the callback may be invoked by the timer thread as opposed to the request thread.
    /// </summary>
    /// <remarks>
    /// This allows us to decouple timeouts from Send/Receive timeouts.
    /// </remarks>
    internal class HttpWebRequestWithTimeout : WebRequest
    {
        /// <summary>
        /// The HttpWebRequest this object encapsulates.
        /// </summary>
        private readonly HttpWebRequest _httpWebRequest;

        /// <summary>
        /// This is the timeout interval we will use for
        /// the call to <see cref="BeginGetResponse"/>.
        /// It covers the whole request-response pipeline.
        /// </summary>
        private static readonly TimeSpan TimeoutInterval = TimeSpan.FromSeconds(30);

        /// <summary>
        /// A timer used to check /after/ TimeoutInterval has passed since
        /// the call initiated to determine if the request timed out.
        /// </summary>
        private readonly Timer _timer;

        /// <summary>
        /// Used solely to avoid providing callers with erroneous and/or confusing
        /// exceptions as a result of aborting the underlying request in the timer callback.
        /// </summary>
        private bool _timedOut;

        /// <summary>
        /// Used as a means of having only one thread abort the request
        /// at most only once.
        /// </summary>
        private bool _aborted;

        /// <summary>
        /// Our callback to invoke when the request has completed.
        /// </summary>
        private AsyncCallback _callback;

        /// <summary>
        /// A lock that we use to synchronize between threads
        /// over the access to the _timedOut and _aborted members.
        /// </summary>
        private readonly object _lock = new object();

        /// <summary>
        /// Instantiate an HttpWebRequestWithTimeout object.
        /// </summary>
        /// <param name="requestUri">The URI this request is targeting.</param>
        public HttpWebRequestWithTimeout(Uri requestUri)
        {
            // CreateHttp returns an HttpWebRequest directly, so members such as HaveResponse and
            // CookieContainer can be forwarded below without a cast.
            _httpWebRequest = WebRequest.CreateHttp(requestUri);

            // The timer is created disarmed, with infinite due time and period. Only
            // BeginGetResponse arms it, so constructing a request never starts the countdown. The
            // inner request is passed as the timer state so TimerCallback can reach it.
            _timer = new Timer(TimerCallback, _httpWebRequest, System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);
        }

        /// <summary>
        /// Invoked by the timer thread when the TimeoutInterval has elapsed since
        /// this.BeginGetResponse was called. If the original request hasn't completed
        /// we abort it.
        /// </summary>
        /// <param name="state"></param>
        private void TimerCallback(object state)
        {
            // NOTE: this callback -could- be called on a different thread. However, since we have a lock
            // and only ever allow the request to be aborted once, nothing is at risk here.

            // Pull in the "sender" as our http web request object
            var req = state as HttpWebRequest;

            // Ensure some invariants are met and that we're not going to flag the request
            // as being timed out /after/ the request actually completed.
            lock (_lock)
            {
                // HaveResponse covers the race where the response arrived just before the timer
                // fired. In that case nothing is aborted and _timedOut stays false. The _aborted
                // check keeps an earlier explicit Abort from being repeated.
                if (!_aborted && req != null && (!req.HaveResponse))
                {
                    // The flag is set before Abort because aborting can complete the request at
                    // once, and EndGetResponse must already see the flag to report a
                    // TimeoutException rather than a cancellation.
                    _timedOut = true;
                    _aborted = true;
                    req.Abort();
                }
            }
        }

        /// <summary>
        /// Start the asynchronous request.
        /// </summary>
        /// <param name="callback">The AsyncCallback delegate.</param>
        /// <param name="state">The state object for this request.</param>
        /// <returns></returns>
        public override IAsyncResult BeginGetResponse(AsyncCallback callback, object state)
        {
            // Only one callback is held, so one wrapper serves one outstanding BeginGetResponse; a
            // second call replaces the first call's callback.
            _callback = callback;

            // The flags are reset so that state from an earlier round on this instance cannot
            // block Abort or turn a fresh cancellation into a timeout. The timer is armed only
            // after the underlying call has started, and the 30 seconds cover connecting, sending
            // and receiving.
            _timedOut = false;
            _aborted = false;

            //Start the asynchronous operation.
            IAsyncResult result = _httpWebRequest.BeginGetResponse(BeginGetResponseCallback, state);


            //Start the timeout timer.
            _timer.Change((long)TimeoutInterval.TotalMilliseconds, System.Threading.Timeout.Infinite);

            // If the response completes before the timer is armed, the disarm in the completion
            // callback runs first and the timer still fires once. HaveResponse is then true, so
            // TimerCallback does nothing.
            return result;
        }

        /// <summary>
        /// This is the AsyncCallback delegate that is to be invoked once the
        /// web request pipeline completes.
        /// </summary>
        /// <param name="ar">The async result from the async invocation.</param>
        private void BeginGetResponseCallback(IAsyncResult ar)
        {
            // Synchronize between the AsyncCallback thread and the Timer thread.

            lock (_lock)
            {
                // The timer is disarmed once the pipeline completes, whether by success, failure
                // or abort. Doing this under the lock keeps it from interleaving with an abort in
                // progress; a tick already queued is screened out by the HaveResponse check. The
                // caller's callback is then invoked outside the lock, so it may call Abort without
                // blocking on the lock.
                _timer.Change(System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);
            }

            //Invoke our callback.
            if (_callback != null) 
                _callback(ar);
        }

        /// <summary>
        /// Ends the asynchronous call to the server.
        /// </summary>
        /// <remarks>
        /// Here, we do /not/ need to synchronize since the only one to change _timedOut/_aborted is the timer callback c(_timerCallback) and if we timed out
        /// we would have not been called since the request was aborted and we never call Abort after this call completes.
        /// </remarks>
        /// <param name="asyncResult"></param>
        /// <returns></returns>
        public override WebResponse EndGetResponse(IAsyncResult asyncResult)
        {
            // A request aborted by TimerCallback surfaces here as a WebException with status
            // RequestCanceled. Only _timedOut separates that case from a cancel made through
            // Abort.
            try
            {
                return _httpWebRequest.EndGetResponse(asyncResult);
            }
            catch (WebException e)
            {
                // Without this, we throw something that's not super descriptive about the fact that the request actually timed out.
                if (e.Status == WebExceptionStatus.RequestCanceled && _timedOut)
                    throw new TimeoutException(String.Format("The request timed out ({0} ms).", TimeoutInterval.TotalMilliseconds));

                // Any other failure, including a cancel made through Abort, is rethrown unchanged
                // with its original stack.
                throw;
            }
        }

        /// <summary>
        /// This method utilizes a lock to ensure that only one thread may abort this conenction.
        /// </summary>
        /// <remarks>
        /// We do /not/ abort if this request has already timed out in _timerCallback.
        /// </remarks>
        public override void Abort()
        {
            // This shares _aborted with TimerCallback, so whichever runs first is the only one to
            // abort the inner request.
            lock (_lock)
            {
                if (!_aborted)
                {
                    // This path never sets _timedOut, so a later EndGetResponse reports a plain
                    // RequestCanceled instead of a timeout.
                    _httpWebRequest.Abort();
                    _aborted = true;
                }
            }
        }

        // The remaining members simply delegate to the underlying _httpWebRequest
        // member.

        #region delegated members
        /// <summary>
        /// Delegates to the underlying <see cref="HttpWebRequest.BeginGetRequestStream"/> call.
        /// </summary>
        /// <param name="callback">The AsyncCallback delegate.</param>
        /// <param name="state">The state object for this request.</param>
        /// <returns></returns>
        public override IAsyncResult BeginGetRequestStream(AsyncCallback callback, object state)
        {
            // Writing the request body is not covered by the timeout; only BeginGetResponse arms
            // the timer.
            return _httpWebRequest.BeginGetRequestStream(callback, state);
        }
        
        /// <summary>
        /// Delegates to the underlying <see cref="HttpWebRequest.ContentType"/> call.
        /// </summary>
        public override string ContentType
        {
            get { return _httpWebRequest.ContentType; }
            set { _httpWebRequest.ContentType = value; }
        }
        
        /// <summary>
        /// Delegates to the underlying <see cref="HttpWebRequest.Credentials"/> call.
        /// </summary>
        public override ICredentials Credentials
        {
            get { return _httpWebRequest.Credentials; }
            set { _httpWebRequest.Credentials = value; }
        }
        
        /// <summary>
        /// Delegates to the underlying <see cref="HttpWebRequest.EndGetRequestStream"/> call.
        /// </summary>
        /// <param name="asyncResult"></param>
        /// <returns></returns>
        public override Stream EndGetRequestStream(IAsyncResult asyncResult)
        {
            return _httpWebRequest.EndGetRequestStream(asyncResult);
        }

        /// <summary>
        /// Delegates to the underlying <see cref="HttpWebRequest.Equals(object)"/> call.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            return _httpWebRequest.Equals(obj);
        }

        /// <summary>
        /// Delegates to the underlying <see cref="HttpWebRequest.GetHashCode"/> call.
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            return _httpWebRequest.GetHashCode();
        }

        /// <summary>
        /// Delegates to the underlying <see cref="HttpWebRequest.Headers"/> call.
        /// </summary>
        public override WebHeaderCollection Headers
        {
            get { return _httpWebRequest.Headers; }
            set { _httpWebRequest.Headers = value; }
        }

        /// <summary>
        /// Delegates to the underlying <see cref="HttpWebRequest.Method"/> call.
        /// </summary>
        public override string Method
        {
            get { return _httpWebRequest.Method; }
            set { _httpWebRequest.Method = value; }
        }

        /// <summary>
        /// Delegates to the underlying <see cref="HttpWebRequest.RequestUri"/> call.
        /// </summary>
        public override Uri RequestUri
        {
            get { return _httpWebRequest.RequestUri; }
        }

        /// <summary>
        /// Delegates to the underlying <see cref="HttpWebRequest.ToString"/> call.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return _httpWebRequest.ToString();
        }

        /// <summary>
        /// Delegates to the underlying <see cref="HttpWebRequest.UseDefaultCredentials"/> call.
        /// </summary>
        public override bool UseDefaultCredentials
        {
            get { return _httpWebRequest.UseDefaultCredentials; }
            set { _httpWebRequest.UseDefaultCredentials = value; }
        }

        /// <summary>
        /// Delegates to the underlying <see cref="HttpWebRequest.SupportsCookieContainer"/> call.
        /// </summary>
        public bool SupportsCookieContainer
        {
            // These members are not overrides of WebRequest. Callers holding only a WebRequest
            // reference cannot reach them, so they must hold the concrete type.
            get { return _httpWebRequest.SupportsCookieContainer; }
        }

        /// <summary>
        /// Delegates to the underlying <see cref="HttpWebRequest.AllowAutoRedirect"/> call.
        /// </summary>
        public bool AllowAutoRedirect
        {
            get { return _httpWebRequest.AllowAutoRedirect; }
            set { _httpWebRequest.AllowAutoRedirect = value; }
        }

        /// <summary>
        /// Delegates to the underlying <see cref="HttpWebRequest.AllowReadStreamBuffering"/> call.
        /// </summary>
        public bool AllowReadStreamBuffering
        {
            get { return _httpWebRequest.AllowReadStreamBuffering; }
            set { _httpWebRequest.AllowReadStreamBuffering = value; }
        }

        /// <summary>
        /// Delegates to the underlying <see cref="HttpWebRequest.CookieContainer"/> call.
        /// </summary>
        public CookieContainer CookieContainer
        {
            get { return _httpWebRequest.CookieContainer; }
            set { _httpWebRequest.CookieContainer = value; }
        }

        /// <summary>
        /// Delegates to the underlying <see cref="HttpWebRequest.HaveResponse"/> call.
        /// </summary>
        public bool HaveResponse
        {
            get { return _httpWebRequest.HaveResponse; }
        }
        #endregion
    }
}
