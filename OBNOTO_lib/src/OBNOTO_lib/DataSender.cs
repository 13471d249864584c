/*
 * Converts OBNOTORoutFR messages to and from UTF-8 XML bytes with XmlSerializer. Both directions
 * turn any exception into a null result, so callers must check for null.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace OBNOTO_lib
{
    public static class DataSender
    {
        public static OBNOTORoutFR Data2Class(byte[] data)
        {
            try
            {
                OBNOTORoutFR msp = new OBNOTORoutFR();
                XmlSerializer deserializer = new XmlSerializer(msp.GetType());
                String xmlText = Encoding.UTF8.GetString(data, 0, data.Length);
                StringReader reader = new StringReader(xmlText);
                // DTD processing is prohibited and no resolver is set, so documents that declare a
                // DTD fail to load. They end in the catch and the method returns null.
                XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
                using (XmlReader xmlReader = XmlReader.Create(reader, settings))
                {
                    msp = (OBNOTORoutFR) deserializer.Deserialize(xmlReader);
                }
                reader.Close();

                return msp;
            }
            catch (Exception)
            {
            }
            // Reached on any failure: null data, invalid UTF-8 or XML, or XML that does not match
            // OBNOTORoutFR.
            return null;
        }

        public static byte[] Class2Data(OBNOTORoutFR msp)
        {
            try
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    XmlSerializer serializer = new XmlSerializer(msp.GetType());
                    serializer.Serialize(ms, msp);

                    return ms.ToArray();
                }
            }
            catch (Exception)
            {
            }
            // A null msp throws at GetType inside the try, so it also returns null here.
            return null;
        }
    }
}
