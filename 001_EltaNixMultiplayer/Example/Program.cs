// Part 001's calls one after another against the services at the address given on the command line
// (GameServer: dotnet run --project stubs/GameServer -- 8080), printing what comes back.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using EltaNix.Multiplayer.DataObjects;
using EltaNix.Multiplayer.DataObjects.Friends;
using EltaNix.Multiplayer.DataObjects.Leaderboards;
using EltaNix.Multiplayer.DataObjects.Messaging;
using EltaNix.Multiplayer.DataObjects.Multiplayer;
using EltaNix.Multiplayer.Proxies;

namespace EltaNix.Multiplayer.Example
{
    public static class Program
    {
        /// <summary>
        /// Passed when the session is created, when the session summaries are fetched, in the
        /// message header and in the leaderboard submission, so all of these calls concern the same
        /// title.
        /// </summary>
        private const uint TitleId = 1297290162;

        private const int LeaderboardId = 1;

        /// <summary>
        /// Expects the services' base URI as the first argument; with no argument, args[0] throws
        /// IndexOutOfRangeException before any call is made. The steps run strictly one after
        /// another because later calls need the xuid and the session id that earlier calls return.
        /// </summary>
        public static void Main(string[] args)
        {
            Uri services = new Uri(args[0]);
            // Every proxy gets the single command-line address for both of its Uri parameters.
            MultiplayerServiceProxy multiplayer = new MultiplayerServiceProxy(services, services);
            MessageServiceProxy messages = new MessageServiceProxy(services, services);
            FriendsProxy friends = new FriendsProxy(services, services);
            LeaderboardsServiceProxy leaderboards = new LeaderboardsServiceProxy(services, services);

            // The signed-in player's xuid and gamertag; every later call that names a user is made
            // as this player.
            UserClaims me = Wait<UserClaimsEventArgs>(h => multiplayer.PlayerXuidRetrieved += h, () => multiplayer.GetXuidAsync()).UserClaims;
            Console.WriteLine("Player: " + me.Gamertag + " (" + me.Xuid + ")");

            GameSession session = Wait<MultiplayerSessionEventArgs>(h => multiplayer.MultiplayerSessionCreated += h,
                () => multiplayer.CreateMultiplayerSessionAsync(TitleId, 2, displayName: new OptionalParam<string>("Example race"))).GameSession;
            Console.WriteLine("Session created: " + session.SessionId + " \"" + session.DisplayName + "\", " + session.MaxPlayers + " players at most");

            // The rival is made up locally: its xuid is the player's plus one and it sits in seat
            // 1, while the player takes seat 0. For example, a player xuid of 1000 gives the rival
            // 1001.
            Player rival = new Player { Xuid = me.Xuid + 1, Gamertag = "Rival", SeatIndex = 1 };
            foreach (Player player in new[] { new Player { Xuid = me.Xuid, Gamertag = me.Gamertag, SeatIndex = 0 }, rival })
            {
                // Players are added one at a time in seat order, and each add waits for its
                // PlayerAddedToSession event before the next is sent. The gamertag and seat
                // printed are the ones the service sends back.
                Player added = Wait<PlayerEventArgs>(h => multiplayer.PlayerAddedToSession += h,
                    () => multiplayer.AddPlayerToSessionAsync(session.SessionId, player.Xuid, player.Gamertag, player.SeatIndex)).Player;
                Console.WriteLine("Player added: " + added.Gamertag + " in seat " + added.SeatIndex);
            }

            // Posts the UTF-8 bytes of "move 1" to queue 0 as the player; the sequence number
            // printed next is read from the message the service returns.
            GameMessage posted = Wait<GameMessageEventArgs>(h => multiplayer.GameMessagePosted += h,
                () => multiplayer.PostMessageToQueueAsync(session.SessionId, 0, me.Xuid, new OptionalParam<byte[]>(Encoding.UTF8.GetBytes("move 1")))).GameMessage;
            Console.WriteLine("Queue message posted: number " + posted.SequenceNumber);
            // Reads back every message in queue 0, including the one just posted, and decodes each
            // payload as UTF-8 text.
            foreach (GameMessage message in Wait<GameMessagesEventArgs>(h => multiplayer.GameMessagesRetrieved += h,
                () => multiplayer.GetMessagesInQueueAsync(session.SessionId, 0)).GameMessages)
            {
                Console.WriteLine("Queue message " + message.SequenceNumber + " from " + message.SenderXuid + ": " + Encoding.UTF8.GetString(message.Data));
            }

            // The player is recorded as winning with 120 and the rival as losing with 80. The same
            // 120 is the value later submitted to the leaderboard.
            Wait<MultiplayerEventArgs>(h => multiplayer.ResultsPosted += h, () => multiplayer.PostResultsAsync(session.SessionId, new[]
            {
                new GameResultParams { Xuid = me.Xuid, Outcome = Outcome.Win, Score = 120 },
                new GameResultParams { Xuid = rival.Xuid, Outcome = Outcome.Loss, Score = 80 }
            }));
            Console.WriteLine("Results posted");

            // Prints one line per session summary returned for this player and title, with the
            // roster's gamertags joined by commas.
            foreach (GameSessionSummary summary in Wait<SessionsSummaryEventArgs>(h => multiplayer.SessionsSummaryRetrieved += h,
                () => multiplayer.GetSessionsSummaryForUserAsync(me.Xuid, TitleId)).SessionSummaries)
            {
                Console.WriteLine("My session " + summary.SessionId + ": " + string.Join(", ", summary.RosterSummary.Select(p => p.Gamertag)));
            }

            // A title message to the rival, addressed by the rival's xuid written as a string,
            // with its text stored only under the en-US key.
            Message sent = new Message
            {
                Header = new MessageHeader
                {
                    Recipients = new[] { new MessageRecipient { UserId = rival.Xuid.ToString(), UserType = UserType.Xuid } },
                    MessageType = MessageType.Title,
                    TitleId = TitleId
                },
                Body = new MessageBody { MessageText = new Dictionary<string, string> { { "en-US", "Rematch?" } } }
            };
            // MessageSent carries only the base event args, so the only thing checked here is
            // whether the call failed.
            Wait<MultiplayerEventArgs>(h => messages.MessageSent += h, () => messages.SendMessageAsync(me.Xuid, sent));
            Console.WriteLine("Message sent to " + rival.Gamertag);
            foreach (Message message in Wait<MessageResultsEventArgs>(h => messages.OutboxMessagesRetrieved += h,
                () => messages.GetOutboxMessagesAsync(me.Xuid)).MessageResults.Results)
            {
                // The indexer throws KeyNotFoundException for any outbox message that has no en-US
                // text.
                Console.WriteLine("Outbox: " + message.Header.Id + " \"" + message.Body.MessageText["en-US"] + "\"");
            }

            foreach (Friend friend in Wait<FriendsRetrievedEventArgs>(h => friends.FriendsRetrieved += h,
                () => friends.GetFriendsAsync(me.Xuid, FriendsView.richPresence)).FriendsForUser.Friends)
            {
                Console.WriteLine("Friend: " + friend.Gamertag + " (" + friend.Xuid + "), " + friend.Relation);
            }

            // A single aggregation using the max verb: attribute 1, typed int64, with the value
            // given as the string "120".
            Ranking ranking = new Ranking
            {
                Aggregations = new KeyValuePair<AggregationVerb, Aggregation[]>(AggregationVerb.max,
                    new[] { new Aggregation { AttributeId = 1, Type = RankDataType.int64, Value = "120" } })
            };
            Wait<MultiplayerEventArgs>(h => leaderboards.LeaderboardResultsSubmitted += h,
                () => leaderboards.SubmitLeaderboardResultsAsync(TitleId, LeaderboardId, me.Xuid, new[] { ranking }));
            Console.WriteLine("Leaderboard " + LeaderboardId + " result submitted: 120");
        }

        // Starts a call and waits for its event; a call that fails stops the example with its error.
        private static T Wait<T>(Action<EventHandler<T>> subscribe, Action start) where T : MultiplayerEventArgs
        {
            T answer = null;
            ManualResetEventSlim done = new ManualResetEventSlim();
            // Subscribing before start runs means an event raised synchronously inside start is
            // still caught. The handler stays attached after Wait returns.
            subscribe((sender, e) =>
            {
                // The handler may run on any thread. Writing answer before done.Set, and reading
                // it only after done.Wait, makes the write visible to the waiting thread.
                answer = e;
                done.Set();
            });
            start();
            // Waits with no timeout, so if the event is never raised the example stops here for
            // good.
            done.Wait();
            if (answer.Error != null)
            {
                // Rethrowing the call's error ends Main uncaught, so no later step runs without
                // the data it needs.
                throw answer.Error;
            }
            return answer;
        }
    }
}
