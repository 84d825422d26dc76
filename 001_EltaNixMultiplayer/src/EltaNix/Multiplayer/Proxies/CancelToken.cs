/*
 * Lets callers register callbacks under a request id and runs all of them once when cancellation
 * is requested. A caller takes an id from GetCallbackRegistrationRequestId, registers callbacks
 * with it, and can later drop them with UnregisterCallbacks. ResetState makes the token usable
 * again. Separate locks guard the flag, the id counter and the callback list.
 */
namespace EltaNix.Multiplayer.Proxies {
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class CancelToken {
        private readonly object _statusLock = new object();
        private readonly object _currentRequestIdLock = new object();
        private readonly object _registeredCallbacksLock = new object();
        private int _currentRequestId;
        private bool _cancellationRequested;
        private readonly List<CallbackRegistrationState> _registeredCallbacks = new List<CallbackRegistrationState>();
        public bool CancellationRequested {
            get {
                lock (_statusLock) {
                    return _cancellationRequested;
                }
            }
        }

        /// <summary>
        /// Only the first call runs callbacks; later calls return early until ResetState clears the
        /// flag. The flag lock is released before the list lock is taken.
        /// </summary>
        public void RequestCancellation() {
            lock (_statusLock) {
                if (!_cancellationRequested) {
                    _cancellationRequested = true;
                }
                else {
                    return;
                }
            }
            lock (_registeredCallbacksLock) {
                // Iterates a copy, so a callback on this thread that unregisters (the lock is
                // reentrant) does not change the list being enumerated.
                foreach (CallbackRegistrationState crs in _registeredCallbacks.ToList()) {
                    crs.Callback(crs.CallbackState);
                }
                _registeredCallbacks.Clear();
            }
        }

        public void RegisterCallback(Action<object> callback, object state, int requestId) {
            lock (_registeredCallbacksLock) {
                // Registering after cancellation runs the callback at once on the caller's thread
                // and stores nothing.
                if (CancellationRequested) {
                    callback(state);
                    return;
                }
                _registeredCallbacks.Add(new CallbackRegistrationState {
                    Callback = callback,
                    CallbackState = state,
                    RequestId = requestId
                });
            }
        }

        public int GetCallbackRegistrationRequestId() {
            lock (_currentRequestIdLock) {
                // Post-increment: the first call returns 0, the next 1, and so on.
                return _currentRequestId++;
            }
        }
 
        public void ResetState() {
            lock (_registeredCallbacksLock) {
                _registeredCallbacks.Clear();
            }
            lock (_statusLock) {
                _cancellationRequested = false;
            }
        }

        public void UnregisterCallbacks(int requestId) {
            lock (_registeredCallbacksLock) {
                // Removes every entry with this id; the ToList copy avoids changing the list while
                // it is being enumerated.
                foreach (var value in _registeredCallbacks.Where(crs => crs.RequestId == requestId).ToList()) {
                    _registeredCallbacks.Remove(value);
                }
            }
        }

        private class CallbackRegistrationState {
            public Action<object> Callback { get; set; }
            public int RequestId { get; set; }
            public object CallbackState { get; set; }
        }
    }
}
