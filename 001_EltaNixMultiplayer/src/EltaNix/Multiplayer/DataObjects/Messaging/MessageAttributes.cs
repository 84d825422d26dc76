using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace EltaNix.Multiplayer.DataObjects.Messaging
{
    /// <summary>
    /// Attributes that can emulate a binary flags attribute.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum MessageAttributes 
    {
        /// <summary>
        /// Read is 0, the enum's default, so an unset value also serializes as "Read".
        /// </summary>
        Read = 0, 
    }
}
