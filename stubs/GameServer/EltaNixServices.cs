// Stand-in for the EltaNix (Xbox LIVE style) JSON services that part 001's proxies call: the player's id, multiplayer
// sessions with their rosters, message queues and results, session summaries, inbox and outbox messages, friends and
// leaderboard results. Keeps what it is sent in memory and answers from it in camelCase JSON, enums as names.
// The player is the gamertag in the partner token (Authorization: XBL2.0 x=<EncryptedAssertion ...>gamertag</EncryptedAssertion>).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using EltaNix.Multiplayer.DataObjects;
using EltaNix.Multiplayer.DataObjects.Friends;
using EltaNix.Multiplayer.DataObjects.Leaderboards;
using EltaNix.Multiplayer.DataObjects.Messaging;
using EltaNix.Multiplayer.DataObjects.Multiplayer;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace GameServer
{
    public class EltaNixServices
    {
        private class SessionState
        {
            public GameSession Session;
            public List<GameMessage>[] Queues = { new List<GameMessage>(), new List<GameMessage>(), new List<GameMessage>(), new List<GameMessage>() };
            public int[] LastSequenceNumbers = new int[4];
            public Dictionary<ulong, GameResult> Results = new Dictionary<ulong, GameResult>();
        }

        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings { ContractResolver = new CamelCasePropertyNamesContractResolver() };

        // A player who made a request within this time is online.
        private static readonly TimeSpan OnlineWindow = TimeSpan.FromMinutes(5);

        private readonly Dictionary<string, SessionState> _sessions = new Dictionary<string, SessionState>();
        private readonly Dictionary<ulong, Friend> _players = new Dictionary<ulong, Friend>();
        private readonly HashSet<(ulong, ulong)> _met = new HashSet<(ulong, ulong)>();
        private readonly Dictionary<ulong, List<Message>> _inboxes = new Dictionary<ulong, List<Message>>();
        private readonly Dictionary<ulong, List<Message>> _outboxes = new Dictionary<ulong, List<Message>>();
        private readonly Dictionary<string, Dictionary<AggregationVerb, Aggregation[]>> _leaderboards = new Dictionary<string, Dictionary<AggregationVerb, Aggregation[]>>();

        public static bool Serves(HttpListenerRequest request)
        {
            return Regex.IsMatch(request.Url.AbsolutePath, "^/(users|system|messages|media)/");
        }

        // A stable xuid for a gamertag: 0x0009 (as Xbox LIVE user xuids start) followed by 48 bits of its SHA-256.
        public static ulong XuidOf(string gamertag)
        {
            return 0x0009000000000000UL | (BitConverter.ToUInt64(SHA256.HashData(Encoding.UTF8.GetBytes(gamertag)), 0) & 0x0000FFFFFFFFFFFFUL);
        }

        public void Reply(HttpListenerContext context)
        {
            using (HttpListenerResponse response = context.Response)
            {
                object answer;
                try
                {
                    answer = Answer(context.Request);
                }
                catch (KeyNotFoundException)
                {
                    response.StatusCode = 404;
                    return;
                }
                catch (Exception)
                {
                    // An unknown request, or a body or query the services can't read.
                    response.StatusCode = 400;
                    return;
                }

                if (answer is HttpStatusCode status)
                {
                    response.StatusCode = (int)status;
                }
                else
                {
                    byte[] json = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(answer, Settings));
                    response.ContentType = "application/json";
                    response.OutputStream.Write(json, 0, json.Length);
                }
            }
        }

        private object Answer(HttpListenerRequest request)
        {
            Match token = Regex.Match(request.Headers["Authorization"] ?? "", "^XBL2.0 x=<EncryptedAssertion[^>]*>([^<]*)</EncryptedAssertion>");
            if (!token.Success)
            {
                return HttpStatusCode.Unauthorized;
            }
            string gamertag = token.Groups[1].Value.Length > 15 ? token.Groups[1].Value.Substring(0, 15) : token.Groups[1].Value;
            Friend caller = Seen(XuidOf(gamertag), gamertag);
            caller.LastActivity = DateTime.UtcNow;

            string route = request.HttpMethod + " " + request.Url.AbsolutePath;
            string body = new StreamReader(request.InputStream).ReadToEnd();
            NameValueCollection query = request.QueryString;
            string[] v = null;
            bool Is(string pattern)
            {
                Match match = Regex.Match(route, "^" + pattern.Replace("{x}", @"xuid\((\d+)\)").Replace("{}", "([^/]+)") + "$");
                v = match.Groups.Values.Skip(1).Select(g => g.Value).ToArray();
                return match.Success;
            }

            if (Is("GET /users/me/id"))
            {
                return new UserClaims { Xuid = caller.Xuid, Gamertag = caller.Gamertag };
            }
            if (Is("GET /users/{x}/friends"))
            {
                return Friends(ulong.Parse(v[0], CultureInfo.InvariantCulture));
            }
            if (Is("GET /users/{x}/multiplayer/sessions"))
            {
                return Summaries(ulong.Parse(v[0], CultureInfo.InvariantCulture), query);
            }
            if (Is("POST /system/multiplayer/sessions"))
            {
                GameSession session = JsonConvert.DeserializeObject<GameSession>(body, Settings);
                session.SessionId = Guid.NewGuid().ToString("N");
                session.CreationTime = DateTime.UtcNow;
                session.Roster = new Player[0];
                _sessions.Add(session.SessionId, new SessionState { Session = session });
                return CountSeats(session);
            }
            if (Is("GET /system/multiplayer/sessions/{}"))
            {
                return _sessions[v[0]].Session;
            }
            if (Is("POST /system/multiplayer/sessions/{}"))
            {
                JsonConvert.PopulateObject(body, _sessions[v[0]].Session, Settings);
                return CountSeats(_sessions[v[0]].Session);
            }
            if (Is("POST /system/multiplayer/sessions/{}/players"))
            {
                return AddPlayer(_sessions[v[0]].Session, JsonConvert.DeserializeObject<Player>(body, Settings));
            }
            if (Is("POST /system/multiplayer/sessions/{}/players/{x}"))
            {
                Player player = RosterPlayer(_sessions[v[0]].Session, v[1]);
                JsonConvert.PopulateObject(body, player, Settings);
                return player;
            }
            if (Is("DELETE /system/multiplayer/sessions/{}/players/{x}"))
            {
                RosterPlayer(_sessions[v[0]].Session, v[1]).IsCurrentlyInSession = false;
                CountSeats(_sessions[v[0]].Session);
                return HttpStatusCode.NoContent;
            }
            if (Is("GET /system/multiplayer/sessions/{}/queues/{}/messages"))
            {
                int start = Int(query, "startAtSeqNum") ?? 0;
                return new GameMessageArray { Messages = Queue(v).Where(m => m.SequenceNumber >= start).Take(Int(query, "maxItems") ?? int.MaxValue).ToArray() };
            }
            if (Is("POST /system/multiplayer/sessions/{}/queues/{}/messages"))
            {
                return PostMessage(_sessions[v[0]], int.Parse(v[1], CultureInfo.InvariantCulture), JsonConvert.DeserializeObject<GameMessage>(body, Settings), query);
            }
            if (Is("DELETE /system/multiplayer/sessions/{}/queues/{}/messages"))
            {
                int through = Int(query, "throughSeqNum") ?? int.MaxValue;
                Queue(v).RemoveAll(m => m.SequenceNumber <= through);
                return HttpStatusCode.NoContent;
            }
            if (Is("POST /system/multiplayer/sessions/{}/results"))
            {
                SessionState state = _sessions[v[0]];
                foreach (GameResult result in JsonConvert.DeserializeObject<GameResultArray>(body, Settings).Results)
                {
                    state.Results[result.Xuid] = result;
                }
                return HttpStatusCode.NoContent;
            }
            if (Is("GET /messages/users/{x}/(inbox|outbox)"))
            {
                return Page(Box(v[1] == "inbox" ? _inboxes : _outboxes, ulong.Parse(v[0], CultureInfo.InvariantCulture)), query);
            }
            if (Is("DELETE /messages/users/{x}/inbox/{}"))
            {
                return Box(_inboxes, ulong.Parse(v[0], CultureInfo.InvariantCulture)).RemoveAll(m => m.Header.Id == v[1]) == 0 ? HttpStatusCode.NotFound : HttpStatusCode.NoContent;
            }
            if (Is("POST /messages/users/{x}/outbox"))
            {
                Send(ulong.Parse(v[0], CultureInfo.InvariantCulture), JsonConvert.DeserializeObject<Message>(body, Settings));
                return HttpStatusCode.NoContent;
            }
            if (Is("POST /media/titles/{}/leaderboards/{}/users/{x}"))
            {
                _leaderboards[v[0] + "/" + v[1] + "/" + v[2]] = JsonConvert.DeserializeObject<Dictionary<AggregationVerb, Aggregation[]>>(body, Settings);
                return HttpStatusCode.NoContent;
            }
            throw new ArgumentException("Unknown request " + route);
        }

        // The player's record, made when the server first sees the xuid; a known gamertag replaces the old one.
        private Friend Seen(ulong xuid, string gamertag)
        {
            Friend player;
            if (!_players.TryGetValue(xuid, out player))
            {
                player = new Friend { Xuid = xuid, DeviceType = DeviceType.Other };
                _players.Add(xuid, player);
            }
            player.Gamertag = gamertag ?? player.Gamertag;
            return player;
        }

        // Players who shared a session or a message are mutual friends.
        private void Meet(ulong xuid, ulong other)
        {
            _met.Add((Math.Min(xuid, other), Math.Max(xuid, other)));
        }

        private FriendsForUser Friends(ulong xuid)
        {
            return new FriendsForUser
            {
                Xuid = xuid,
                Friends = _players.Values.Where(p => p.Xuid != xuid).Select(p => new Friend
                {
                    Xuid = p.Xuid,
                    Gamertag = p.Gamertag,
                    Relation = _met.Contains((Math.Min(xuid, p.Xuid), Math.Max(xuid, p.Xuid))) ? FriendRelation.MutualFriend : FriendRelation.None,
                    LastActivity = p.LastActivity,
                    TitleId = p.TitleId,
                    IsOnline = DateTime.UtcNow - p.LastActivity < OnlineWindow,
                    DeviceType = p.DeviceType,
                    RichPresence = p.RichPresence
                }).ToArray()
            };
        }

        private static GameSession CountSeats(GameSession session)
        {
            session.SeatsAvailable = session.MaxPlayers - session.Roster.Count(p => p.IsCurrentlyInSession);
            return session;
        }

        private static Player RosterPlayer(GameSession session, string xuid)
        {
            return Array.Find(session.Roster, p => p.Xuid == ulong.Parse(xuid, CultureInfo.InvariantCulture)) ?? throw new KeyNotFoundException(xuid);
        }

        // A player added again replaces the earlier entry; the player is then playing this session's title.
        private Player AddPlayer(GameSession session, Player player)
        {
            player.IsCurrentlyInSession = true;
            session.Roster = session.Roster.Where(p => p.Xuid != player.Xuid).Append(player).ToArray();
            CountSeats(session);

            Friend seen = Seen(player.Xuid, player.Gamertag);
            seen.TitleId = session.TitleId;
            seen.RichPresence = session.DisplayName;
            foreach (Player other in session.Roster)
            {
                Meet(player.Xuid, other.Xuid);
            }
            return player;
        }

        private List<GameMessage> Queue(string[] sessionAndQueue)
        {
            return _sessions[sessionAndQueue[0]].Queues[int.Parse(sessionAndQueue[1], CultureInfo.InvariantCulture)];
        }

        // Numbers each queue's messages from 1 up. With mustFollow the message must follow that sequence number, i.e.
        // nothing else was posted to the queue since; replaceAll empties the queue first.
        private static object PostMessage(SessionState state, int queueIndex, GameMessage message, NameValueCollection query)
        {
            int? mustFollow = Int(query, "mustFollow");
            if (mustFollow.HasValue && mustFollow.Value != state.LastSequenceNumbers[queueIndex])
            {
                return HttpStatusCode.Conflict;
            }
            if (query["replaceAll"] != null && bool.Parse(query["replaceAll"]))
            {
                state.Queues[queueIndex].Clear();
            }
            message.QueueIndex = queueIndex;
            message.SequenceNumber = ++state.LastSequenceNumbers[queueIndex];
            message.TimeStamp = DateTime.UtcNow;
            state.Queues[queueIndex].Add(message);
            return message;
        }

        // The user's sessions of the title, as filtered; lastMessages holds each sender's last message in the queues asked for.
        private GameSessionSummaryArray Summaries(ulong xuid, NameValueCollection query)
        {
            string[] queues = query.GetValues("lastMsgInQueue") ?? new string[0];
            return new GameSessionSummaryArray
            {
                Summaries = _sessions.Values
                    .Where(s => s.Session.Roster.Any(p => p.Xuid == xuid) && Matches(s.Session.TitleId, query["titleId"]) &&
                        Matches(s.Session.Variant, query["variant"]) && Matches(s.Session.HasEnded, query["hasEnded"]))
                    .Select(s => new GameSessionSummary
                    {
                        SessionId = s.Session.SessionId,
                        TitleId = s.Session.TitleId,
                        Variant = s.Session.Variant,
                        DisplayName = s.Session.DisplayName,
                        RosterSummary = s.Session.Roster.Select(p => new UserClaims { Xuid = p.Xuid, Gamertag = p.Gamertag }).ToArray(),
                        HasEnded = s.Session.HasEnded,
                        LastMessages = queues.SelectMany(q => s.Queues[int.Parse(q, CultureInfo.InvariantCulture)].GroupBy(m => m.SenderXuid).Select(g => g.Last())).ToArray()
                    }).ToArray()
            };
        }

        private static bool Matches(object value, string wanted)
        {
            return wanted == null || string.Equals(Convert.ToString(value, CultureInfo.InvariantCulture), wanted, StringComparison.OrdinalIgnoreCase);
        }

        private static int? Int(NameValueCollection query, string key)
        {
            return query[key] == null ? (int?)null : int.Parse(query[key], CultureInfo.InvariantCulture);
        }

        private static List<Message> Box(Dictionary<ulong, List<Message>> boxes, ulong xuid)
        {
            List<Message> box;
            if (!boxes.TryGetValue(xuid, out box))
            {
                box = new List<Message>();
                boxes.Add(xuid, box);
            }
            return box;
        }

        // The message goes to the sender's outbox and to the inbox of each recipient, named by xuid, gamertag (or e-mail).
        private void Send(ulong xuid, Message message)
        {
            message.Header.Id = Guid.NewGuid().ToString("N");
            message.Header.Sent = DateTime.UtcNow;
            message.Header.Sender = Seen(xuid, null).Gamertag;
            Box(_outboxes, xuid).Insert(0, message);
            foreach (MessageRecipient recipient in message.Header.Recipients)
            {
                ulong to = recipient.UserType == UserType.Xuid ? ulong.Parse(recipient.UserId, CultureInfo.InvariantCulture) : XuidOf(recipient.UserId);
                Seen(to, recipient.UserType == UserType.Gamertag ? recipient.UserId : null);
                Meet(xuid, to);
                Box(_inboxes, to).Insert(0, message);
            }
        }

        // Newest first; the continuation token is the number of messages to skip to the next page.
        private static MessageResults Page(List<Message> box, NameValueCollection query)
        {
            Message[] found = box.Where(m => Matches(m.Header.TitleId, query["titleId"])).ToArray();
            int skip = Int(query, "continuationToken") ?? Int(query, "skipItems") ?? 0;
            Message[] page = found.Skip(skip).Take(Int(query, "maxItems") ?? found.Length).ToArray();
            string next = skip + page.Length < found.Length ? (skip + page.Length).ToString(CultureInfo.InvariantCulture) : null;
            return new MessageResults { Results = page, PagingInfo = new PagingInfo { ContinuationToken = next, TotalItems = found.Length } };
        }
    }
}
