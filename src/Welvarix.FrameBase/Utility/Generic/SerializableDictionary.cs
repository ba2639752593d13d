/*
 * A Dictionary that XmlSerializer can write and read through IXmlSerializable. Each pair becomes
 * an item element with key and value elements, and XmlSerializers for TKey and TValue handle the
 * contents. The surrounding element is written by the caller's serializer, so WriteXml writes only
 * the items, while ReadXml consumes the whole element, including its end tag.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Welvarix.FrameBase.Utility.Generic
{
    /// <summary>
    /// A dictionary XmlSerializer can write: &lt;dictionary&gt;&lt;item&gt;&lt;key&gt;…&lt;/key&gt;&lt;value&gt;…&lt;/value&gt;&lt;/item&gt;….
    /// Reading a missing key gives the default value.
    /// </summary>
    [XmlRoot("dictionary")]
    public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, IXmlSerializable
    {
        /// <summary>
        /// This indexer hides the base one, so a missing key gives default only when called through
        /// this type; called through Dictionary or IDictionary, the base indexer throws
        /// KeyNotFoundException.
        /// </summary>
        public new TValue this[TKey key]
        {
            get
            {
                TValue value;
                return TryGetValue(key, out value) ? value : default(TValue);
            }
            set { base[key] = value; }
        }

        public XmlSchema GetSchema()
        {
            // The IXmlSerializable convention is to return null here.
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
            XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));
            // This is read before Read moves past the start tag: an empty element has no end tag
            // to consume, so the method returns with nothing added.
            bool isEmpty = reader.IsEmptyElement;
            reader.Read();
            if (isEmpty) return;
            // The loop stops at the first non-element node, which is the dictionary's end tag.
            while (reader.MoveToContent() == XmlNodeType.Element)
            {
                reader.ReadStartElement("item");
                reader.ReadStartElement("key");
                TKey key = (TKey)keySerializer.Deserialize(reader);
                reader.ReadEndElement();
                reader.ReadStartElement("value");
                TValue value = (TValue)valueSerializer.Deserialize(reader);
                reader.ReadEndElement();
                // This uses a base assignment, so a repeated key keeps the last value instead of
                // throwing.
                base[key] = value;
                reader.ReadEndElement();
            }
            // This consumes the dictionary's end tag, leaving the reader just after the element.
            reader.ReadEndElement();
        }

        public void WriteXml(XmlWriter writer)
        {
            XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
            XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));
            XmlSerializerNamespaces namespaces = new XmlSerializerNamespaces();
            // An empty prefix and namespace keep the serializer from adding xsi and xsd
            // declarations to every key and value.
            namespaces.Add(string.Empty, string.Empty);
            foreach (KeyValuePair<TKey, TValue> item in this)
            {
                writer.WriteStartElement("item");
                writer.WriteStartElement("key");
                keySerializer.Serialize(writer, item.Key, namespaces);
                writer.WriteEndElement();
                writer.WriteStartElement("value");
                valueSerializer.Serialize(writer, item.Value, namespaces);
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
        }
    }
}
