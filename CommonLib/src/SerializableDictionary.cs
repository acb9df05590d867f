/*
 * A Dictionary that XmlSerializer can write and read through custom XML. Each pair becomes an item
 * element holding a key element and a value element. Each of these wraps the key or value as
 * serialized for its declared type; for an int key this is <key><int>5</int></key>. WriteXml
 * produces exactly the layout that ReadXml walks.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace CommonLib
{
    /// <summary>
    /// 可序列化字典
    /// </summary>
    /// <typeparam name="TKey">Key类型</typeparam>
    /// <typeparam name="TValue">Value类型</typeparam>
    public class SerializableDictionary<TKey, TValue>
        : Dictionary<TKey, TValue>, IXmlSerializable
    {
        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
            XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));

            // A self-closing dictionary element has no end tag, so once Read steps past it there
            // is nothing left to consume.
            bool wasEmpty = reader.IsEmptyElement;
            reader.Read();

            if (wasEmpty)
                return;

            // The loop runs until the dictionary's closing tag. MoveToContent at the end of each
            // pass skips whitespace, so this test sees either the next item or that end tag.
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.ReadStartElement("item");

                reader.ReadStartElement("key");
                TKey key = (TKey)keySerializer.Deserialize(reader);
                reader.ReadEndElement();

                reader.ReadStartElement("value");
                TValue value = (TValue)valueSerializer.Deserialize(reader);
                reader.ReadEndElement();

                // Add throws if the same key appears twice in the XML.
                this.Add(key, value);

                reader.ReadEndElement();
                reader.MoveToContent();
            }
            // Consumes the dictionary's own end tag, leaving the reader just past this element.
            reader.ReadEndElement();
        }

        /// <summary>
        /// Only the items are written here; the enclosing element is written by the caller.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
            XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));

            foreach (TKey key in this.Keys)
            {
                writer.WriteStartElement("item");

                writer.WriteStartElement("key");
                keySerializer.Serialize(writer, key);
                writer.WriteEndElement();

                writer.WriteStartElement("value");
                TValue value = this[key];
                valueSerializer.Serialize(writer, value);
                writer.WriteEndElement();


                writer.WriteEndElement();
            }
        }

    }
}
