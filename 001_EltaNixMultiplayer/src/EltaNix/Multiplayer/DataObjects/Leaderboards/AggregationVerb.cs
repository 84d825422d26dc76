using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace EltaNix.Multiplayer.DataObjects.Leaderboards
{
    /// <summary>
    /// Enum defining how to aggregate.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum AggregationVerb
    {
        /// <summary>
        /// Lowercase names are kept because they are sent as-is in JSON; renaming breaks the
        /// format.
        /// </summary>
        replace, min, max, add
    }
}
