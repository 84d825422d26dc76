/*
 * Asynchronous client for a multiplayer web service covering sessions, players, four message
 * queues per session, results and per-user session summaries. Every public method follows one
 * path: it checks its arguments, builds a JSON body with DataObjectsFactory where the call sends
 * one, and takes the address from UriCreator. It then creates a fresh MultiplayerClient from the
 * service and audience URIs kept by the base class and starts a request with an HTTP verb. The
 * request's callback goes to GenericCallback together with this operation's event and an optional
 * filler that parses the response text into the event arguments. The methods return void, so
 * results arrive only through the events, and callers subscribe before calling; the state object
 * and cancel token pass through untouched.
 */
using System;
using EltaNix.Multiplayer.Client;
using EltaNix.Multiplayer.DataObjects;
using EltaNix.Multiplayer.DataObjects.Multiplayer;

namespace EltaNix.Multiplayer.Proxies
{
    public sealed class MultiplayerServiceProxy : ServiceProxy
    {
        /// <summary>
        /// Each operation reports through its own event; remove-player, delete-messages and
        /// post-results use the base MultiplayerEventArgs because their callbacks pass no filler
        /// and parse nothing from the response.
        /// </summary>
        public event EventHandler<MultiplayerSessionEventArgs> MultiplayerSessionCreated;
        public event EventHandler<MultiplayerSessionEventArgs> MultiplayerSessionRetrieved;
        public event EventHandler<MultiplayerSessionEventArgs> MultiplayerSessionUpdated;
        public event EventHandler<PlayerEventArgs> PlayerAddedToSession;
        public event EventHandler<MultiplayerEventArgs> PlayerRemovedFromSession;
        public event EventHandler<GameMessagesEventArgs> GameMessagesRetrieved;
        public event EventHandler<GameMessageEventArgs> GameMessagePosted;
        public event EventHandler<MultiplayerEventArgs> GameMessageDeleted;
        public event EventHandler<MultiplayerEventArgs> ResultsPosted;
        public event EventHandler<SessionsSummaryEventArgs> SessionsSummaryRetrieved;
        public event EventHandler<PlayerEventArgs> PlayerCustomDataUpdated;

        /// <summary>
        /// The URIs go to the base class, and each request method builds its own client from them.
        /// </summary>
        public MultiplayerServiceProxy(
            Uri serviceUri,
            Uri audienceUri)
            : base(serviceUri, audienceUri)
        {
        }

        /// <summary>
        /// The optional arguments are handed to DataObjectsFactory as given; the factory decides
        /// which of them appear in the body.
        /// </summary>
        public void CreateMultiplayerSessionAsync(
            uint titleId,
            int maxPlayers,
            int? variant = null,
            OptionalParam<string> displayName = null,
            OptionalParam<byte[]> customData = null,
            VisibilityLevel? visibility = null,
            PlayerAcl? playersCanBeRemovedBy = null,
            object state = null,
            CancelToken cancelToken = null)
        {
            var jsonBody = DataObjectsFactory.CreateGameSessionObject(
                titleId,
                maxPlayers,
                variant,
                displayName,
                customData,
                visibility,
                playersCanBeRemovedBy);
            // A new client is created for every request, so no client object is shared between
            // calls or across threads.
            var client = new MultiplayerClient(this.serviceUri, this.audienceUri);
            // POST to the session-creation address; the filler parses the response text into the
            // created GameSession on the event arguments.
            client.PerformRequestAsync(
                UriCreator.MakeUriCreateSession(),
                "POST",
                (result) => GenericCallback(result, this.MultiplayerSessionCreated, (ea, str) =>
                {
                    ea.GameSession = DataObjectsFactory.CreateGameSession(str);
                }),
                jsonBody,
                state,
                cancelToken);
        }

        /// <summary>
        /// Reads one session by id with a GET and no body; the response is parsed the same way as
        /// for create and update.
        /// </summary>
        public void RetrieveMultiplayerSessionAsync(
            string sessionId,
            object state = null,
            CancelToken cancelToken = null)
        {
            var client = new MultiplayerClient(this.serviceUri, this.audienceUri);
            client.PerformRequestAsync(
                UriCreator.MakeUriAccessExistingSession(sessionId),
                "GET",
                (result) => GenericCallback(result, this.MultiplayerSessionRetrieved, (ea, str) =>
                {
                    ea.GameSession = DataObjectsFactory.CreateGameSession(str);
                }),
                null,
                state,
                cancelToken);
        }

