/*
 * Sends messaging-service requests to read a user's inbox or outbox, delete a message or send one,
 * and reports each outcome through an event. Every method creates a new MultiplayerClient from the
 * proxy's service and audience URIs, builds the request URI with UriCreator, and starts an
 * asynchronous request. Its completion delegate hands the result to GenericCallback together with
 * the event to raise and, for reads, a parser. The caller's state and CancelToken pass straight
 * through to PerformRequestAsync.
 */
namespace EltaNix.Multiplayer.Proxies {
    using System;
    using Client;
    using DataObjects;
    using DataObjects.Messaging;

    public class MessageServiceProxy : ServiceProxy {
        public MessageServiceProxy(Uri serviceUri, Uri audienceUri)
            : base(serviceUri, audienceUri) {
        }

        public event EventHandler<MessageResultsEventArgs> InboxMessagesRetrieved;
        public event EventHandler<MultiplayerEventArgs> MessageDeleted;
        public event EventHandler<MessageResultsEventArgs> OutboxMessagesRetrieved;
        public event EventHandler<MultiplayerEventArgs> MessageSent;

        /// <summary>
        /// Optional filters and paging values (skipItems, continuationToken, maxItems) go to
        /// UriCreator exactly as given, nulls included. The GET carries no body, hence the null
        /// argument.
        /// </summary>
        public void GetInboxMessagesAsync(ulong xuid,
            uint? titleId = null,
            OptionalParam<string> attributes = null,
            int? skipItems = null,
            OptionalParam<string> continuationToken = null,
            int? maxItems = null,
            object state = null,
            CancelToken cancelToken = null) {
            MultiplayerClient client = new MultiplayerClient(serviceUri, audienceUri);
            string uri = UriCreator.MakeUriGetMsgInbox(xuid, titleId, attributes, skipItems, continuationToken, maxItems);
            client.PerformRequestAsync(uri, "GET", delegate(ServiceClientOperationResult result) {
                this.GenericCallback(result, InboxMessagesRetrieved,
                    delegate(MessageResultsEventArgs ea, string str) {
                        // Turns the response text into MessageResults on the event args that go
                        // with InboxMessagesRetrieved.
                        ea.MessageResults = DataObjectsFactory.CreateMessageResults(str);
                    });
            }, null, state, cancelToken);
        }

        public void DeleteMessageAsync(ulong xuid, string messageId, object state = null, CancelToken cancelToken = null) {
            MultiplayerClient client = new MultiplayerClient(serviceUri, audienceUri);
            string uri = UriCreator.MakeUriAccessMsg(xuid, messageId);
            // DELETE has no response payload to parse, so a null parser is passed and
            // MessageDeleted gets plain MultiplayerEventArgs.
            client.PerformRequestAsync(uri, "DELETE",
                delegate(ServiceClientOperationResult result) { this.GenericCallback(result, MessageDeleted, null); }, null,
                state, cancelToken);
        }

        public void GetOutboxMessagesAsync(ulong xuid,
            uint? titleId = null,
            OptionalParam<string> attributes = null,
            int? skipItems = null,
            OptionalParam<string> continuationToken = null,
            int? maxItems = null,
            object state = null,
            CancelToken cancelToken = null) {
            MultiplayerClient client = new MultiplayerClient(serviceUri, audienceUri);
            // Same as the inbox request but against the outbox URI, using OutboxMessagesRetrieved.
            string uri = UriCreator.MakeUriGetMsgOutbox(xuid, titleId, attributes, skipItems, continuationToken, maxItems);
            client.PerformRequestAsync(uri, "GET", delegate(ServiceClientOperationResult result) {
                this.GenericCallback(result, OutboxMessagesRetrieved,
                    delegate(MessageResultsEventArgs ea, string str) {
                        ea.MessageResults = DataObjectsFactory.CreateMessageResults(str);
                    });
            }, null, state, cancelToken);
        }

        public void SendMessageAsync(ulong xuid, Message message, object state = null, CancelToken cancelToken = null) {
            MultiplayerClient client = new MultiplayerClient(serviceUri, audienceUri);
            string uri = UriCreator.MakeUriSendMsg(xuid);
            // The message is serialized before the request starts, so an exception from
            // CreateMessageObject reaches the caller directly instead of through MessageSent.
            string messageBody = DataObjectsFactory.CreateMessageObject(message);
            client.PerformRequestAsync(uri, "POST",
                delegate(ServiceClientOperationResult result) { this.GenericCallback(result, MessageSent, null); }, messageBody,
                state, cancelToken);
        }
    }

    /// <summary>
    /// Provides event data for events returning a MessageResults object.
    /// </summary>
    public class MessageResultsEventArgs : MultiplayerEventArgs {
        /// <summary>
        /// Returned MessageResults object.
        /// </summary>
        public MessageResults MessageResults { get; set; }
    }
}
