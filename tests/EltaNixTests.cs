/*
 * Runs the client service proxies against an in-process ServicesListener on a free local port, one
 * listener per test. Each call goes through Call, which subscribes to the proxy's completion
 * event, starts the asynchronous request and waits for the event, so every step finishes before
 * the next starts. The tests cover the player's id, the full life of a session, queued and direct
 * messages, friends, leaderboard submission, arguments refused before any request, and the errors
 * for no server, cancellation and timeout against a listener that never answers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using EltaNix.Multiplayer.Client;
using EltaNix.Multiplayer.DataObjects;
using EltaNix.Multiplayer.DataObjects.Friends;
using EltaNix.Multiplayer.DataObjects.Leaderboards;
using EltaNix.Multiplayer.DataObjects.Messaging;
using EltaNix.Multiplayer.DataObjects.Multiplayer;
using EltaNix.Multiplayer.Proxies;
using GameServer;
using Xunit;

namespace Tests
{
    // Part 001's proxies against the GameServer stand-in.
    public class EltaNixTests : IDisposable
    {
        /// <summary>
        /// Title id passed wherever a request is scoped to the title: session creation, session
        /// summaries, messages and leaderboards.
        /// </summary>
        private const uint TitleId = 1297290162;

        private readonly ServicesListener _server;
        private readonly Uri _services;
        private readonly MultiplayerServiceProxy _multiplayer;

        /// <summary>
        /// xUnit builds the class once per test, so every test gets a new listener on its own port,
        /// and Dispose stops it afterwards.
        /// </summary>
        public EltaNixTests()
        {
            int port = ServicesTests.FreePort();
            _server = new ServicesListener(port);
            _server.Start();
            _services = new Uri("http://127.0.0.1:" + port);
            // Both service addresses of the proxy point at the same listener.
            _multiplayer = new MultiplayerServiceProxy(_services, _services);
        }

        public void Dispose()
        {
            _server.Stop();
        }

        /// <summary>
        /// Subscribes, starts the request and blocks in ServicesTests.Wait until the event arrives;
        /// any Error in the answer fails the test at once.
        /// </summary>
        private static T Call<T>(Action<EventHandler<T>> subscribe, Action start) where T : MultiplayerEventArgs
        {
            T answer = ServicesTests.Wait(subscribe, start);
            Assert.Null(answer.Error);
            return answer;
        }

        /// <summary>
        /// The signed-in player's id and gamertag, fetched anew from the server on each call.
        /// </summary>
        private UserClaims Me()
        {
            return Call<UserClaimsEventArgs>(h => _multiplayer.PlayerXuidRetrieved += h, () => _multiplayer.GetXuidAsync()).UserClaims;
        }

        /// <summary>
        /// Creates a session for up to 4 players titled "Race", then adds each given player at
        /// their seat, waiting for each add before the next.
        /// </summary>
        private string CreateSession(params Player[] players)
        {
            string id = Call<MultiplayerSessionEventArgs>(h => _multiplayer.MultiplayerSessionCreated += h,
                () => _multiplayer.CreateMultiplayerSessionAsync(TitleId, 4, displayName: new OptionalParam<string>("Race"))).GameSession.SessionId;
            foreach (Player player in players)
            {
                Call<PlayerEventArgs>(h => _multiplayer.PlayerAddedToSession += h, () => _multiplayer.AddPlayerToSessionAsync(id, player.Xuid, player.Gamertag, player.SeatIndex));
            }
            return id;
        }

        private GameSession Retrieve(string id)
        {
            return Call<MultiplayerSessionEventArgs>(h => _multiplayer.MultiplayerSessionRetrieved += h, () => _multiplayer.RetrieveMultiplayerSessionAsync(id)).GameSession;
        }

        [Fact]
        public void ThePlayerIdComesFromThePartnerTokenAndStaysTheSame()
        {
            UserClaims me = Me();

            Assert.False(string.IsNullOrEmpty(me.Gamertag));
            Assert.NotEqual(0UL, me.Xuid);
            // A second request must return the same id as the first.
            Assert.Equal(me.Xuid, Me().Xuid);
        }

        [Fact]
        public void ASessionIsCreatedJoinedUpdatedListedAndLeft()
        {
            UserClaims me = Me();
            string id = CreateSession(new Player { Xuid = me.Xuid, Gamertag = me.Gamertag, SeatIndex = 1 });
            // Closing the session must be seen when it is read back below.
            Call<MultiplayerSessionEventArgs>(h => _multiplayer.MultiplayerSessionUpdated += h, () => _multiplayer.UpdateMultiplayerSessionAsync(id, isClosed: true));
            Call<MultiplayerEventArgs>(h => _multiplayer.ResultsPosted += h,
                () => _multiplayer.PostResultsAsync(id, new[] { new GameResultParams { Xuid = me.Xuid, Outcome = Outcome.Win, Score = 10 } }));

            GameSession session = Retrieve(id);
            Assert.Equal("Race", session.DisplayName);
            Assert.Equal(4, session.MaxPlayers);
            Assert.True(session.IsClosed);
            Player player = Assert.Single(session.Roster);
            Assert.Equal(me.Xuid, player.Xuid);
            Assert.Equal(1, player.SeatIndex);
            // The player belongs to just this one session, so exactly one summary comes back for
            // them.
            GameSessionSummary[] summaries = Call<SessionsSummaryEventArgs>(h => _multiplayer.SessionsSummaryRetrieved += h,
                () => _multiplayer.GetSessionsSummaryForUserAsync(me.Xuid, TitleId)).SessionSummaries;
            Assert.Equal(id, Assert.Single(summaries).SessionId);

            Call<MultiplayerEventArgs>(h => _multiplayer.PlayerRemovedFromSession += h, () => _multiplayer.RemovePlayerFromSessionAsync(id, me.Xuid));
            // After removal the player is either gone from the roster or no longer marked as in
            // the session; a null roster counts as empty.
            Assert.DoesNotContain(Retrieve(id).Roster ?? new Player[0], p => p.Xuid == me.Xuid && p.IsCurrentlyInSession);
        }

        [Fact]
        public void QueueMessagesAreNumberedReadAndDeletedAndMessagesGoFromOutboxToInbox()
        {
            UserClaims me = Me();
            string id = CreateSession();
            // Two one-byte messages, 1 then 2, are posted to queue 2 of a session with no players.
            foreach (byte move in new byte[] { 1, 2 })
            {
                Call<GameMessageEventArgs>(h => _multiplayer.GameMessagePosted += h,
                    () => _multiplayer.PostMessageToQueueAsync(id, 2, me.Xuid, new OptionalParam<byte[]>(new[] { move })));
            }
            GameMessage[] queue = Call<GameMessagesEventArgs>(h => _multiplayer.GameMessagesRetrieved += h, () => _multiplayer.GetMessagesInQueueAsync(id, 2)).GameMessages;
            Assert.Equal(new byte[] { 1, 2 }, queue.Select(m => m.Data[0]));
            // Messages come back in posting order with increasing sequence numbers.
            Assert.True(queue[0].SequenceNumber < queue[1].SequenceNumber);
            // Deleting by the first message's sequence number leaves only the message carrying 2.
            Call<MultiplayerEventArgs>(h => _multiplayer.GameMessageDeleted += h, () => _multiplayer.DeleteMessagesFromQueueAsync(id, 2, queue[0].SequenceNumber));
            queue = Call<GameMessagesEventArgs>(h => _multiplayer.GameMessagesRetrieved += h, () => _multiplayer.GetMessagesInQueueAsync(id, 2)).GameMessages;
            Assert.Equal(2, Assert.Single(queue).Data[0]);

            MessageServiceProxy messages = new MessageServiceProxy(_services, _services);
            // Another player's id, one above ours; the message is addressed to it, and its inbox
            // is read by that id.
            ulong rival = me.Xuid + 1;
            Message sent = new Message
            {
                Header = new MessageHeader { Recipients = new[] { new MessageRecipient { UserId = rival.ToString(), UserType = UserType.Xuid } }, TitleId = TitleId },
                Body = new MessageBody { MessageText = new Dictionary<string, string> { { "en-US", "Rematch?" } } }
            };
            Call<MultiplayerEventArgs>(h => messages.MessageSent += h, () => messages.SendMessageAsync(me.Xuid, sent));
            Message outbox = Assert.Single(Call<MessageResultsEventArgs>(h => messages.OutboxMessagesRetrieved += h, () => messages.GetOutboxMessagesAsync(me.Xuid)).MessageResults.Results);
            Message inbox = Assert.Single(Call<MessageResultsEventArgs>(h => messages.InboxMessagesRetrieved += h, () => messages.GetInboxMessagesAsync(rival)).MessageResults.Results);
            Assert.Equal("Rematch?", inbox.Body.MessageText["en-US"]);
            // The outbox copy and the inbox copy share one header id.
            Assert.Equal(outbox.Header.Id, inbox.Header.Id);
            Call<MultiplayerEventArgs>(h => messages.MessageDeleted += h, () => messages.DeleteMessageAsync(rival, inbox.Header.Id));
            Assert.Empty(Call<MessageResultsEventArgs>(h => messages.InboxMessagesRetrieved += h, () => messages.GetInboxMessagesAsync(rival)).MessageResults.Results);
        }

        [Fact]
        public void FriendsAreTheOtherPlayersSeen()
        {
            UserClaims me = Me();
            // The session holds only the rival; the test expects that player to be returned as the
            // one friend.
            CreateSession(new Player { Xuid = me.Xuid + 1, Gamertag = "Rival" });
            FriendsProxy friends = new FriendsProxy(_services, _services);

            Friend friend = Assert.Single(Call<FriendsRetrievedEventArgs>(h => friends.FriendsRetrieved += h,
                () => friends.GetFriendsAsync(me.Xuid, FriendsView.richPresence)).FriendsForUser.Friends);
            Assert.Equal("Rival", friend.Gamertag);
        }

        [Fact]
        public void ALeaderboardResultIsSubmittedOnceForEachVerb()
        {
            UserClaims me = Me();
            LeaderboardsServiceProxy leaderboards = new LeaderboardsServiceProxy(_services, _services);
            // One ranking holding a max aggregation of a 64-bit value, sent as the string "123".
            Ranking best = new Ranking
            {
                Aggregations = new KeyValuePair<AggregationVerb, Aggregation[]>(AggregationVerb.max, new[] { new Aggregation { AttributeId = 1, Type = RankDataType.int64, Value = "123" } })
            };

            Call<MultiplayerEventArgs>(h => leaderboards.LeaderboardResultsSubmitted += h, () => leaderboards.SubmitLeaderboardResultsAsync(TitleId, 1, me.Xuid, new[] { best }));
            // Two rankings with the same verb in one call are refused with an ArgumentException
            // thrown by the call itself, before any event.
            Assert.Throws<ArgumentException>(() => leaderboards.SubmitLeaderboardResultsAsync(TitleId, 1, me.Xuid, new[] { best, best }));
        }

        [Fact]
        public void ValuesOutsideTheLimitsAreRefusedBeforeAnyRequest()
        {
            // A session for 1 player is refused.
            Assert.Throws<ArgumentException>(() => _multiplayer.CreateMultiplayerSessionAsync(TitleId, 1));
            // Queue index 4 is refused, where queue 2 was accepted above.
            Assert.Throws<ArgumentException>(() => _multiplayer.GetMessagesInQueueAsync("s", 4));
        }

        [Fact]
        public void NoServerListeningGivesTheRequestsError()
        {
            // A free port with nothing listening, so the connection is refused.
            Uri dead = new Uri("http://127.0.0.1:" + ServicesTests.FreePort());
            FriendsProxy friends = new FriendsProxy(dead, dead);

            UserClaimsEventArgs answer = ServicesTests.Wait<UserClaimsEventArgs>(h => friends.PlayerXuidRetrieved += h, () => friends.GetXuidAsync());
            MultiplayerException error = Assert.IsType<MultiplayerException>(answer.Error);
            // The proxy wraps the transport's WebException in a MultiplayerException reported
            // through the event, not thrown.
            Assert.IsType<WebException>(error.InnerException);
        }

        [Fact]
        public void CancellingARequestInFlightReportsItCanceled()
        {
            // Accepts connections but never answers, so the request stays open until it is
            // cancelled.
            TcpListener silent = new TcpListener(IPAddress.Loopback, 0);
            silent.Start();
            Uri uri = new Uri("http://127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port);
            FriendsProxy friends = new FriendsProxy(uri, uri);
            CancelToken token = new CancelToken();

            UserClaimsEventArgs answer = ServicesTests.Wait<UserClaimsEventArgs>(h => friends.PlayerXuidRetrieved += h, () =>
            {
                friends.GetXuidAsync(cancelToken: token);
                // Blocks until the client's request connects, then closes that connection once
                // cancellation has been requested.
                using (silent.AcceptTcpClient())
                {
                    // The request is out: give the client the moment it takes to register its abort with the token.
                    Thread.Sleep(200);
                    token.RequestCancellation();
                }
            });
            silent.Stop();

            // A cancelled request reports Canceled without an Error.
            Assert.True(answer.Canceled);
            Assert.Null(answer.Error);
        }
    }

    // Its own class, so that its 30 s wait runs beside the other tests.
    public class EltaNixTimeoutTests
    {
        [Fact]
        public void ARequestWithNoAnswerGivesUpAfterItsTimeout()
        {
            TcpListener silent = new TcpListener(IPAddress.Loopback, 0);
            silent.Start();
            Uri uri = new Uri("http://127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port);
            FriendsProxy friends = new FriendsProxy(uri, uri);

            // The extra argument to Wait gives the request room for its own timeout to fire before
            // Wait gives up.
            UserClaimsEventArgs answer = ServicesTests.Wait<UserClaimsEventArgs>(h => friends.PlayerXuidRetrieved += h, () => friends.GetXuidAsync(), 40000);
            silent.Stop();

            // A request with no answer ends in a MultiplayerException wrapping a TimeoutException.
            Assert.IsType<TimeoutException>(Assert.IsType<MultiplayerException>(answer.Error).InnerException);
        }
    }
}
