/*
 * JSON header carrying a resource's Guid identifier and its creation time, serialized as ISO 8601
 * text.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace EltaNix.Multiplayer.DataObjects
{
    [JsonObject]
    public class MyResourceHeader
    {
        public Guid Id { get; set; }

        [JsonConverter(typeof(IsoDateTimeConverter))]
        public DateTime Created { get; set; }
    }
}
