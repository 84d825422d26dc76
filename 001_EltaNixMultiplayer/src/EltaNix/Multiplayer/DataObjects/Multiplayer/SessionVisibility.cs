using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace EltaNix.Multiplayer.DataObjects.Multiplayer
{
    /// <summary>
    /// Defines who may remove a player from a multiplayer session.
    /// NoOne = 0, The player cannot be removed from this session.
    /// Self = 1, The player can remove only themselves from this session.
    /// AnyPlayer = 2, Any player in the session can remove any other player in the session.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum PlayerAcl
        { 
            /// <summary>
            /// The order gives NoOne 0, Self 1, AnyPlayer 2, so reordering shifts these values; the
            /// default is NoOne.
            /// </summary>
            NoOne, Self, AnyPlayer
        }
}
