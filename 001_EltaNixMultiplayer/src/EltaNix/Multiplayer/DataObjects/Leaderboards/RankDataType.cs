using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace EltaNix.Multiplayer.DataObjects.Leaderboards
{
    /// <summary>
    /// Enum defining the types to be used in ranking
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum RankDataType
    {
        int32, int64, @float
    }
}
