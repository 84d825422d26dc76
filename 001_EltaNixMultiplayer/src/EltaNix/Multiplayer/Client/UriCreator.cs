/*
 * Builds the relative URI strings, a path plus an optional query, for the multiplayer session,
 * user, messaging, leaderboard and friends endpoints. Every method starts from one of the endpoint
 * root constants and appends path segments with String.Format, concatenation or a StringBuilder.
 * Methods with optional arguments collect only the supplied ones as key/value pairs and pass them
 * to MakeQueryString, which adds the "?" and "&" separators and escapes each value. Path segments
 * such as session or message ids are inserted as given, while query values go through
 * Uri.EscapeDataString. No method keeps state between calls, so they can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using EltaNix.Multiplayer.DataObjects;
using EltaNix.Multiplayer.Proxies;


namespace EltaNix.Multiplayer.Client
{
    internal static class UriCreator
    {
        /// <summary>
        /// Collects the four endpoint root constants. It may refer to constants declared further
        /// down because const values are fixed at compile time, so their textual order does not
        /// affect this initializer.
        /// </summary>
        public static readonly string[] DistinctEndpoints = new string[] 
        {
            EndpointLeaderboards,
            EndpointMpSessions,
            EndpointMsgUsers,
            EndpointUsers
        };

        #region Main
        public const string EndpointMpSessions = "/system/multiplayer/sessions";

        public const string EndpointUsers = "/users";
        /// <summary>
        /// Resolves to "/users/me/id", which MakeUriGetXuid returns unchanged.
        /// </summary>
        private const string User = EndpointUsers + "/me/id";

        public const string EndpointMsgUsers = "/messages/users";
        
        public const string EndpointLeaderboards = "/media/titles";
        /// <summary>
        /// Format string whose {0} is the title id, e.g. title 7 gives
        /// "/media/titles/7/leaderboards".
        /// </summary>
        private const string Leaderboards = EndpointLeaderboards + "/{0}/leaderboards";
        #endregion

        #region Users
        /// <summary>
        /// Format string whose {0} is an xuid, e.g. 42 gives "/users/xuid(42)"; MakeUriGetFriends
        /// uses it.
        /// </summary>
        private const string Users = EndpointUsers + "/xuid({0})";

        public static string MakeUriGetXuid()
        {
            return User;
        }
        #endregion

        #region Sessions
        #region Main operations
        public static string MakeUriCreateSession()
        {
            // Creation targets the collection root itself, so no session id is appended.
            return EndpointMpSessions;
        }

        public static string MakeUriAccessExistingSession(string sessionId)
        {
            // For "abc" this gives "/system/multiplayer/sessions/abc". A null id is concatenated
            // as empty, which leaves a trailing slash.
            return EndpointMpSessions + "/" + sessionId;
        }
        #endregion

        #region Helper operations
        public static string MakeUriAccessPlayerList(string sessionId)
        {
            return String.Format("{0}/{1}/players", EndpointMpSessions, sessionId);
        }

        /// <summary>
        /// Example: session "abc" and xuid 42 give
        /// "/system/multiplayer/sessions/abc/players/xuid(42)".
        /// </summary>
        public static string MakeUriAccessSpecificPlayer(string sessionId, ulong xuid)
        {
            return String.Format("{0}/{1}/players/xuid({2})", EndpointMpSessions, sessionId, xuid);
        }
        #endregion

        #region Game message operations
        /// <summary>
        /// Query parameters come out in the fixed order startAtSeqNum, maxItems, timeout, whatever
        /// order the caller names them in, and only those with a value are added. Example: session
        /// "s1", queue 0 and maxItems 10 give ".../sessions/s1/queues/0/messages?maxItems=10". With
        /// no optional values there is no "?" at all.
        /// </summary>
        public static string MakeUriGetGameMessages(string sessionId, int queueIndex, int? startAtSeqNum = null, int? maxItems = null, int? timeout = null)
        {
            var uri = new StringBuilder();
            uri.AppendFormat("{0}/{1}/queues/{2}/messages", EndpointMpSessions, sessionId, queueIndex);

            // Capacity 3 matches the three optional parameters.
            var queryParams = new List<KeyValuePair<string, string>>(3);
            if (startAtSeqNum.HasValue)
            {
                queryParams.Add(new KeyValuePair<string, string>("startAtSeqNum", startAtSeqNum.Value.ToString(CultureInfo.InvariantCulture)));
            }

            if (maxItems.HasValue)
            {
                queryParams.Add(new KeyValuePair<string, string>("maxItems", maxItems.Value.ToString(CultureInfo.InvariantCulture)));
            }

            if (timeout.HasValue)
            {
                queryParams.Add(new KeyValuePair<string, string>("timeout", timeout.Value.ToString(CultureInfo.InvariantCulture)));
            }

            uri.Append(MakeQueryString(queryParams));

            return uri.ToString();
        }

        /// <summary>
        /// Uses the same queue path as MakeUriGetGameMessages. Booleans format as "True" or "False"
        /// because bool ignores the culture argument, so replaceAll true with mustFollow 5 gives
        /// "...?replaceAll=True&amp;mustFollow=5".
        /// </summary>
        public static string MakeUriPostGameMessage(string sessionId, int queueIndex, bool? replaceAll = null, int? mustFollow = null)
        {
            var uri = new StringBuilder();
            uri.AppendFormat("{0}/{1}/queues/{2}/messages", EndpointMpSessions, sessionId, queueIndex);

            var queryParams = new List<KeyValuePair<string, string>>(3);
            if (replaceAll.HasValue)
            {
                queryParams.Add(new KeyValuePair<string, string>("replaceAll", replaceAll.Value.ToString(CultureInfo.InvariantCulture)));
            }

            if (mustFollow.HasValue)
            {
                queryParams.Add(new KeyValuePair<string, string>("mustFollow", mustFollow.Value.ToString(CultureInfo.InvariantCulture)));
            }

            uri.Append(MakeQueryString(queryParams));

            return uri.ToString();
        }

        /// <summary>
        /// Uses the same queue path again and differs only in the throughSeqNum query, e.g. 12
        /// gives ".../messages?throughSeqNum=12".
        /// </summary>
        public static string MakeUriDeleteGameMessage(string sessionId, int queueIndex, int? throughSeqNum = null)
        {
            var uri = new StringBuilder();
            uri.AppendFormat("{0}/{1}/queues/{2}/messages", EndpointMpSessions, sessionId, queueIndex);

            var queryParams = new List<KeyValuePair<string, string>>(1);
            if (throughSeqNum.HasValue)
            {
                queryParams.Add(new KeyValuePair<string, string>("throughSeqNum", throughSeqNum.Value.ToString(CultureInfo.InvariantCulture)));
            }

            uri.Append(MakeQueryString(queryParams));

            return uri.ToString();
        }
        #endregion

        #region Results operations
        public static string MakeUriAccessSessionResults(string sessionId)
        {
            return String.Format("{0}/{1}/results", EndpointMpSessions, sessionId);
        }
        #endregion

        #region Browse operations
        /// <summary>
        /// titleId is always added first, so this URI always carries a query. Each element of
        /// lastMsgInQueueIndices adds another pair with the same lastMsgInQueue key. Example: xuid
        /// 42, titleId 5 and indices {0, 2} give
        /// "/users/xuid(42)/multiplayer/sessions?titleId=5&amp;lastMsgInQueue=0&amp;lastMsgInQueue=2".
        /// An empty array adds nothing.
        /// </summary>
        public static string MakeUriGetSessionsSummary(ulong xuid, uint titleId, int? variant = null,
            bool? hasEnded = null, int[] lastMsgInQueueIndices = null)
        {
            var uri = new StringBuilder(String.Format("{0}/xuid({1})/multiplayer/sessions", EndpointUsers, xuid));

            var queryParams = new List<KeyValuePair<string, string>>();
            queryParams.Add(new KeyValuePair<string, string>("titleId",
                titleId.ToString(CultureInfo.InvariantCulture)));

            if (variant.HasValue)
            {
                queryParams.Add(new KeyValuePair<string, string>("variant",
                    variant.Value.ToString(CultureInfo.InvariantCulture)));
            }

            if (hasEnded.HasValue)
            {
                queryParams.Add(new KeyValuePair<string, string>("hasEnded",
                    hasEnded.Value.ToString(CultureInfo.InvariantCulture)));
            }

            if (lastMsgInQueueIndices != null)
            {
                foreach (int index in lastMsgInQueueIndices)
                {
                    queryParams.Add(new KeyValuePair<string, string>("lastMsgInQueue",
                        index.ToString(CultureInfo.InvariantCulture)));
                }
            }

            uri.Append(MakeQueryString(queryParams));

            return uri.ToString();
        }
        #endregion

        #region Custom player data operations
        /// <summary>
        /// Produces exactly the same string as MakeUriAccessSpecificPlayer for the same arguments.
        /// </summary>
        public static string MakeUriUpdatePlayerCustomData(string sessionId, ulong xuid)
        {
            return String.Format("{0}/{1}/players/xuid({2})",
                EndpointMpSessions, sessionId, xuid);
        }
        #endregion
        #endregion

        #region Messaging
        #region Inbox operations
        /// <summary>
        /// A null OptionalParam leaves its parameter out. A wrapper whose Value is null still adds
        /// the key with an empty value, as in "attributes=", because MakeQueryString maps null to
        /// "". Pairs follow the order titleId, attributes, skipItems, continuationToken, maxItems.
        /// </summary>
        public static string MakeUriGetMsgInbox(ulong xuid, uint? titleId = null,
            OptionalParam<string> attributes = null, int? skipItems = null,
            OptionalParam<string> continuationToken = null, int? maxItems = null)
        {
            var uri = new StringBuilder(String.Format("{0}/xuid({1})/inbox", EndpointMsgUsers, xuid));

            var queryParams = new List<KeyValuePair<string, string>>();
            if (titleId.HasValue)
            {
                queryParams.Add(new KeyValuePair<string, string>("titleId", 
                    titleId.Value.ToString(CultureInfo.InvariantCulture)));
            }

            if (attributes != null)
            {
                queryParams.Add(new KeyValuePair<string, string>("attributes", attributes.Value));
            }

            if (skipItems.HasValue)
            {
                queryParams.Add(new KeyValuePair<string, string>("skipItems", 
                    skipItems.Value.ToString(CultureInfo.InvariantCulture)));
            }

            if (continuationToken != null)
            {
                queryParams.Add(new KeyValuePair<string, string>("continuationToken", continuationToken.Value));
            }

            if (maxItems.HasValue)
            {
                queryParams.Add(new KeyValuePair<string, string>("maxItems", 
                    maxItems.Value.ToString(CultureInfo.InvariantCulture)));
            }

            uri.Append(MakeQueryString(queryParams));

            return uri.ToString();
        }

        /// <summary>
        /// The message id is placed in the path as given, e.g. xuid 42 and "m1" give
        /// "/messages/users/xuid(42)/inbox/m1".
        /// </summary>
        public static string MakeUriAccessMsg(ulong xuid, string messageId)
        {
            return String.Format("{0}/xuid({1})/inbox/{2}", EndpointMsgUsers, xuid, messageId);
        }
        #endregion

        #region Outbox operations
        /// <summary>
        /// Handles the parameters in the same way and order as MakeUriGetMsgInbox, but against the
        /// outbox path.
        /// </summary>
        public static string MakeUriGetMsgOutbox(ulong xuid, uint? titleId = null,
            OptionalParam<string> attributes = null, int? skipItems = null,
            OptionalParam<string> continuationToken = null, int? maxItems = null)
        {
            var uri = new StringBuilder(String.Format("{0}/xuid({1})/outbox", EndpointMsgUsers, xuid));

            var queryParams = new List<KeyValuePair<string, string>>();
            if (titleId.HasValue)
            {
                queryParams.Add(new KeyValuePair<string, string>("titleId",
                    titleId.Value.ToString(CultureInfo.InvariantCulture)));
            }

            if (attributes != null)
            {
                queryParams.Add(new KeyValuePair<string, string>("attributes", attributes.Value));
            }

            if (skipItems.HasValue)
            {
                queryParams.Add(new KeyValuePair<string, string>("skipItems",
                    skipItems.Value.ToString(CultureInfo.InvariantCulture)));
            }

            if (continuationToken != null)
            {
                queryParams.Add(new KeyValuePair<string, string>("continuationToken", continuationToken.Value));
            }

            if (maxItems.HasValue)
            {
                queryParams.Add(new KeyValuePair<string, string>("maxItems",
                    maxItems.Value.ToString(CultureInfo.InvariantCulture)));
            }

            uri.Append(MakeQueryString(queryParams));

            return uri.ToString();

        }

        /// <summary>
        /// Gives the same path as MakeUriGetMsgOutbox, without any query string.
        /// </summary>
        public static string MakeUriSendMsg(ulong xuid)
        {
            return String.Format("{0}/xuid({1})/outbox", EndpointMsgUsers, xuid);
        }
        #endregion
        #endregion

        #region Leaderboards
        /// <summary>
        /// Builds the title's leaderboard root first, then appends the leaderboard and the user.
        /// Example: title 7, leaderboard 3 and xuid 42 give
        /// "/media/titles/7/leaderboards/3/users/xuid(42)".
        /// </summary>
        public static string MakeUriAccessLeaderboardRatings(uint titleId, int leaderboardId, ulong xuid)
        {
            return String.Format("{0}/{1}/users/xuid({2})",
                String.Format(Leaderboards, titleId), leaderboardId, xuid);
        }

        public static string MakeUriAccessLeaderboardMetadata(uint titleId)
        {
            return String.Format(Leaderboards, titleId);
        }
        #endregion

        #region Friends
        /// <summary>
        /// The view value is the enum member's name from ToString, not its numeric value, so the
        /// URI reads "/users/xuid(42)/friends?view=" followed by that name.
        /// </summary>
        public static string MakeUriGetFriends(ulong xuid, FriendsView view)
        {
            var uri = new StringBuilder();

            uri.AppendFormat(String.Format(Users, xuid));
            uri.Append("/friends");

            var queryParams = new List<KeyValuePair<string, string>>()
            {
                new KeyValuePair<string, string>("view", view.ToString())
            };

            uri.Append(MakeQueryString(queryParams));

            return uri.ToString();
        }
        #endregion

        /// <summary>
        /// Joins the pairs in list order as key=value, with "?" before the first and "&amp;" before
        /// the rest, and keeps duplicate keys. Keys are written unescaped. Values go through
        /// Uri.EscapeDataString, and a null value becomes empty. Example:
        /// [("titleId","5"),("attributes","a b")] gives "?titleId=5&amp;attributes=a%20b".
        /// </summary>
        private static string MakeQueryString(List<KeyValuePair<string, string>> pairs)
        {
            bool hasQueryParam = pairs.Count > 0;
            // An empty list yields "", so callers can append the result unconditionally.
            var result = new StringBuilder(hasQueryParam ? "?" : String.Empty);

            bool firstIteration = true;
            foreach (var item in pairs)
            {
                result.AppendFormat("{0}{1}={2}", firstIteration ? String.Empty : "&", item.Key, Uri.EscapeDataString(item.Value ?? String.Empty));
                firstIteration = false;
            }

            return result.ToString();
        }
    }
}
