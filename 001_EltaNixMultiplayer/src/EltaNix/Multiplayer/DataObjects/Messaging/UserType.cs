using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace EltaNix.Multiplayer.DataObjects.Messaging
{
    /// <summary>
    /// The type of user
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum UserType
    {
        /// <summary>
        /// These are sent as the strings "Xuid", "Gamertag" or "Email".
        /// </summary>
        Xuid, Gamertag, Email
    }
}
