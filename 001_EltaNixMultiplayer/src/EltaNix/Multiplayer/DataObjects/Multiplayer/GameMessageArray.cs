/*
 * Holds the game messages that CreateGameMessageArray deserializes from one response.
 */
using Newtonsoft.Json;

namespace EltaNix.Multiplayer.DataObjects.Multiplayer
{
    [JsonObject(MemberSerialization.OptOut)]
    public class GameMessageArray
    {
        public GameMessage[] Messages { get; set; }
    }
}
