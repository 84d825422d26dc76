/*
 * Sends leaderboard queries and score submissions over HTTP and reports each outcome through one
 * of four events. Each public method builds a URL from baseUri with a CreateURI helper, stores a
 * new HttpWebRequest in the request field, puts the caller-supplied hash in the Authorization
 * header, and starts the asynchronous call. Queries go straight to BeginGetResponse. Submissions
 * first go through BeginGetRequestStream, where RequestStreamCallback writes the blob as the POST
 * body and then starts the response. Callbacks take their request from the state object, not from
 * the request field, which the next call overwrites.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using WP7ServiceFramework.ClientBase.ServiceClient;
using WP7ServiceFramework.ClientBase.ServiceClientBase;

namespace GlobalScoresServiceClient.ServiceClient
{
    public class GlobalScoresClient : ServiceClientBase 
    {
        /// <summary>
        /// Carries a pending POST and its body from a submit method to RequestStreamCallback. Being
        /// a struct, it is boxed into AsyncState and unboxed by the cast there.
        /// </summary>
        private struct UserState
        {
            public HttpWebRequest WebRequest { get; set; }
            public byte[] Blob { get; set; }
        }

        public event EventHandler<ServiceClientOperationEventArgs> GlobalScoresRetrieved;
        public event EventHandler<ServiceClientOperationEventArgs> GlobalScoreSubmitted;
        public event EventHandler<ServiceClientOperationEventArgs> CotWScoresRetrieved;
        public event EventHandler<ServiceClientOperationEventArgs> CotWScoreSubmitted;

        public GlobalScoresClient(Uri baseUri) : base(baseUri) { }

        public void GetGlobalScoresAsync(Guid userId, 
                                         int leaderboardId, 
                                         int pageSize,
                                         int pageNo,
                                         string hash)
        {
            var uri = new Uri(CreateURIGetGlobalScores(userId, leaderboardId, pageSize, pageNo));
            request = WebRequest.Create(uri) as HttpWebRequest;
            request.Method = "GET";
            // The hash is not computed here. The caller supplies it, for example from
            // GlobalScoresMessageHasher.ComputeHashGetGlobalScores built from the same userId,
            // leaderboardId, pageSize and pageNo.
            request.Headers[HttpRequestHeader.Authorization] = hash;
            request.AllowReadStreamBuffering = true;

            // The state object hands ResponseReceivedCallback this request and the event to raise,
            // independent of the request field that a later call replaces.
            request.BeginGetResponse(ResponseReceivedCallback,
                                     new WebRequestCustomResponseEvent { Request = request, CustomCompletedEvent = GlobalScoresRetrieved });
        }

        public void GetGlobalScoresWithPivotUserAsync(Guid userId,
                                         int leaderboardId,
                                         Guid pivotUserId,
                                         int pageSize,
                                         string hash)
        {
            var uri = new Uri(CreateURIGetGlobalScoresWithPivotUser(userId, leaderboardId, pivotUserId, pageSize));
            request = WebRequest.Create(uri) as HttpWebRequest;
            request.Method = "GET";
            request.Headers[HttpRequestHeader.Authorization] = hash;
            request.AllowReadStreamBuffering = true;

            // Pivot queries raise the same GlobalScoresRetrieved event as paged queries, so a
            // handler cannot tell them apart by the event alone.
            request.BeginGetResponse(ResponseReceivedCallback,
                                     new WebRequestCustomResponseEvent { Request = request, CustomCompletedEvent = GlobalScoresRetrieved });
        }

        public void GetCotWScoresAsync(Guid userId,
                                       int pageSize,
                                       int pageNo,
                                       string hash)
        {
            var uri = new Uri(CreateURIGetCotWScores(userId, pageSize, pageNo));
            request = WebRequest.Create(uri) as HttpWebRequest;
            request.Method = "GET";
            request.Headers[HttpRequestHeader.Authorization] = hash;
            request.AllowReadStreamBuffering = true;

            request.BeginGetResponse(ResponseReceivedCallback,
                                     new WebRequestCustomResponseEvent { Request = request, CustomCompletedEvent = CotWScoresRetrieved });
        }

        public void GetCotWScoresWithPivotUserAsync(Guid userId,
                                        Guid pivotUserId,
                                        int pageSize,
                                        string hash)
        {
            var uri = new Uri(CreateURIGetCotWScoresWithPivotUser(userId, pivotUserId, pageSize));
            request = WebRequest.Create(uri) as HttpWebRequest;
            request.Method = "GET";
            request.Headers[HttpRequestHeader.Authorization] = hash;
            request.AllowReadStreamBuffering = true;

            request.BeginGetResponse(ResponseReceivedCallback,
                                     new WebRequestCustomResponseEvent { Request = request, CustomCompletedEvent = CotWScoresRetrieved });
        }

        /// <summary>
        /// The parameter order here is leaderboardId then userId, the reverse of
        /// GlobalScoresMessageHasher.ComputeHashSubmitScore. The blob travels as the body, not in
        /// the URL.
        /// </summary>
        public void SubmitScoreAsync(int leaderboardId,
                                     Guid userId,
                                     long score,
                                     byte[] blob,
                                     string hash)
        {
            var uri = new Uri(CreateURISubmitScore(userId, leaderboardId, score));
            request = WebRequest.Create(uri) as HttpWebRequest;
            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded";
            request.Headers[HttpRequestHeader.Authorization] = hash;
            request.AllowReadStreamBuffering = true;

            // No response is requested yet. GetRequestStreamCallback writes the blob first and
            // then starts the response, with GlobalScoreSubmitted as the event.
            request.BeginGetRequestStream(GetRequestStreamCallback, new UserState { WebRequest = request, Blob = blob });
        }

        private void GetRequestStreamCallback(IAsyncResult asyncResult)
        {
            RequestStreamCallback(asyncResult, GlobalScoreSubmitted);
        }

        public void SubmitCotWScoreAsync(int cotWId,
                                         Guid userId,
                                         long score,
                                         byte[] blob,
                                         string hash)
        {
            var uri = new Uri(CreateURISubmitCotWScore(userId, cotWId, score));
            request = WebRequest.Create(uri) as HttpWebRequest;
            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded";
            request.Headers[HttpRequestHeader.Authorization] = hash;
            request.AllowReadStreamBuffering = true;

            // This follows the same flow as SubmitScoreAsync, but the callback chosen here makes
            // both completion and failures raise CotWScoreSubmitted.
            request.BeginGetRequestStream(GetCotWRequestStreamCallback, new UserState { WebRequest = request, Blob = blob });
        }

        private void GetCotWRequestStreamCallback(IAsyncResult asyncResult)
        {
            RequestStreamCallback(asyncResult, CotWScoreSubmitted);
        }

        private void RequestStreamCallback(IAsyncResult asyncResult, EventHandler<ServiceClientOperationEventArgs> ev)
        {
            // AsyncState is always a UserState here, because only the two submit methods pass
            // callbacks that lead to this method.
            var userState = (UserState)asyncResult.AsyncState;
            var currentRequest = userState.WebRequest;
            var blob = userState.Blob;

            var e = new ServiceClientOperationEventArgs();

            try
            {
                // The using block closes the body stream before BeginGetResponse is called on the
                // same request.
                using (var stream = currentRequest.EndGetRequestStream(asyncResult))
                {
                    // The blob must be non-null. Its whole length becomes the body, so an empty
                    // array sends an empty POST.
                    stream.Write(blob, 0, blob.Length);
                }

                currentRequest.BeginGetResponse(ResponseReceivedCallback,
                                         new WebRequestCustomResponseEvent
                                             {
                                                 Request = currentRequest,
                                                 CustomCompletedEvent = ev
                                             });
            }
            catch (WebException wex)
            {
                // A canceled request is reported through Canceled, with Error not set. Any other
                // web failure is reported through Error.
                if (wex.Status == WebExceptionStatus.RequestCanceled)
                {
                    e.Canceled = true;
                }
                else
                {
                    e.Error = wex;
                }

                // Failures here raise the event directly, because ResponseReceivedCallback is
                // never reached. With no subscribers, the failure goes unreported.
                if (ev != null)
                {
                    ev(this, e);
                }
            }
            catch (IOException ioex)
            {
                e.Error = ioex;

                if (ev != null)
                {
                    ev(this, e);
                }
            }
            catch (NotSupportedException nse)
            {
                // NotSupportedException and InvalidOperationException are handled like
                // IOException: Error is set and the event is raised if it has subscribers.
                e.Error = nse;

                if (ev != null)
                {
                    ev(this, e);
                }
            }
            catch (InvalidOperationException ioe)
            {
                e.Error = ioe;

                if (ev != null)
                {
                    ev(this, e);
                }
            }
        }

        private string CreateURIGetGlobalScores(Guid userId,
                                                int leaderboardId,
                                                int pageSize,
                                                int pageNo)
        {
            var sb = new StringBuilder(baseUri.AbsoluteUri);
            sb.Append("/leaderboards/");
            sb.Append(leaderboardId);
            sb.Append("/scores/");
            sb.Append(pageNo);
            sb.AppendFormat("/?uid={0}&ps={1}", userId, pageSize);

            return sb.ToString();
        }
        private string CreateURIGetGlobalScoresWithPivotUser(Guid userId,
                                                int leaderboardId,
                                                Guid pivotUserId,
                                                int pageSize)
        {
            // This yields .../leaderboards/5/scores/pivot/p/?uid=g&ps=20, where p is the pivot
            // user's id, which takes the place of the page number in the path.
            var sb = new StringBuilder(baseUri.AbsoluteUri);
            sb.Append("/leaderboards/");
            sb.Append(leaderboardId);
            sb.Append("/scores/pivot/");
            sb.Append(pivotUserId);
            sb.AppendFormat("/?uid={0}&ps={1}", userId, pageSize);
            return sb.ToString();
        }

        private string CreateURISubmitScore(Guid userId,
                                            int leaderboardId,
                                            long score)
        {
            // For score 1000 this yields .../leaderboards/5/scores/g/1000, with no query string,
            // so the score is carried only in the path.
            var sb = new StringBuilder(baseUri.AbsoluteUri);
            sb.Append("/leaderboards/");
            sb.Append(leaderboardId);
            sb.Append("/scores/");
            sb.AppendFormat("{0}/", userId);
            sb.Append(score);

            return sb.ToString();
        }

        private string CreateURIGetCotWScores(Guid userId,
                                      int pageSize,
                                      int pageNo)
        {
            // Unlike the leaderboard URLs, there is no id segment:
            // .../leaderboards/cotw/scores/1/?uid=g&ps=20.
            var sb = new StringBuilder(baseUri.AbsoluteUri);
            sb.Append("/leaderboards/cotw/scores/");
            sb.Append(pageNo);
            sb.AppendFormat("/?uid={0}&ps={1}", userId, pageSize);

            return sb.ToString();
        }

        private string CreateURIGetCotWScoresWithPivotUser(Guid userId,
                                                          Guid pivotUserId,
                                                          int pageSize)
        {
            var sb = new StringBuilder(baseUri.AbsoluteUri);
            sb.Append("/leaderboards/cotw/scores/pivot/");
            sb.Append(pivotUserId);
            sb.AppendFormat("/?uid={0}&ps={1}", userId, pageSize);
            return sb.ToString();
        }

        private string CreateURISubmitCotWScore(Guid userId,
                                                int cotWId,
                                                long score)
        {
            // cotWId sits where pageNo sits in CreateURIGetCotWScores. With cotWId 7 and score
            // 1000 this yields .../leaderboards/cotw/scores/7/g/1000, which differs from a query
            // by the POST method and the two trailing segments.
            var sb = new StringBuilder(baseUri.AbsoluteUri);
            sb.Append("/leaderboards/cotw/scores/");
            sb.Append(cotWId);
            sb.AppendFormat("/{0}/", userId);
            sb.Append(score);

            return sb.ToString();
        }
    }
}
