namespace EltaNix.Multiplayer.DataObjects.Messaging {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Newtonsoft.Json;

    [JsonObject(MemberSerialization.OptOut)]
    public class MessageBody {
        /// <summary>
        /// The localized message text
        /// The dictionary key is the standard 5-character culture code for the localization and the associated value is the message.
        /// </summary>
        private Dictionary<string, string> _messageText;

        /// <summary>
        /// Keys and values are written as a plain JSON object through DictionaryConverter, with
        /// invariant-culture keys.
        /// </summary>
        [JsonConverter(typeof (DictionaryConverter))]
        public Dictionary<string, string> MessageText {
            get { return _messageText; }
            set {
                // Null is accepted. The whole dictionary is rejected if any value exceeds 250
                // characters. The check runs only on assignment, so entries added later to the
                // same dictionary instance are not checked.
                if (value != null && value.Values.Any(v => v.Length > 250)) {
                    throw new ArgumentException("A message string must have a maximum length of 250 characters.", "value");
                }
                _messageText = value;
            }
        }

        /// <summary>
        /// The partner data.
        /// </summary>
        /// <remarks>
        /// The dictionary allows at most 25 key-value pairs.
        /// </remarks>
        [JsonConverter(typeof (DictionaryConverter))]
        public Dictionary<string, string> PartnerData { get; set; }

        /// <summary>
        /// Gets or sets the message attachments.
        /// </summary>
        public MessageAttachment[] Attachments { get; set; }
    }
}
