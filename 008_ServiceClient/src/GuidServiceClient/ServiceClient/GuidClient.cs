/*
 * Requests a GUID from a web service by sending an asynchronous POST to the base URI plus a fixed
 * path. The inherited ResponseReceivedCallback receives the request together with the
 * GuidRetrieved handlers that are subscribed when the call is made. The event accessors update
 * their delegate without locks.
 */
using System;
using System.Net;
using System.Threading;
using System.Text;
using WP7ServiceFramework.ClientBase.ServiceClient;
namespace GuidServiceClient.ServiceClient { 
	public class GuidClient : WP7ServiceFramework.ClientBase.ServiceClientBase.ServiceClientBase {
		
		/// <summary>
		/// Backing delegate for GuidRetrieved. It is null until a handler is added, and each add or
		/// remove replaces it with a new delegate.
		/// </summary>
		private EventHandler<ServiceClientOperationEventArgs> GuidRetrievedEvent;

        public event EventHandler<ServiceClientOperationEventArgs> GuidRetrieved
        {
            add
            {
                EventHandler<ServiceClientOperationEventArgs> CustomEvent;
                EventHandler<ServiceClientOperationEventArgs> combinedEvent;
                // Snapshot the field, build the combined delegate, and store it only if the field
                // still holds the snapshot. Otherwise retry, so a concurrent add or remove is
                // never lost.
                do
                {
                    CustomEvent = this.GuidRetrievedEvent;
                    combinedEvent = (EventHandler<ServiceClientOperationEventArgs>)Delegate.Combine(CustomEvent, value);
                }
                while (Interlocked.CompareExchange<EventHandler<ServiceClientOperationEventArgs>>
                       (ref this.GuidRetrievedEvent, combinedEvent, CustomEvent) != CustomEvent);
            }
            remove
            {
                EventHandler<ServiceClientOperationEventArgs> CustomEvent;
                EventHandler<ServiceClientOperationEventArgs> removedEvent;
                do
                {
                    CustomEvent = this.GuidRetrievedEvent;
                    // Delegate.Remove returns the snapshot unchanged when value was never
                    // subscribed.
                    removedEvent = (EventHandler<ServiceClientOperationEventArgs>)Delegate.Remove(CustomEvent, value);
                }
                while (Interlocked.CompareExchange<EventHandler<ServiceClientOperationEventArgs>>
                       (ref this.GuidRetrievedEvent, removedEvent, CustomEvent) != CustomEvent);
            }
        }

		
		public GuidClient(Uri baseUri): base(baseUri) { }
		
		public void GetGuidAsync(){
			Uri serviceUri = new Uri(CreateURIGetGuid());
			
			// Assigns the inherited request field, so each call overwrites the previous request.
			request = WebRequest.Create(serviceUri) as HttpWebRequest;
			request.Method="POST";
			request.ContentType = "application/x-www-form-urlencoded";
			request.AllowReadStreamBuffering=true;
			
			// The handler list is read here, so handlers added after this call do not belong to
			// this request.
			request.BeginGetResponse(new AsyncCallback(ResponseReceivedCallback), new WebRequestCustomResponseEvent() {Request = request, CustomCompletedEvent = GuidRetrievedEvent});
			
		}
		
		private string CreateURIGetGuid() {
			StringBuilder builder = new StringBuilder(baseUri.AbsoluteUri);
    		builder.Append("/getguid");
    		return builder.ToString();
		}
	}
}
