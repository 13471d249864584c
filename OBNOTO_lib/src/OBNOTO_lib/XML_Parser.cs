/*
 * vt_msg_snd.XML_ReBuild rewrites an XML string with indentation by copying it node by node.
 * XML_Parser.Parse turns message text into an IntercomsXML.vt_msg with XmlSerializer. The two are
 * independent; neither calls the other.
 */
using System;
using System.Text;
using System.Xml.Serialization;
using System.IO;
using IntercomsXML;
using System.Xml;
using OBNOTO_lib;


namespace OBNOTO_lib
{
    public static class vt_msg_snd
    {
        /// <summary>
        /// Node types not handled in the switch, such as whitespace and document types, are
        /// dropped, so the writer's indentation replaces the input layout.
        /// </summary>
        public static string XML_ReBuild( string xmlString )
        {
            StringBuilder sb = new StringBuilder();
            using ( XmlReader reader = XmlReader.Create( new StringReader( xmlString ) ) )
            {

                XmlWriterSettings settings = new XmlWriterSettings();
                settings.Indent = true;

                using ( XmlWriter writer = XmlWriter.Create( sb, settings ) )
                {
                    while ( reader.Read() )
                    {
                        switch ( reader.NodeType )
                        {
                            case XmlNodeType.Element:
                                writer.WriteStartElement( reader.Prefix, reader.LocalName, reader.NamespaceURI );
                                writer.WriteAttributes( reader, true );
                                // Empty elements get an end tag at once, so <a/> comes out as
                                // <a></a>. Without it the element would stay open and take the
                                // following siblings as its children.
                                if ( reader.IsEmptyElement )
                                    writer.WriteFullEndElement();
                                break;

                            case XmlNodeType.Text:
                                writer.WriteString( reader.Value );
                                break;

                            case XmlNodeType.CDATA:
                                writer.WriteCData( reader.Value );
                                break;

                            case XmlNodeType.ProcessingInstruction:
                            case XmlNodeType.XmlDeclaration:
                                // The XML declaration is written back as a processing instruction
                                // named xml.
                                writer.WriteProcessingInstruction( reader.Name, reader.Value );
                                break;
                            case XmlNodeType.Comment:
                                writer.WriteComment( reader.Value );
                                break;
                            case XmlNodeType.EndElement:
                                writer.WriteFullEndElement();
                                break;
                        }
                    }
                }

            }
            return ( sb.ToString() );
        }
    }


    public class XML_Parser
    {
        /// <summary>
        /// Returns null on any failure, such as malformed XML or a root element the serializer does
        /// not accept, so callers must check for null. The text is encoded to UTF-8 bytes and read
        /// back through a stream.
        /// </summary>
        public vt_msg Parse(string tx)
        {

            try
                {
                    Byte[] buf = System.Text.Encoding.UTF8.GetBytes(tx);
                    using (MemoryStream mio = new MemoryStream(buf))
                    {
                        // This instance is replaced by the deserialized object.
                        IntercomsXML.vt_msg vt_Rx_msg = new IntercomsXML.vt_msg();
                        XmlSerializer rset = new XmlSerializer(typeof(IntercomsXML.vt_msg));

                        using (XmlReader reader = XmlReader.Create(mio))
                        {
                            vt_Rx_msg = (IntercomsXML.vt_msg)rset.Deserialize(reader);
                        }
                        return vt_Rx_msg;
                    }
                }
                catch (Exception)
                {
                    return null;
                }

        }
    }
}
