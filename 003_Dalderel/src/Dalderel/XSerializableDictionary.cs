/*
 * A dictionary that XmlSerializer can write and read: each pair becomes an <item> element holding
 * a <key> and a <value>, both written by an XmlSerializer for their types.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Dalderel
{
    public class XSerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, IXmlSerializable
    {
        private const string ItemElement = "item";
        private const string KeyElement = "key";
        private const string ValueElement = "value";

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            var keySerializer = new XmlSerializer(typeof(TKey));
            var valueSerializer = new XmlSerializer(typeof(TValue));
            // IsEmptyElement has to be read before ReadStartElement moves past the wrapper; an
            // empty wrapper such as <dict/> has no end tag, so returning here keeps ReadEndElement
            // below from failing.
            bool isEmpty = reader.IsEmptyElement;
            reader.ReadStartElement();
            if (isEmpty)
                return;

            // MoveToContent skips whitespace, so the loop runs once per item element and stops at
            // the wrapper's end tag.
            reader.MoveToContent();
            while (reader.NodeType == XmlNodeType.Element)
            {
                reader.ReadStartElement(ItemElement);
                reader.ReadStartElement(KeyElement);
                // Deserialize reads the whole element that Serialize wrote for the key, leaving
                // the reader on </key>.
                var key = (TKey)keySerializer.Deserialize(reader);
                reader.ReadEndElement();
                reader.ReadStartElement(ValueElement);
                var value = (TValue)valueSerializer.Deserialize(reader);
                reader.ReadEndElement();
                reader.ReadEndElement();
                // The indexer is used rather than Add, so a repeated key keeps its last value
                // instead of throwing.
                this[key] = value;
                reader.MoveToContent();
            }
            // Consumes the wrapper's end tag so the outer serializer carries on after it.
            reader.ReadEndElement();
        }

        /// <summary>
        /// Writes only the content; the wrapper element around it is written by the caller's
        /// serializer.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            var keySerializer = new XmlSerializer(typeof(TKey));
            var valueSerializer = new XmlSerializer(typeof(TValue));
            foreach (var pair in this)
            {
                writer.WriteStartElement(ItemElement);
                writer.WriteStartElement(KeyElement);
                keySerializer.Serialize(writer, pair.Key);
                writer.WriteEndElement();
                writer.WriteStartElement(ValueElement);
                valueSerializer.Serialize(writer, pair.Value);
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
        }
    }
}
