/*
 * JSON shape for a page of messages together with its paging information.
 */
using Newtonsoft.Json;

namespace EltaNix.Multiplayer.DataObjects.Messaging
{
    [JsonObject]
    public class MessageResults
    {
        public Message[] Results { get; set; }

        public PagingInfo PagingInfo { get; set; }
    }
}
