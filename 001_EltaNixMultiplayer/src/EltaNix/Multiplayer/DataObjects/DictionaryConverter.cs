namespace EltaNix.Multiplayer.DataObjects {
    using System;
    using System.Collections;
    using System.Globalization;
    using Newtonsoft.Json;

    /// <summary>
    /// Newtonsoft (JSON.Net) serializes generic dictionaries differently from how our services expect dictionaries to
    /// be serialized, so we force the serialization in the format expected.
    /// </summary>
    public class DictionaryConverter : JsonConverter {
        /// <summary>
        /// Determines whether this instance can convert the specified object type.
        /// </summary>
        /// <param name="objectType">Type of the object.</param>
        /// <returns>
        /// 	<c>true</c> if this instance can convert the specified object type; otherwise, <c>false</c>.
        /// </returns>
        public override bool CanConvert(Type objectType) {
            // Matches any type implementing the non-generic IDictionary, which Dictionary<TKey,
            // TValue> does. When the converter is applied through a JsonConverter attribute on a
            // property, Json.NET uses it without asking this method.
            return typeof (IDictionary).IsAssignableFrom(objectType);
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="DictionaryConverter"/> can read JSON.
        /// </summary>
        /// <value><c>true</c> if this instance can read JSON; otherwise, <c>false</c>.</value>
        public override bool CanRead {
            // With CanRead false, Json.NET deserializes dictionaries with its default handling, so
            // the serializer never calls ReadJson.
            get { return false; }
        }

        /// <summary>
        /// Reads the JSON representation of the object.
        /// </summary>
        /// <param name="reader">The <see cref="JsonReader"/> to read from.</param>
        /// <param name="objectType">Type of the object.</param>
        /// <param name="existingValue">The existing value of object being read.</param>
        /// <param name="serializer">The calling serializer.</param>
        /// <returns>The object value.</returns>
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue,
            JsonSerializer serializer) {
            // Reached only if ReadJson is called directly.
            throw new InvalidOperationException();
        }

        /// <summary>
        /// Writes the JSON representation of the object.
        /// </summary>
        /// <param name="writer">The <see cref="JsonWriter"/> to write to.</param>
        /// <param name="value">The value.</param>
        /// <param name="serializer">The calling serializer.</param>
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) {
            IDictionary dictionary = (IDictionary) value;

            writer.WriteStartObject();
            foreach (DictionaryEntry entry in dictionary) {
                // Keys are turned into text with the invariant culture so the property name does
                // not depend on the machine's locale; a key of 1.5 becomes "1.5", never "1,5". Two
                // distinct keys with the same text, such as 1 and "1", produce duplicate property
                // names.
                string propertyName = Convert.ToString(entry.Key, CultureInfo.InvariantCulture);
                writer.WritePropertyName(propertyName);

                // Each value goes through the calling serializer, so its settings and converters
                // apply, including to nested dictionaries.
                serializer.Serialize(writer, entry.Value);
            }
            writer.WriteEndObject();
        }
    }
}
