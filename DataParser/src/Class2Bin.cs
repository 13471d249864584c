/*
 * Serializes an object to compact XML text with no namespace declarations, and turns that text
 * into UTF-8 bytes. Utf8StringWriter makes the XML declaration say UTF-8 rather than the UTF-16
 * that StringWriter reports by default.
 */
using System;
using System.Xml.Serialization;
using System.IO;

using System.Text;


namespace DataParser
{
    public class Utf8StringWriter : StringWriter
    {
        public override Encoding Encoding
        {
            get
            {
                return Encoding.UTF8;
            }
        }
    }


    public class Class2Bin<T>
    {
        public string ConvertToString(T toSerialize)
        {
            try
            {
                using (var stringwriter = new Utf8StringWriter())
                {
                    // Uses the runtime type, so a derived instance keeps its own members; a null
                    // argument throws here and ends in the null return.
                    var serializer = new XmlSerializer(toSerialize.GetType());
                    var emptyNs = new XmlSerializerNamespaces();
                    // The single empty prefix/namespace pair suppresses the default xsi and xsd
                    // declarations on the root element.
                    emptyNs.Add(string.Empty, string.Empty);
                    serializer.Serialize(stringwriter, toSerialize, emptyNs);
                    // Removes whitespace between adjacent tags, e.g. "<a>\n  <b>" becomes
                    // "<a><b>".
                    return System.Text.RegularExpressions.Regex.Replace(stringwriter.ToString(), @">\s*<", "><");
                }
            
                }
            catch (Exception)
            {
            }
            return null;
        }

        public byte[] Convert(T msp)
        {
            // A null string from a failed conversion makes GetBytes throw ArgumentNullException.
            return System.Text.Encoding.UTF8.GetBytes(ConvertToString(msp));
        }
    }
}
