/*
 * Pairs a message header with its body. With OptOut, Json.NET writes every public property.
 */
using Newtonsoft.Json;


namespace EltaNix.Multiplayer.DataObjects.Messaging
{
    [JsonObject(MemberSerialization.OptOut)]
    public class Message
    {
        public MessageHeader Header { get; set; }

        public MessageBody Body { get; set; }
    }
}
