/*
 * Saves objects as XML text in isolated storage and loads them back. WriteToFile serializes and
 * then writes the text. ReadFromFile reads the whole file and then deserializes it. Writing uses
 * the object's runtime type, while reading uses the type argument, so a read should name the type
 * that was written.
 */
using System.IO;
using System.IO.IsolatedStorage;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace CommonLib
{
    public class Localize
    {

        /// <summary>
        /// 写入文件
        /// </summary>
        /// <param name="path">文件路径</param>
        /// <param name="obj">obj对象</param>
        public static void WriteToFile(string path, object obj, IsolatedStorageFile isf)
        {
            string xmlString = XmlSerialize(obj);

            // Disposing the writer below also closes this stream.
            var isoStream = isf.CreateFile(path);
            using (StreamWriter writer = new StreamWriter(isoStream))
            {
                writer.Write(xmlString);
            }
        }

        /// <summary>
        /// xml序列化
        /// </summary>
        /// <typeparam name="T">需要序列化的类型</typeparam>
        /// <param name="obj">类对象</param>
        /// <returns>字符串</returns>
        public static string XmlSerialize<T>(T obj)
        {
            string serializeXml = string.Empty;
            // GetType rather than typeof(T), so an object passed as its base type is serialized as
            // its actual type; a null obj throws here.
            XmlSerializer ser = new XmlSerializer(obj.GetType());
            using (MemoryStream mem = new MemoryStream())
            {
                ser.Serialize(mem, obj);
                // Rewind after writing so the reader starts at the beginning of the XML.
                mem.Position = 0;
                serializeXml = new StreamReader(mem).ReadToEnd();
            }

            return serializeXml;
        }

        public static T ReadFromFile<T>(IsolatedStorageFile isf, string path)
        {
            // FileMode.Open throws if the file does not exist; the stream is closed when the
            // reader is disposed.
            var isfs = isf.OpenFile(path, FileMode.Open);
            string readString;
            using (StreamReader reader = new StreamReader(isfs))
            {
                readString = reader.ReadToEnd();
            }
            return XmlDeserialize<T>(readString);
        }


        /// <summary>
        /// xml反序列化
        /// </summary>
        /// <typeparam name="T">类型</typeparam>
        /// <param name="xmlString">需要反序列化的字符串</param>
        /// <returns>类对象</returns>
        public static T XmlDeserialize<T>(string xmlString)
        {
            T result = default(T);
            XmlSerializer ser = new XmlSerializer(typeof(T));
            // The text is turned into UTF-8 bytes so XmlReader can read it from a stream.
            using (System.IO.Stream mem = new MemoryStream(Encoding.UTF8.GetBytes(xmlString)))
            {
                using (XmlReader xr = XmlReader.Create(mem))
                {
                    object obj = ser.Deserialize(xr);
                    result = (T)obj;
                }
            }

            return result;

        }
    }
}
