using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace EltaNix.Multiplayer.DataObjects.Friends
{
    /// <summary>
    /// Types of devices that can be represented
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum DeviceType
    {
        /// <summary>
        /// These names are the JSON strings read and written, so renaming a member changes the wire
        /// format.
        /// </summary>
        Other, Xbox, GamesForWindowsLive
    }
}
