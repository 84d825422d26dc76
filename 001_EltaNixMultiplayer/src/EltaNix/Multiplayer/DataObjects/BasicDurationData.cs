using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace EltaNix.Multiplayer.DataObjects
{
    /// <summary>
    /// Enum detailing the unit a duration is in
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum DurationUnit { Minutes, Hours, Days, Months };
}
