/*
 * Paces web requests that share an endpoint. A request waits while earlier ones to that endpoint
 * are still in its list, and the lists drain one entry per timer tick. ThrottleRequest files each
 * request under its endpoint and starts it at once if it is alone there. A one-shot timer, armed
 * when the whole queue goes from empty to non-empty, removes the head of every endpoint list on
 * each tick, starting that head first if it has not been launched, and re-arms while any list
 * still has entries. RemoveThrottledRequest drops a request and stops the timer once every list is
 * empty. All three paths work on the shared dictionary under one lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;

namespace EltaNix.Multiplayer.Client
{
    internal class ThrottledRequestsQueue
    {
        /// <summary>
        /// Needed because timer ticks run on a thread-pool thread while callers enqueue and remove
        /// from their own threads.
        /// </summary>
        private readonly object _locker;

        private readonly TimeSpan _throttleInterval;
        
        private readonly Timer _timer;

        /// <summary>
        /// Keyed by GetRequestEndpoint, with each list in arrival order. The head is the request
        /// currently holding that endpoint's slot.
        /// </summary>
        private readonly Dictionary<string, List<RequestInfo>> _throttledRequestsByEndpoint;
        
        public ThrottledRequestsQueue(TimeSpan throttleInterval)
        {
            _throttledRequestsByEndpoint = new Dictionary<string, List<RequestInfo>>();
            _throttleInterval = throttleInterval;
            _locker = new object();
            // Created disarmed. StartTimer later arms it for a single firing at a time.
            _timer = new Timer(TimerCallback, null, Timeout.Infinite, Timeout.Infinite);
        }

        public void ThrottleRequest(WebRequest request, AsyncCallback callback, object state)
        {
            lock (_locker)
            {
                string uriEndpoint = GetRequestEndpoint(request);
                var requestInfo = new RequestInfo { Request = request, RequestCallback = callback, RequestState = state };

                List<RequestInfo> requestsInfo;
                if (_throttledRequestsByEndpoint.ContainsKey(uriEndpoint))
                {
                    requestsInfo = _throttledRequestsByEndpoint[uriEndpoint];
                }
                else
                {
                    requestsInfo = new List<RequestInfo>();
                    _throttledRequestsByEndpoint.Add(uriEndpoint, requestsInfo);
                }

                // Computed before the add, so it is true only when this request turns an all-empty
                // queue non-empty. Otherwise a tick is already pending.
                bool shouldStartTimer = _throttledRequestsByEndpoint.All(kvp => kvp.Value.Count == 0);

                requestsInfo.Add(requestInfo);

                // Only a request that lands in an empty endpoint list starts immediately. Later
                // ones wait for timer ticks to reach them.
                if (requestsInfo.Count == 1)
                {
                    request.BeginGetResponse(callback, state);
                    requestInfo.Launched = true;
                }

                if (shouldStartTimer)
                {
                    StartTimer();
                }
            }
        }

        /// <summary>
        /// If the request is not in its endpoint's list, FirstOrDefault yields null and Remove does
        /// nothing, but the empty-queue timer check still runs.
        /// </summary>
        public void RemoveThrottledRequest(WebRequest request)
        {
            lock (_locker)
            {
                string uriEndpoint = GetRequestEndpoint(request);

                if (_throttledRequestsByEndpoint.ContainsKey(uriEndpoint))
                {
                    List<RequestInfo> requestsInfo = _throttledRequestsByEndpoint[uriEndpoint];
                    RequestInfo requestInfo = requestsInfo.FirstOrDefault(ri => ri.Request == request);

                    _throttledRequestsByEndpoint[uriEndpoint].Remove(requestInfo);

                    bool stopTimer = _throttledRequestsByEndpoint.All(kvp => kvp.Value.Count == 0);
                    if (stopTimer)
                    {
                        StopTimer();
                    }
                }
            }
        }

        private void TimerCallback(object state)
        {
            lock (_locker)
            {
                bool shouldContinueRunning = false;
                // Only the lists are modified, never the dictionary itself, so this enumeration
                // stays valid.
                foreach (var kvp in _throttledRequestsByEndpoint)
                {
                    if (kvp.Value.Count > 0)
                    {
                        // Trace: A and B are queued together for one endpoint, and A was launched
                        // at enqueue. Tick 1 removes A and re-arms because B remains. Tick 2
                        // launches and removes B, so B starts two intervals after A.
                        RequestInfo requestInfo = kvp.Value[0];
                        if (!requestInfo.Launched)
                        {
                            requestInfo.Request.BeginGetResponse(requestInfo.RequestCallback, requestInfo.RequestState);
                        }
                        kvp.Value.Remove(requestInfo);
                        if (kvp.Value.Count > 0)
                        {
                            shouldContinueRunning = true;
                        }
                    }
                }

                // Not re-armed once every list has emptied. The next ThrottleRequest into an empty
                // queue starts the timer again.
                if (shouldContinueRunning)
                {
                    StartTimer();
                }
            }
        }
                    
        /// <summary>
        /// Uses the lowercased path only, without host or query. If the path begins with one of
        /// UriCreator.DistinctEndpoints, the first matching prefix becomes the key, so all paths
        /// under it share a queue.
        /// </summary>
        private static string GetRequestEndpoint(WebRequest request)
        {
            string fullEndpoint = request.RequestUri.AbsolutePath.ToLowerInvariant();
            string distinctEndpoint = UriCreator.DistinctEndpoints.FirstOrDefault(fullEndpoint.StartsWith);
            return distinctEndpoint ?? fullEndpoint;
        }

        private void StopTimer()
        {
            // An infinite due time means that the timer won't fire again.
            _timer.Change(Timeout.Infinite, Timeout.Infinite);
        }

        private void StartTimer()
        {
            // The period is Infinite, so each tick fires once and must re-arm explicitly. The
            // interval is cast to whole milliseconds, so 0.7 s becomes 700.
            _timer.Change((long)_throttleInterval.TotalMilliseconds, Timeout.Infinite);
        }

        /// <summary>
        /// A queued request plus what is needed to start it later. Launched marks requests started
        /// at enqueue so a tick does not start them again.
        /// </summary>
        private class RequestInfo
        {
            public WebRequest Request { get; set; }

            public AsyncCallback RequestCallback { get; set; }

            public object RequestState { get; set; }

            public bool Launched { get; set; }
        }
    }
}
