/*
 * JSON-mapped attachment description: Guid id, name, content encoding, content type and length,
 * with no validation on any field.
 */
using System;
using Newtonsoft.Json;

namespace EltaNix.Multiplayer.DataObjects.Messaging
{
    [JsonObject]
    public class MessageAttachment
    {
        public Guid Id { get; set; }

        public string Name { get; set; }

        public string ContentEncoding { get; set; }

        public string ContentType { get; set; }

        public int ContentLength { get; set; }
    }
}
