/*
 * Holds message header fields that Json.NET serializes under their property names, with Sender
 * capped at 16 characters.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;


namespace EltaNix.Multiplayer.DataObjects.Messaging
{
    [JsonObject(MemberSerialization.OptOut)]
    public class MessageHeader
    {
        private string _sender;

        public string Id { get; set; }

        public string Sender
        {
            get
            {
                return _sender;
            }

            set
            {
                // Null is allowed. Any non-null sender over 16 characters throws before the field
                // changes, including when Json.NET sets the property during deserialization.
                if (value != null && value.Length > 16)
                {
                    throw new ArgumentException("Sender string must have a maximum size of 16 characters.", "value");
                }

                _sender = value;
            }
        }

        public string SenderPlatform { get; set; }

        /// <summary>
        /// IsoDateTimeConverter writes these dates as ISO 8601 strings, and null values stay null.
        /// </summary>
        [JsonConverter(typeof(IsoDateTimeConverter))]
        public DateTime? Sent { get; set; }

        [JsonConverter(typeof(IsoDateTimeConverter))]
        public DateTime? Expiration { get; set; }

        public TargetPlatform[] TargetPlatforms { get; set; }

        public MessageRecipient[] Recipients { get; set; }
       
        public MessageType MessageType { get; set; }

        public uint TitleId { get; set; }
       
        public MessageAttributes[] Attributes { get; set; }
    }
}
