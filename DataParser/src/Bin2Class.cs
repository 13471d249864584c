/*
 * Reads XML into an instance of T using XmlSerializer and returns default(T) if anything throws.
 * The byte-array overload decodes the bytes as UTF-8 and passes the text to the string overload.
 */
using System;
using System.Xml.Serialization;
using System.IO;
using System.Text;

namespace DataParser
{
    public class Bin2Class<T>
    {
        public T Convert(byte [] data)
        {
            // The bytes must be UTF-8 text; a byte order mark, if present, becomes a leading
            // character in the string.
            return Convert(System.Text.Encoding.UTF8.GetString(data));
        }

        public T Convert(string stringData)
        {

            try
            {
                T returnValue;
                using (StringReader textReader = new StringReader(stringData))
                {
                    returnValue = (T)new XmlSerializer(typeof(T)).Deserialize(textReader);
                using (StringWriter stringWriter = new StringWriter())
                {
                    new XmlSerializer(typeof(T)).Serialize(stringWriter, returnValue);
                    stringWriter.Close();
                    stringWriter.Dispose();
                    return returnValue;
                }
                    }
            }
            catch(Exception)
            {
            }

            // Reached only after a caught exception: null for reference types, zero-valued for
            // value types.
            return default(T);
        }
    }
}
