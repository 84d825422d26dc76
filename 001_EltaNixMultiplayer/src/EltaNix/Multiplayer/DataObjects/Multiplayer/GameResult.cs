using Newtonsoft.Json;

namespace EltaNix.Multiplayer.DataObjects.Multiplayer
{
    [JsonObject(MemberSerialization.OptOut)]
    public class GameResult
    {
        public ulong Xuid { get; set; }

        public Outcome Outcome { get; set; }

        /// <summary>
        /// Score and Time are not nullable, so they always serialize, as 0 when unset.
        /// </summary>
        public long Score { get; set; }

        public long Time { get; set; }

        /// <summary>
        /// Binary result blob, specified in and out as base64 encoded string
        /// </summary>
        public byte[] Blob { get; set; }

    }
}
