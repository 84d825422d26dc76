/*
 * Carries the outcome of a finished request: the response text, an error, or a cancellation flag.
 */
using System;

namespace WP7ServiceFramework.ClientBase.ServiceClient {
	public class ServiceClientOperationEventArgs : EventArgs {
		public Exception Error { get; set; }
		public bool Canceled { get; set; }
		public string Response { get; set; }
	}
}
