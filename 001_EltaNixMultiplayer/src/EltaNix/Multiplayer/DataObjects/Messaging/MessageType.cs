using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace EltaNix.Multiplayer.DataObjects.Messaging
{
    /// <summary>
    /// Enum defining a message type that is Generic, System, or from a Title
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum MessageType
    {
        /// <summary>
        /// These serialize by name; the numeric order matters only where values are cast.
        /// </summary>
        Generic, System, FriendRequest,
        Multiplayer, ChatInvite, Title
    }
}
