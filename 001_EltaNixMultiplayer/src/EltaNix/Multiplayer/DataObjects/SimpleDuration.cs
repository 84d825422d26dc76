namespace EltaNix.Multiplayer.DataObjects {
    using Newtonsoft.Json;

    /// <summary>
    /// Units has no StringEnumConverter, so it is written as the enum's integer value, unlike
    /// Ranking's Type.
    /// </summary>
    [JsonObject(MemberSerialization.OptOut)]
    public class SimpleDuration {
        /// <summary>
        /// The amount of a single unit that forms the duration
        /// </summary>
        public uint Value { get; set; }
        /// <summary>
        /// The units of the duration
        /// </summary>
        public DurationUnit Units { get; set; }
    }
}
