/*
 * Holds a base address and one current HTTP request that callers can abort or poll. The response
 * callback takes a WebRequestCustomResponseEvent as async state and reads the body as text. It
 * records any cancellation or failure in the event args, then raises the paired handler.
 */
using System;
using System.IO;
using System.Net;

using WP7ServiceFramework.ClientBase.ServiceClient;

namespace WP7ServiceFramework.ClientBase.ServiceClientBase {
	public class ServiceClientBase {
		protected Uri baseUri;
		protected HttpWebRequest request;

		public ServiceClientBase(Uri baseUri) {
			this.baseUri = baseUri;
		}

		public void CancelAsync() {
			if (request != null) {
				this.request.Abort();
			}
		}

		public bool IsBusy {
			get {
				if (this.request != null) {
					// With no request at all, the client counts as not busy.
					return !this.request.HaveResponse;
				}
				return false;
			}
		}

		public void ResponseReceivedCallback(IAsyncResult asynchronousResult) {
			ServiceClientOperationEventArgs args = new ServiceClientOperationEventArgs();

			EventHandler<ServiceClientOperationEventArgs> customCompletedEvent = null;
			try {
				WebRequestCustomResponseEvent ev = (WebRequestCustomResponseEvent) asynchronousResult.AsyncState;

				HttpWebRequest asynchronousRequest = (HttpWebRequest)ev.Request;
				customCompletedEvent = ev.CustomCompletedEvent;
				using (HttpWebResponse responseObject = asynchronousRequest.EndGetResponse(asynchronousResult) as HttpWebResponse) {
					using (StreamReader reader = new StreamReader(responseObject.GetResponseStream())) {
						args.Response = reader.ReadToEnd();
					}
				}
			} catch (WebException ex) {
				// Aborting through CancelAsync shows up here as RequestCanceled and is reported as
				// Canceled rather than as Error.
				if (ex.Status == WebExceptionStatus.RequestCanceled) {
					args.Canceled = true;
				} else {
					args.Error = ex;
				}
			} catch (InvalidOperationException ex) {
				args.Error = ex;
			} catch (IOException ex) {
				args.Error = ex;
			}

			// Caught failures also reach the handler, so subscribers should check Error and
			// Canceled before reading Response.
			if (customCompletedEvent != null) {
				customCompletedEvent(this, args);
			}
		}
	}
}