        /// <summary>
        /// Update POSTs to the same address that RetrieveMultiplayerSessionAsync reads with GET, so
        /// only the verb tells the two apart; isClosed and hasEnded can be set here but not at
        /// creation.
        /// </summary>
        public void UpdateMultiplayerSessionAsync(
            string sessionId,
            int? maxPlayers = null,
            int? variant = null,
            OptionalParam<string> displayName = null,
            OptionalParam<byte[]> customData = null,
            VisibilityLevel? visibility = null,
            bool? isClosed = null,
            bool? hasEnded = null,
            object state = null,
            CancelToken cancelToken = null)
        {
            var serializedRequest = DataObjectsFactory.CreateUpdatedGameSessionObject(
                maxPlayers, variant, displayName, customData, visibility, isClosed, hasEnded);
            var client = new MultiplayerClient(this.serviceUri, this.audienceUri);
            client.PerformRequestAsync(
                UriCreator.MakeUriAccessExistingSession(sessionId),
                "POST",
                (result) => GenericCallback(result, this.MultiplayerSessionUpdated, (ea, str) =>
                {
                    ea.GameSession = DataObjectsFactory.CreateGameSession(str);
                }),
                serializedRequest,
                state,
                cancelToken);
        }

        /// <summary>
        /// The gamertag is wrapped with FromValue, so it is always passed as a supplied value,
        /// while seatIndex and customData stay optional. The player object is POSTed to the
        /// session's player list, and the event carries the player parsed from the reply.
        /// </summary>
        public void AddPlayerToSessionAsync(
            string sessionId,
            ulong xuid,
            string gamertag,
            int? seatIndex = null,
            OptionalParam<byte[]> customData = null,
            object state = null,
            CancelToken cancelToken = null)
        {
            var body = DataObjectsFactory.CreatePlayerObject(xuid, OptionalParam<string>.FromValue(gamertag), seatIndex, customData);
            var client = new MultiplayerClient(this.serviceUri, this.audienceUri);
            client.PerformRequestAsync(
                UriCreator.MakeUriAccessPlayerList(sessionId),
                "POST",
                (result) => GenericCallback(result, this.PlayerAddedToSession, (ea, str) =>
                {
                    ea.Player = DataObjectsFactory.CreatePlayer(str);
                }),
                body,
                state,
                cancelToken);
        }

        /// <summary>
        /// DELETE on the address of one player, chosen by session id and xuid; no body is sent and
        /// nothing is parsed for the event.
        /// </summary>
        public void RemovePlayerFromSessionAsync(
            string sessionId,
            ulong xuid,
            object state = null,
            CancelToken cancelToken = null)
        {
            var client = new MultiplayerClient(this.serviceUri, this.audienceUri);
            client.PerformRequestAsync(
                UriCreator.MakeUriAccessSpecificPlayer(sessionId, xuid),
                "DELETE",
                (result) => GenericCallback(result, this.PlayerRemovedFromSession, null),
                null,
                state,
                cancelToken);
        }

        /// <summary>
        /// The queue index is checked before any request is made, so for example -1 or 4 throws
        /// ArgumentException on the caller's thread instead of arriving through
        /// GameMessagesRetrieved. startAtSeqNum, maxItems and timeout go into the address, not a
        /// body.
        /// </summary>
        public void GetMessagesInQueueAsync(
            string sessionId,
            int queueIndex,
            int? startAtSeqNum = null,
            int? maxItems = null,
            int? timeout = null,
            object state = null,
            CancelToken cancelToken = null)
        {
            if (queueIndex < 0 || queueIndex > 3)
            {
                throw new ArgumentException(
                    "Valid values for queue index are 0-3 inclusive.",
                    nameof(queueIndex));
            }

            var client = new MultiplayerClient(this.serviceUri, this.audienceUri);
            client.PerformRequestAsync(
                UriCreator.MakeUriGetGameMessages(sessionId, queueIndex, startAtSeqNum, maxItems, timeout),
                "GET",
                (result) => GenericCallback(result, this.GameMessagesRetrieved, (ea, str) =>
                {
                    ea.GameMessages = DataObjectsFactory.CreateGameMessageArray(str).Messages;
                    // The server's response timestamp is preferred, and the local UtcNow is used
                    // only when the response carries none. This keeps message times on the
                    // server's clock where possible.
                    var retrievalTimeStamp = result.ResponseTimestamp.HasValue
                                             ? result.ResponseTimestamp.Value
                                             : DateTime.UtcNow;
                    ea.RetrievalTimeStamp = retrievalTimeStamp;
                    // Every message in the batch gets the same timestamp as the event arguments,
                    // so a caller can compare either one.
                    foreach (var msg in ea.GameMessages)
                    {
                        msg.RetrievalTimestamp = retrievalTimeStamp;
                    }
                }),
                null,
                state,
                cancelToken);
        }

