using System;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using OBNOTO_lib;
using OBNOTO_lib.UDP_Cli;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The intercom's parsing and XML rebuilding (OBNOTO_lib ParseAssistant, XML_Parser, PrepXMLSendBuf) without sockets.
    /// </summary>
    public class ParseTests
    {
        [Fact]
        public void ParseAssistantRefusesOutOfRangeAndKeepsTheStyle()
        {
            int i;
            Assert.False(ParseAssistant.TryParse("3000000000", out i));
            double d;
            Assert.True(ParseAssistant.TryParse("1e3", NumberStyles.Float, out d));
            Assert.Equal(1000.0, d);
        }

        [Fact]
        public void XmlRebuildAndParserKeepEmptyElementsAttributesCDataAndText()
        {
            string xml = vt_msg_snd.XML_ReBuild("<a><b x=\"1\"/><c><![CDATA[<d>]]></c></a>");
            Assert.EndsWith("<a><b x=\"1\"></b><c><![CDATA[<d>]]></c></a>", new Regex(">\\s*<").Replace(xml, "><"));

            var msg = new XML_Parser().Parse("<vt_msg><header><action>Brama Łódź</action></header></vt_msg>");
            Assert.Equal("Brama Łódź", msg.header.action);
        }

        class Buf : PrepXMLSendBuf
        {
            public byte[] Reg() { return Register(1); }
            public byte[] Busy(ulong callId) { return SendBusyControl(0x65, 0x1cb, callId); }
        }

        [Fact]
        public void PrepXMLSendBufClosesEmptyElementsAndAnswersBusyToItsCaller()
        {
            var b = new Buf { mMacOBNOTO = "" };
            var reg = b.Reg();
            Assert.EndsWith("<macaddress></macaddress><kevetime>30000</kevetime></content></vt_msg>", Encoding.UTF8.GetString(reg, 32, reg.Length - 32));

            var busy = b.Busy(0x12345678UL);
            Assert.Equal("1233e8a812345678", Const.Tools.ByteArrayToHexString(busy, 32).Substring(24, 16));
        }
    }
}
