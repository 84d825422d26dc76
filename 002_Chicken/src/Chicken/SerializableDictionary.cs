/*
 * Lets a Dictionary be written and read by XmlSerializer. WriteXml writes each entry inside the
 * element the serializer has already opened, and ReadXml reads that same layout back into this
 * dictionary. Keys and values each go through their own XmlSerializer, so any type XmlSerializer
 * can handle will work as a key or a value.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Chicken
{
    /// <summary>
    /// A dictionary the XmlSerializer can read and write (experiment constants, the challenge of the week's config):
    /// each entry is written as &lt;item&gt;&lt;key&gt;..&lt;/key&gt;&lt;value&gt;..&lt;/value&gt;&lt;/item&gt;,
    /// key and value in their own XmlSerializer form.
    /// </summary>
    public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, IXmlSerializable
    {
        public SerializableDictionary()
        {
        }

        public SerializableDictionary(IDictionary<TKey, TValue> dictionary)
            : base(dictionary)
        {
        }

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            var keySerializer = new XmlSerializer(typeof(TKey));
            var valueSerializer = new XmlSerializer(typeof(TValue));

            // An empty wrapper element such as <Dict/> has no end tag. After stepping past it
            // there is nothing left to read, and without this return the loop would go on into the
            // next sibling's content.
            bool wasEmpty = reader.IsEmptyElement;
            reader.Read();
            if (wasEmpty)
                return;

            reader.MoveToContent();
            // Each pass reads one whole item. The loop stops at the wrapper's end tag, and the
            // ReadEndElement after the loop consumes that tag, so the reader is left just after
            // this element, where XmlSerializer expects it.
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.ReadStartElement("item");

                reader.ReadStartElement("key");
                var key = (TKey)keySerializer.Deserialize(reader);
                reader.ReadEndElement();

                reader.ReadStartElement("value");
                var value = (TValue)valueSerializer.Deserialize(reader);
                reader.ReadEndElement();

                // Add throws ArgumentException on a key that is already present, so a document
                // that repeats a key fails to load. Entries read before the repeat stay in the
                // dictionary, and existing entries are never cleared before reading.
                Add(key, value);

                reader.ReadEndElement();
                reader.MoveToContent();
            }
            reader.ReadEndElement();
        }

        public void WriteXml(XmlWriter writer)
        {
            var keySerializer = new XmlSerializer(typeof(TKey));
            var valueSerializer = new XmlSerializer(typeof(TValue));
            // Without this, Serialize adds the xsi and xsd namespace declarations to every key and
            // value element. Mapping the empty prefix to the empty namespace suppresses them.
            var noNamespaces = new XmlSerializerNamespaces();
            noNamespaces.Add("", "");

            foreach (KeyValuePair<TKey, TValue> pair in this)
            {
                writer.WriteStartElement("item");

                writer.WriteStartElement("key");
                keySerializer.Serialize(writer, pair.Key, noNamespaces);
                writer.WriteEndElement();

                writer.WriteStartElement("value");
                valueSerializer.Serialize(writer, pair.Value, noNamespaces);
                writer.WriteEndElement();

                writer.WriteEndElement();
            }
        }
    }
}
