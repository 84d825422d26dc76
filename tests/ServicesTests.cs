/*
 * Each test starts its own ServicesListener on a fresh loopback port and drives the real clients
 * through their event-based async calls, blocking on the first event with a timeout. Score
 * submissions go through static serial queues, so the tests trigger those queues themselves and
 * poll them until a player's tasks have left. Failure cases aim the clients at a port with nothing
 * listening, or at a listener that answers with an HTML page.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using AsyncTasks;
using GameServer;
using GlobalScores.Exceptions;
using GlobalScores.ScoreRetrieval;
using GlobalScores.ScoreSubmission;
using GuidRetriever;
using WeeklyChallenge;
using WeeklyChallenge.Exceptions;
using WP7ServiceFramework.DataTypes;
using Xunit;

namespace Tests
{
    // The player-id, weekly-challenge and scores clients (parts 006, 007, 009) against the GameServer stand-in.
    // One class: the score submission queues are process-wide, so these tests must not run in parallel, neither with
    // each other nor with the game's (its standings are submitted through them too).
    [Collection("Game")]
    public class ServicesTests : IDisposable
    {
        /// <summary>
        /// One timeout, used by every event wait, queue poll and synchronization wait below.
        /// </summary>
        private const int WaitMilliseconds = 10000;

        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own port and server,
        /// and Dispose stops that server.
        /// </summary>
        private readonly int _port = FreePort();
        private readonly ServicesListener _server;

        public ServicesTests()
        {
            _server = new ServicesListener(_port);
            _server.Start();
        }

        public void Dispose()
        {
            _server.Stop();
        }

        /// <summary>
        /// A port of 0 means this test's own server; any other port lets a test aim a client at a
        /// dead or fake endpoint.
        /// </summary>
        private Uri Service(string name, int port = 0)
        {
            return new Uri("http://127.0.0.1:" + (port == 0 ? _port : port) + "/" + name);
        }

        /// <summary>
        /// Binding to port 0 lets the OS pick an unused loopback port; the listener is stopped at
        /// once, so nothing listens there when the number is returned.
        /// </summary>
        internal static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// The handler is attached before start runs, so an answer raised quickly or synchronously
        /// is not lost. TrySetResult keeps only the first event, and asynchronous continuations
        /// keep the waiting thread off the thread that raised it.
        /// </summary>
        internal static T Wait<T>(Action<EventHandler<T>> subscribe, Action start, int milliseconds = WaitMilliseconds)
        {
            TaskCompletionSource<T> done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            subscribe((sender, e) => done.TrySetResult(e));
            start();
            Assert.True(done.Task.Wait(milliseconds), "no answer in time");
            return done.Task.Result;
        }

        // Sends the submission even when the submitter itself does not start the queues
        // (it does only when NetworkInterface.GetIsNetworkAvailable() is true), and waits until it has left them.
        private void SubmitAndSend(ChickenGuid player, Action<GlobalScoreSubmitter> submit)
        {
            submit(new GlobalScoreSubmitter(Service("GlobalScores"), player));
            // Synchronize is expected to run the queues even when the submitter did not start
            // them.
            GlobalScoreSubmitter.Synchronize();
            // The queues are polled instead of relying on Synchronize having finished by the time
            // it returns.
            Assert.True(SpinWait.SpinUntil(() => !IsPending(player), WaitMilliseconds), "score not sent in time");
        }

        /// <summary>
        /// Both queues are searched, because global and challenge-of-the-week submissions are
        /// queued separately; every task state is cast to GlobalScoreSubmissionData.
        /// </summary>
        internal static bool IsPending(ChickenGuid player)
        {
            return SerialPendingAsyncTasks<SubmitGlobalScoreTask>.Instance.Select(t => t.State)
                .Concat(SerialPendingAsyncTasks<SubmitCotWScoreTask>.Instance.Select(t => t.State))
                .Any(state => ((GlobalScoreSubmissionData)state).UserId == player);
        }

        /// <summary>
        /// A fresh random id keeps each test's players apart in the shared queues and in the
        /// rankings.
        /// </summary>
        private static ChickenGuid NewPlayer()
        {
            return new ChickenGuid { Guid = Guid.NewGuid() };
        }

        private GuidRetrievedEventArgs GetGuid(Uri uri)
        {
            GuidRetriever.GuidRetriever retriever = new GuidRetriever.GuidRetriever(uri);
            return Wait<GuidRetrievedEventArgs>(h => retriever.GuidRetrieved += h, retriever.GetGuidAsync);
        }

        private WeeklyChallengeRetrievedEventArgs GetWeeklyChallenge(Uri uri)
        {
            WeeklyChallengeRetriever retriever = new WeeklyChallengeRetriever(uri, NewPlayer());
            return Wait<WeeklyChallengeRetrievedEventArgs>(h => retriever.WeeklyChallengeRetrieved += h, retriever.GetWeeklyChallengeAsync);
        }

        /// <summary>
        /// The error comes back through out rather than being asserted, so the failure tests can
        /// inspect its type and inner exception.
        /// </summary>
        private GlobalScoresResponse GetGlobalScores(Uri uri, ChickenGuid player, Action<GlobalScoresRetriever> request, out Exception error)
        {
            GlobalScoresRetriever retriever = new GlobalScoresRetriever(uri) { UserId = player };
            GlobalScoresRetrievedEventArgs e = Wait<GlobalScoresRetrievedEventArgs>(h => retriever.GlobalScoresRetrieved += h, () => request(retriever));
            error = e.Error;
            return e.GlobalScoresResponse;
        }

        /// <summary>
        /// Unlike GetGlobalScores, this helper asserts success itself, because only the success
        /// tests use it.
        /// </summary>
        private CotWScoresResponse GetCotWScores(ChickenGuid player, Action<GlobalScoresRetriever> request)
        {
            GlobalScoresRetriever retriever = new GlobalScoresRetriever(Service("GlobalScores")) { UserId = player };
            CotWScoresRetrievedEventArgs e = Wait<CotWScoresRetrievedEventArgs>(h => retriever.CotWScoresRetrieved += h, () => request(retriever));
            Assert.Null(e.Error);
            return e.CotWScoresReponse;
        }

        [Fact]
        public void EachPlayerIdRequestGivesANewId()
        {
            GuidRetrievedEventArgs first = GetGuid(Service("GuidService"));
            GuidRetrievedEventArgs second = GetGuid(Service("GuidService"));

            Assert.Null(first.Error);
            Assert.NotEqual(Guid.Empty, first.ChickenGuid.Guid);
            Assert.NotEqual(first.ChickenGuid.Guid, second.ChickenGuid.Guid);
        }

        [Fact]
        public void TheWeeklyChallengeComesWithItsConfiguration()
        {
            WeeklyChallengeRetrievedEventArgs e = GetWeeklyChallenge(Service("WeeklyChallenge"));

            Assert.Null(e.Error);
            Assert.True(e.HasChallenge);
            Assert.True(e.WeeklyChallenge.RemainingTime > TimeSpan.Zero);
            Assert.Equal("ChallengeOfTheWeekConfig", XDocument.Parse(e.WeeklyChallenge.ConfigXml).Root.Name.LocalName);
        }

        [Fact]
        public void GlobalScoresAreSubmittedAndReadBackByPageAndAroundThePlayer()
        {
            const int Physics = 3;
            ChickenGuid[] players = { NewPlayer(), NewPlayer(), NewPlayer() };
            long[] scores = { 200, 900, 500 };
            // An arbitrary eight-byte payload, checked later to come back unchanged.
            byte[] blob = { 5, 0, 0, 0, 60, 0, 0, 0 };
            for (int i = 0; i < players.Length; i++)
            {
                // The lambda captures the loop variable i, but SubmitAndSend calls it before the
                // loop moves on, so it reads the current score.
                SubmitAndSend(players[i], s => s.SubmitGlobalScoreAsync(Physics, scores[i], blob));
            }

            Exception error;
            // Page size 2, page 1: the scores rank as 900, 500, 200, so the first page holds 900
            // and 500, and TotalRecords still counts all three.
            GlobalScoresResponse firstPage = GetGlobalScores(Service("GlobalScores"), players[0], r => r.GetGlobalScoresAsync(Physics, 2, 1), out error);
            Assert.Null(error);
            Assert.Equal(new long[] { 900, 500 }, firstPage.GlobalScores.Select(s => s.Score));
            Assert.Equal(new[] { players[1].Guid, players[2].Guid }, firstPage.GlobalScores.Select(s => s.UserId.Guid));
            Assert.Equal(3, firstPage.TotalRecords);
            Assert.Equal(blob, firstPage.GlobalScores[0].Blob);

            // Pivoting on players[0] (rank 3) with page size 2 gives page (3 - 1) / 2 + 1 = 2,
            // which holds only that player.
            GlobalScoresResponse aroundPlayer = GetGlobalScores(Service("GlobalScores"), players[0], r => r.GetGlobalScoresWithPivotUserAsync(players[0], Physics, 2), out error);
            Assert.Null(error);
            Assert.Equal(2, aroundPlayer.PageNumber);
            GlobalScore own = Assert.Single(aroundPlayer.GlobalScores);
            Assert.Equal(players[0].Guid, own.UserId.Guid);
            Assert.Equal(3, own.Rank);
        }

        [Fact]
        public void ChallengeOfTheWeekScoresAreSubmittedAndReadBackByPageAndAroundThePlayer()
        {
            // The challenge id is read from the server's current challenge, so the submissions go
            // to the challenge that the server lists.
            int challengeId = GetWeeklyChallenge(Service("WeeklyChallenge")).WeeklyChallenge.ChallengeId;
            ChickenGuid first = NewPlayer();
            ChickenGuid second = NewPlayer();
            byte[] blob = { 2, 0, 0, 0, 30, 0, 0, 0 };
            SubmitAndSend(first, s => s.SubmitCotWScoreAsync(challengeId, 300, blob));
            SubmitAndSend(second, s => s.SubmitCotWScoreAsync(challengeId, 700, blob));

            // Ten per page leaves both scores on page 1, highest first.
            CotWScoresResponse page = GetCotWScores(first, r => r.GetCotWScoresAsync(10, 1));
            Assert.Equal(new long[] { 700, 300 }, page.CotWScores.Select(s => s.Score));
            Assert.All(page.CotWScores, s => Assert.Equal(challengeId, s.CotWId));

            // With one score per page, the first player (rank 2 of 2) is alone on page 2.
            CotWScoresResponse aroundPlayer = GetCotWScores(first, r => r.GetCotWScoresWithPivotUserAsync(first, 1));
            Assert.Equal(2, aroundPlayer.PageNumber);
            Assert.Equal(first.Guid, Assert.Single(aroundPlayer.CotWScores).UserId.Guid);
        }

        [Fact]
        public void NoServerListeningGivesRetrievalErrors()
        {
            // A port that was just freed has nothing listening, so every request fails to connect.
            int deadPort = FreePort();

            Assert.IsType<GuidRetrievalException>(GetGuid(Service("GuidService", deadPort)).Error);
            Assert.IsType<WeeklyChallengeRetrievalException>(GetWeeklyChallenge(Service("WeeklyChallenge", deadPort)).Error);
            Exception error;
            GetGlobalScores(Service("GlobalScores", deadPort), NewPlayer(), r => r.GetGlobalScoresAsync(0, 10, 1), out error);
            Assert.IsType<GlobalScoresRetrievalException>(error);
            // The connection failure reaches the caller wrapped, with the WebException as its
            // cause.
            Assert.IsType<WebException>(error.InnerException);
        }

        [Fact]
        public void AnAnswerThatDoesNotParseGivesParseErrors()
        {
            // This listener imitates a sign-in portal: it answers any path with the same HTML page
            // instead of the services' data.
            int port = FreePort();
            HttpListener portal = new HttpListener();
            portal.Prefixes.Add("http://127.0.0.1:" + port + "/");
            portal.Start();
            Task.Run(() =>
            {
                // Exactly three requests are answered, one for each client called below; after
                // that the background loop ends.
                for (int i = 0; i < 3; i++)
                {
                    HttpListenerResponse response = portal.GetContext().Response;
                    byte[] page = System.Text.Encoding.UTF8.GetBytes("<html><body>Sign in to the network</body></html>");
                    response.OutputStream.Write(page, 0, page.Length);
                    response.Close();
                }
            });

            try
            {
                Assert.IsType<GuidDeserializationException>(GetGuid(Service("GuidService", port)).Error);
                Assert.IsType<WeeklyChallengeParseException>(GetWeeklyChallenge(Service("WeeklyChallenge", port)).Error);
                Exception error;
                GetGlobalScores(Service("GlobalScores", port), NewPlayer(), r => r.GetGlobalScoresAsync(0, 10, 1), out error);
                Assert.IsType<GlobalScoresRetrievalException>(error);
                // The HTML body fails deserialization, and the failure is wrapped the same way as
                // a connection error.
                Assert.IsType<SerializationException>(error.InnerException);
            }
            finally
            {
                // Closing releases the port and ends a GetContext still waiting if fewer than
                // three requests arrived.
                portal.Close();
            }
        }

        [Fact]
        public void ASubmissionThatCouldNotBeSentStaysPendingAndTheQueueKeepsTheNewestTen()
        {
            Uri deadService = Service("GlobalScores", FreePort());
            GlobalScoreSubmitter submitter = new GlobalScoreSubmitter(deadService, NewPlayer());
            // Eleven submissions, to leaderboards 100 through 110, all to a service that cannot be
            // reached.
            for (int leaderboard = 100; leaderboard <= 110; leaderboard++)
            {
                submitter.SubmitGlobalScoreAsync(leaderboard, 10, new byte[8]);
            }
            // The completion event is awaited instead of polling, because these tasks never leave
            // the queue.
            ManualResetEventSlim synchronized = new ManualResetEventSlim();
            EventHandler handler = (sender, e) => synchronized.Set();
            GlobalScoreSubmitter.SynchronizationComplete += handler;
            GlobalScoreSubmitter.Synchronize();
            Assert.True(synchronized.Wait(WaitMilliseconds), "queues not run in time");
            // The event is static, so the handler is removed to keep it from firing in later
            // tests.
            GlobalScoreSubmitter.SynchronizationComplete -= handler;

            // Only tasks for this dead service are counted, so submissions left by other tests or
            // by the game do not interfere.
            int[] pending = SerialPendingAsyncTasks<SubmitGlobalScoreTask>.Instance
                .Select(t => (GlobalScoreSubmissionData)t.State)
                .Where(d => d.Uri == deadService)
                .Select(d => d.LeaderboardId)
                .ToArray();
            // The expected result is 101 through 110: the oldest submission, 100, is dropped, and
            // the ten newest stay pending in order.
            Assert.Equal(Enumerable.Range(101, 10), pending);
        }
    }
}
