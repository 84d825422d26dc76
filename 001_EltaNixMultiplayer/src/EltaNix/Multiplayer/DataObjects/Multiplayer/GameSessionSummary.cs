namespace EltaNix.Multiplayer.DataObjects.Multiplayer {
    using System;
    using Newtonsoft.Json;

    /// <summary>
    /// OptOut includes GroupId, typed object. On reading, Json.NET stores a primitive for a JSON
    /// scalar and a JToken for an object or array, so callers must check its runtime type.
    /// </summary>
    [JsonObject(MemberSerialization.OptOut)]
    public class GameSessionSummary {
        /// <summary>
        /// The identifier of the multiplayer game session.
        /// </summary>
        public string SessionId { get; set; }

        /// <summary>
        /// The identifier of the title in which the multiplayer game session was played.
        /// </summary>
        public uint TitleId { get; set; }

        /// <summary>
        // Gets or sets the optional identifier of the group to which this
        // session belongs.
        /// </summary>
        /// <remarks>
        // GroupIds are used to bring user generated content within the context of a
        // playable group.  For example groups of friends (to better represent a
        // team) or guilds - like clans, or unions.
        /// </remarks>
        public object GroupId { get; set; }

        /// <summary>
        // Gets or sets the optional identifier for denoting the game mode, quest,
        // invite type, etc. of this session.  Combined with Group, TitleId and
        // SessionId, can be used to indicate otherwise ambiguous "groups" within
        // a game.  We use a simple integer rather than "enum" to encourage game
        // developers to devise their own mode tracking without requiring title
        // update changes.
        /// </summary>
        public int Variant { get; set; }

        /// <summary>
        /// A backing field lets the setter enforce the 128-character limit. Deserialization also
        /// goes through the setter, so a longer display name in a response fails the whole summary.
        /// </summary>
        private string _displayName;
        /// <summary>
        // Gets or sets the title generated string to use to display session
        // information to users - this is typically some form of gametype,
        // team/clan, and map information. The length of the string must be less
        // than or equal to 128.
        /// </summary>
        public string DisplayName {
            get { return _displayName; }
            set {
                // Null and strings of up to 128 characters are stored. A 129-character string
                // throws and leaves the previous value in place.
                if (value == null || value.Length <= 128) {
                    _displayName = value;
                } else {
                    throw new ArgumentException(
                        "Display name must have a maximum size of 128 characters.", "value");
                }
            }
        }

        /// <summary>
        /// The list of players who participated in the session.
        /// </summary>
        public UserClaims[] RosterSummary { get; set; }

        /// <summary>
        // Gets or sets a value indicating whether the multiplayer session has
        // ended.
        /// </summary>
        public bool HasEnded { get; set; }

        /// <summary>
        // Gets or sets an array of GameMessage objects representing the last
        // messages sent by each player when this session was ended.  The order
        // of this array is implementation-defined and not guaranteed to be
        // deterministic.
        /// </summary>
        public GameMessage[] LastMessages { get; set; }
    }

    /// <summary>
    /// This class is used to deserialize a method response from mp.xboxlive.com in JSON format into strongly-typed instances.
    /// </summary>
    [JsonObject(MemberSerialization.OptOut)]
    public class GameSessionSummaryArray {
        /// <summary>
        /// An array of GameSessionSummary.
        /// </summary>
        public GameSessionSummary[] Summaries { get; set; }
    }
}
