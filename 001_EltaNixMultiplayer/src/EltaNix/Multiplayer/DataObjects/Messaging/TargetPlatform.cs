/*
 * Target platform values, serialized by Json.NET as their member names.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace EltaNix.Multiplayer.DataObjects.Messaging
{
    /// <summary>
    /// Valid platform values.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum TargetPlatform
    {
        /// <summary>
        /// Renaming a member changes its JSON text.
        /// </summary>
        X360, WEB, PC, WP7
    }
}
