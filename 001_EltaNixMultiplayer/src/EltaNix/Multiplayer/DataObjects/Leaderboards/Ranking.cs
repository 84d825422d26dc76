namespace EltaNix.Multiplayer.DataObjects.Leaderboards {
    using System.Collections.Generic;
    using Newtonsoft.Json;

    /// <summary>
    /// Json.NET writes a KeyValuePair as an object with "Key" and "Value" properties. It does not
    /// write it as a JSON property named by the verb.
    /// </summary>
    [JsonObject(MemberSerialization.OptOut)]
    public class Ranking {
        /// <summary>
        /// A 2-tuple containing an aggregation verb as the first
        /// parameter and an array of aggregation values as the
        /// second parameter.
        /// </summary>
        /// <remarks>
        /// Support for multiple aggregations per ranking was an
        /// anticipated feature that we elected not to pursue. Clients
        /// *should* be prepared to handle multiple aggregations per
        /// ranking but only one will be returned at this time.
        /// </remarks>
        public KeyValuePair<AggregationVerb, Aggregation[]> Aggregations { get; set; }
    }

    [JsonObject(MemberSerialization.OptOut)]
    public class Aggregation {
        /// <summary>
        /// Gets or sets the attribute identifier for this aggregation:
        /// I.e., the key for the mapped value.
        /// </summary>
        public int AttributeId { get; set; }
        /// <summary>
        /// Written as the enum member name rather than its integer value.
        /// </summary>
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public RankDataType Type { get; set; }
        public string Value { get; set; }
    }
}
