/*
 * Fetches a user's weekly challenge with an HTTP GET, sending the caller's hash as the
 * Authorization header and passing the request and the WeeklyChallengeRetrieved event to the base
 * class callback.
 */
using System;
using System.Text;
using System.Net;
using System.Windows;
using WP7ServiceFramework.ClientBase.ServiceClient;
using WP7ServiceFramework.ClientBase.ServiceClientBase;

namespace WeeklyChallengeServiceClient.ServiceClient
{
    public class WeeklyChallengeClient : ServiceClientBase
    {
        public event EventHandler<ServiceClientOperationEventArgs> WeeklyChallengeRetrieved;

        public WeeklyChallengeClient(Uri baseUri)
            : base(baseUri)
        {
        }

        public void GetWeeklyChallengeAsync(Guid userId, string hash)
        {
            Uri serviceURI = new Uri(CreateURIGetWeeklyChallenge(userId));

            this.request = WebRequest.Create(serviceURI) as HttpWebRequest;
            this.request.Method = "GET";
            // The hash is sent unchanged as the Authorization header value.
            this.request.Headers[HttpRequestHeader.Authorization] = hash;
            request.AllowReadStreamBuffering = true;

            // The event's handler list is captured now, so handlers added after this call are not
            // part of this request's state.
            request.BeginGetResponse(new AsyncCallback(ResponseReceivedCallback),
                new WebRequestCustomResponseEvent() { Request = this.request, CustomCompletedEvent = WeeklyChallengeRetrieved });
        }

        private string CreateURIGetWeeklyChallenge(Guid userId)
        {
            StringBuilder serviceUri = new StringBuilder(this.baseUri.AbsoluteUri);

            // AbsoluteUri keeps any trailing slash, so a base ending in '/' yields '//cotw'.
            serviceUri.AppendFormat("/cotw/?uid={0}", userId);

            return serviceUri.ToString();
        }
    }
}
