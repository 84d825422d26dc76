using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace EltaNix.Multiplayer.DataObjects.Multiplayer
{
    /// <summary>
    /// Defines the visibility of the session.
    /// PlayersCurrentlyInSession = 0, the session will appear in queries only by users who are also
    /// in this current session.
    /// PlayersEverInSession = 1, the session will only appear in queries by users who have participated
    /// in a session of the game before.
    /// Everyone = 2, the session is completely public and will appear in all session queries.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum VisibilityLevel
    {
        /// <summary>
        /// The order yields the documented values 0, 1 and 2. The default,
        /// PlayersCurrentlyInSession, is the narrowest visibility.
        /// </summary>
        PlayersCurrentlyInSession, PlayersEverInSession, Everyone
    }
}
