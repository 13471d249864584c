using System.IO;
using System.Xml.Serialization;

namespace DataParser
{
    /// <summary>
    /// Generic class for storing XML file data
    /// </summary>
    public class XmlDateStorage
    {
        /// <summary>
        /// Deserializes an object from file
        /// </summary>
        public T FromXML<T>(string pth)
        {
            using(FileStream stream = new FileStream(pth, FileMode.Open))
            {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
                return (T)xmlSerializer.Deserialize(stream);
            }
        }
        /// <summary>
        /// Serializes an object to file
        /// </summary>
        public void ToXML<T>(string pth, T obj)
        {
            using (FileStream stream = new FileStream(pth, FileMode.Create))
            {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
                xmlSerializer.Serialize(stream, obj);
                stream.Close();
            }
        }
    }
}