        /// <summary>
        /// Uses the same 0-3 queue check as the read. The body holds only the sender xuid and the
        /// data, while replaceAll and mustFollow travel in the address built by UriCreator.
        /// </summary>
        public void PostMessageToQueueAsync(
            string sessionId,
            int queueIndex,
            ulong senderXuid,
            OptionalParam<byte[]> data = null,
            bool? replaceAll = null,
            int? mustFollow = null,
            object state = null,
            CancelToken cancelToken = null)
        {
            if (queueIndex < 0 || queueIndex > 3)
            {
                throw new ArgumentException(
                    "Valid values for queue index are 0-3 inclusive.",
                    nameof(queueIndex));
            }

            var jsonBody = DataObjectsFactory.CreateGameMessageObject(senderXuid, data);
            var client = new MultiplayerClient(this.serviceUri, this.audienceUri);
            client.PerformRequestAsync(
                UriCreator.MakeUriPostGameMessage(sessionId, queueIndex, replaceAll, mustFollow),
                "POST",
                (result) => GenericCallback(result, this.GameMessagePosted, (ea, str) =>
                {
                    ea.GameMessage = DataObjectsFactory.CreateGameMessage(str);
                }),
                jsonBody,
                state,
                cancelToken);
        }

        /// <summary>
        /// After the 0-3 queue check, a DELETE is sent; throughSeqNum, null or not, is passed to
        /// UriCreator to build the address.
        /// </summary>
        public void DeleteMessagesFromQueueAsync(
            string sessionId,
            int queueIndex,
            int? throughSeqNum = null,
            object state = null,
            CancelToken cancelToken = null)
        {
            if (queueIndex < 0 || queueIndex > 3)
            {
                throw new ArgumentException(
                    "Valid values for queue index are 0-3 inclusive.",
                    nameof(queueIndex));
            }

            var client = new MultiplayerClient(this.serviceUri, this.audienceUri);
            client.PerformRequestAsync(
                UriCreator.MakeUriDeleteGameMessage(sessionId, queueIndex, throughSeqNum),
                "DELETE",
                (result) => GenericCallback(result, this.GameMessageDeleted, null),
                null,
                state,
                cancelToken);
        }

        /// <summary>
        /// The results for all the players are serialized into one JSON body and sent in a single
        /// POST; the event carries no parsed data.
        /// </summary>
        public void PostResultsAsync(
            string sessionId,
            System.Collections.Generic.IEnumerable<GameResultParams> gameResultsParams,
            object state = null,
            CancelToken cancelToken = null)
        {
            var jsonBody = DataObjectsFactory.CreateGameResultsObject(gameResultsParams);
            var client = new MultiplayerClient(this.serviceUri, this.audienceUri);
            client.PerformRequestAsync(
                UriCreator.MakeUriAccessSessionResults(sessionId),
                "POST",
                (result) => GenericCallback(result, this.ResultsPosted, null),
                jsonBody,
                state,
                cancelToken);
        }

        /// <summary>
        /// Each entry of lastMsgInQueueIndices must lie in 0-3: for example {0, 2} passes, {1, 5}
        /// throws on the 5 before any request, and a null array skips the check. Duplicate indices
        /// are not rejected here.
        /// </summary>
        public void GetSessionsSummaryForUserAsync(
            ulong xuid,
            uint titleId,
            int? variant = null,
            bool? hasEnded = null,
            int[] lastMsgInQueueIndices = null,
            object state = null,
            CancelToken cancelToken = null)
        {
            if (lastMsgInQueueIndices != null)
            {
                foreach (var i in lastMsgInQueueIndices)
                {
                    if (i < 0 || i > 3)
                    {
                        throw new ArgumentException(
                            "Valid values for queue index are 0-3 inclusive.",
                            nameof(lastMsgInQueueIndices));
                    }
                }
            }

            var client = new MultiplayerClient(this.serviceUri, this.audienceUri);
            client.PerformRequestAsync(
                UriCreator.MakeUriGetSessionsSummary(xuid, titleId, variant, hasEnded, lastMsgInQueueIndices),
                "GET",
                (result) => GenericCallback(result, this.SessionsSummaryRetrieved, (ea, str) =>
                {
                    // Only the Summaries array of the parsed wrapper is kept on the event
                    // arguments.
                    ea.SessionSummaries = DataObjectsFactory.CreateGameSessionsSummaryArray(str).Summaries;
                }),
                null,
                state,
                cancelToken);
        }

        /// <summary>
        /// The player is picked by the sessionId and xuid in the address, so the body leaves xuid,
        /// gamertag and seat null. The customData is wrapped with FromValue, as the gamertag is in
        /// AddPlayerToSessionAsync.
        /// </summary>
        public void UpdatePlayerCustomDataAsync(
            string sessionId,
            ulong xuid,
            byte[] customData,
            object state = null,
            CancelToken cancelToken = null)
        {
            var body = DataObjectsFactory.CreatePlayerObject(null, null, null, OptionalParam<byte[]>.FromValue(customData));
            var client = new MultiplayerClient(this.serviceUri, this.audienceUri);
            client.PerformRequestAsync(
                UriCreator.MakeUriUpdatePlayerCustomData(sessionId, xuid),
                "POST",
                (result) => GenericCallback(result, this.PlayerCustomDataUpdated, (ea, str) =>
                {
                    // The reply is parsed into a Player, the same as after adding a player.
                    ea.Player = DataObjectsFactory.CreatePlayer(str);
                }),
                body,
                state,
                cancelToken);
        }
    }
}
