using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace EltaNix.Multiplayer.DataObjects.Multiplayer
{
    /// <summary>
    /// Enum defining the outcomes of a multiplayer match.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum Outcome
    {
        /// <summary>
        /// The explicit numbers matter only when casting; JSON carries the names.
        /// </summary>
        Win = 0, Loss = 1, Tie = 2
    }
}
