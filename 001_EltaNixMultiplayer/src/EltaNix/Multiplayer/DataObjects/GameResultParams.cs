using EltaNix.Multiplayer.DataObjects.Multiplayer;

namespace EltaNix.Multiplayer.DataObjects
{
    /// <summary>
    /// Input for CreateGameResultsObject. GameResult fields are not nullable, so a null Score or
    /// Time is sent as 0.
    /// </summary>
    public class GameResultParams
    {
        /// <summary>
        /// Xuid for the player
        /// </summary>
        public ulong Xuid { get; set; }
        /// <summary>
        /// Game play outcome of player
        /// </summary>
        public Outcome Outcome { get; set; }
        /// <summary>
        /// Custom game play outcome score for the player
        /// </summary>
        public long? Score { get; set; }
        /// <summary>
        /// Game play time
        /// </summary>
        public long? Time { get; set; }
        /// <summary>
        /// Other game play data
        /// </summary>
        public OptionalParam<byte[]> Blob { get; set; }
    }
}
