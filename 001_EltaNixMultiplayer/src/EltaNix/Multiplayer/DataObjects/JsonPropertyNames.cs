namespace EltaNix.Multiplayer.DataObjects
{
    /// <summary>
    /// Property names for Json objects.
    /// </summary>
    internal static class JsonPropertyNames
    {
        /// <summary>
        /// Identifier used to validate that the client is within the context of the game who'se
        /// session the client will be joining.
        /// </summary>
        public const string TitleId = "titleId";

        /// <summary>
        /// The maximum total number of players sin num members in the session.
        /// </summary>
        public const string MaxPlayers = "maxPlayers";

        /// <summary>
        /// An optional set of indentifiers for the level and difficulty setting the session
        /// is for.
        /// </summary>
        public const string Variant = "variant";

        /// <summary>
        /// A human readable name.
        /// </summary>
        public const string DisplayName = "displayName";

        /// <summary>
        /// App specific metadata for this session.
        /// </summary>
        public const string CustomData = "customData";

        /// <summary>
        /// The rules of who is able to discover the session.
        /// </summary>
        public const string Visibility = "visibility";

        /// <summary>
        /// An enum defining whether a player can be removed from a session.
        /// </summary>
        public const string PlayersCanBeRemovedBy = "playersCanBeRemovedBy";

        /// <summary>
        /// False if the session can be joined, true if there is no roste space reservered and
        /// no more players may join.
        /// </summary>
        public const string IsClosed = "isClosed";

        /// <summary>
        /// True in the event that the action has proceeded to win/loss/termination.
        /// </summary>
        public const string HasEnded = "hasEnded";

        /// <summary>
        /// Xbox UserId of invited user
        /// </summary>
        public const string Xuid = "xuid";

        /// <summary>
        /// Gamertag of invited user.
        /// </summary>
        public const string Gamertag = "gamertag";

        /// <summary>
        /// The user's current "zero based" index in the roster.
        /// A simple way to represent the initiative (ie. for turn taking).
        /// </summary>
        public const string SeatIndex = "seatIndex";

        /// <summary>
        /// Xbox UserId of sender
        /// </summary>
        public const string SenderXuid = "senderXuid";

        /// <summary>
        /// Message data sent from the client to the service, or from one player to another.
        /// Can be anything serializable.
        /// </summary>
        public const string Data = "data";

        /// <summary>
        /// Outcome
        /// </summary>
        public const string Outcome = "outcome";

        /// <summary>
        /// Score
        /// </summary>
        public const string Score = "score";

        /// <summary>
        /// Time
        /// </summary>
        public const string Time = "time";

        /// <summary>
        /// The serialized binary data of the file (reading is handled by contract definition)
        /// </summary>
        public const string Blob = "blob";
    }
}
