/*
 * JSON data object naming one message recipient; OptOut serializes every public property unless
 * excluded.
 */
using Newtonsoft.Json;

namespace EltaNix.Multiplayer.DataObjects.Messaging
{
    [JsonObject(MemberSerialization.OptOut)]
    public class MessageRecipient
    {
        public string UserId { get; set; }

        public UserType UserType { get; set; }
    }
}
