/*
 * Pairs a web request with the handler to run once its response arrives, passed along as async
 * state.
 */
using System;
using System.Net;

namespace WP7ServiceFramework.ClientBase.ServiceClient {
    public class WebRequestCustomResponseEvent {
        public WebRequest Request { get; set; }
        public EventHandler<ServiceClientOperationEventArgs> CustomCompletedEvent { get; set; }
    }
}
