/*
 * Message body kinds, which Json.NET serializes as their member names rather than numbers.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace EltaNix.Multiplayer.DataObjects.Messaging
{
    /// <summary>
    /// The type of message.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum MessageBodyType
    {
        /// <summary>
        /// Renaming a member changes its JSON text.
        /// </summary>
        Invitation, YourTurn, Nudge, GameOver, YouWin, YouLose, GameTie
    }
}
