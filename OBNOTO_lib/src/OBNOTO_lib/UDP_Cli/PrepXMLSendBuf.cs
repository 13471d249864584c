/*
 * Builds the outgoing frames of the intercom dialogue. Each method fills a vt_msg, serializes it
 * with XmlSerializer, compacts it in ReXML_Writer and hands a hex header string plus the XML to
 * the inherited PrepareBuffSend. Registration frames use the configured OBNOTO number, device id,
 * IP and MAC. Call frames take media details from vtsLast, the last VTO message, which must be set
 * before CallResponse or CallAnswer run. CallResponse derives callIdAnswer and CallIdAnswerTx from
 * the shared static callIdInComming, and the poll, cancel, bye and hang-up frames reuse those
 * values, so it has to run first.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.Text.RegularExpressions;
using IntercomsXML;

namespace OBNOTO_lib.UDP_Cli
{
    public class PrepXMLSendBuf : Bufor.BuffSend
    {
        #region fields
        /// <summary>
        /// Placeholders until these fields are filled in; they are sent as they stand otherwise,
        /// e.g. a register built before setup carries ??? as its MAC.
        /// </summary>
        internal string mMacOBNOTO = "???";
        internal string mIP_OBNOTO = "???";
        internal string mIP_VTO = "???";
        /// <summary>
        /// When non-empty, this address replaces the OBNOTO address in audiosend and videosend, and
        /// the two port fields below replace those ports when non-zero.
        /// </summary>
        public string mIP_OBNOTO_Extra = string.Empty;
        internal int port = -1;
        internal int mTelnumOBNOTO = -1;
        internal int mTelnumOBNOTO_Reg = -1;
        internal string device_idOBNOTO = "???";
        internal string retdescription = "???";
        // const
        const int uatype = 51;
        const int keve_time = 30000;
        internal VT_Mngr.RecVTO mRecVto;
        public int mPortVideo_OBNOTO_Extra = 0;
        public int mPortAudio_OBNOTO_Extra = 0;
        internal string device_idVTO;
        /// <summary>
        /// Static, so every instance reads the same incoming call id; the call frames format it
        /// into their headers and call ids.
        /// </summary>
        internal static ulong callIdInComming;
        internal ulong callIdAnswer;
        internal int call_Hdr;
        internal int audioEncoding;
        internal int videoEncoding;
        internal int audioSendPort;
        internal int audioRcvPort;
        internal int videoRcvPort;
        /// <summary>
        /// Last message received from the VTO; the Fill methods read its media blocks without null
        /// checks, so it must be set before any call frame is built.
        /// </summary>
        internal vt_msg vtsLast;
        /// <summary>
        /// Decimal callIdAnswer followed by decimal callIdInComming, set by CallResponse and copied
        /// into the callid of later call frames; it is null until CallResponse runs.
        /// </summary>
        protected string CallIdAnswerTx { get; set; }
        public int NumTelVTO { get; protected set; }
        #endregion
        //=======================
        #region writer XML
        private void HeaderCommandFromToDecorator(vt_msgHeader msgHeader, string fromDispName, string toHost)
        {
            // Puts the VTO device id with endtype 52 in from, and puts the registered OBNOTO
            // number, OBNOTO device id and given host with endtype 51 in to; callers wanting no
            // from name pass null or clear it afterwards.
            msgHeader.from = new vt_msgHeaderFrom();
            msgHeader.from.displayname = fromDispName;
            msgHeader.from.deviceid = device_idVTO;
            msgHeader.from.endtype = "52";              // const 

            msgHeader.to = new vt_msgHeaderTO();
            msgHeader.to.displayname = mTelnumOBNOTO_Reg.ToString();
            msgHeader.to.deviceid = device_idOBNOTO;
            msgHeader.to.host = toHost;
            msgHeader.to.endtype = "51";                // const

        }
        //---------------------------
        private string ReXML_Writer(StringWriter textWriter)
        {
            // Copies the serializer output through a reader into a second writer, taking only
            // element names, text, comments and processing instructions. Attributes, such as the
            // namespace declarations XmlSerializer puts on the root, are therefore dropped, and
            // whitespace nodes are skipped.
            string s = textWriter.ToString();
            StringBuilder sb = new StringBuilder();
            using (XmlReader xmlReader = XmlReader.Create(new StringReader(s)))
            {
                XmlWriterSettings ws = new XmlWriterSettings();
                ws.Indent = true;

                using (XmlWriter xmlWriter = XmlWriter.Create(sb, ws))
                {
                    while (xmlReader.Read())
                    {
                        switch (xmlReader.NodeType)
                        {
                            case XmlNodeType.Element:
                                xmlWriter.WriteStartElement(xmlReader.Name);
                                // A self-closing element is written back as a start and end pair,
                                // e.g. <x/> becomes <x></x>.
                                if (xmlReader.IsEmptyElement)
                                    xmlWriter.WriteFullEndElement();
                                break;
                            case XmlNodeType.Text:
                                xmlWriter.WriteString(xmlReader.Value);
                                break;
                            case XmlNodeType.ProcessingInstruction:
                            case XmlNodeType.XmlDeclaration:
                                switch (xmlReader.Name)
                                {
                                    // The declaration is rebuilt with the version only, so the
                                    // utf-16 encoding reported through StringWriter is not carried
                                    // over.
                                    case "xml":
                                        xmlWriter.WriteProcessingInstruction(xmlReader.Name,
                                            "version=\"1.0\" ");
                                        break;
                                    default:
                                        xmlWriter.WriteProcessingInstruction(xmlReader.Name,
                                            xmlReader.Value);
                                        break;

                                }
                                break;
                            case XmlNodeType.Comment:
                                xmlWriter.WriteComment(xmlReader.Value);
                                break;
                            case XmlNodeType.EndElement:
                                xmlWriter.WriteFullEndElement();
                                break;
                        }
                    }
                }
            }
            string x = sb.ToString();
            // Indent adds line breaks and spaces between tags, and this regex removes them again,
            // giving one line; text made only of whitespace between tags is removed too.
            return new Regex(">\\s*<").Replace(x, "><");
        }
        //----------------
        vt_msg VT_Msg_Prep(METOHOD method, string action, int cseq)
        {
            // Returns a message with the header method, action and cseq set and a content whose
            // listed fields start null, so each caller fills only what its frame needs.
            vt_msg vt = new vt_msg();
            vt.header = new vt_msgHeader();
            vt.content = new vt_msgContent();
            vt.header.method = method;
            vt.header.action = action;
            vt.header.cseq = cseq;
            // Zero or a negative value ends up null, e.g. InCommingCallResponsePooling passes 0,
            // so its XML carries no cseq.
            if(cseq <= 0)
                vt.header.cseq = null; // nie wysyla cseq
            vt.content.uatype = null;
            vt.content.deviceid = null;
            vt.content.retcode = null;
            vt.content.telnum = null;
            vt.content.port = null;
            return vt;
        }
        //---------------------------
        StringWriter XML_Serialize(vt_msg vt_msg)
        {
            // A new XmlSerializer is created on each call; the returned writer holds the raw XML
            // that ReXML_Writer then reshapes.
            var textWriter = new StringWriter();
            XmlSerializer serializer = new XmlSerializer(vt_msg.GetType());
            serializer.Serialize(textWriter, vt_msg);
            return textWriter;
        }
        #endregion
        //=======================
        #region Render BuffSend
        // preregister
        //--------------------------
        protected byte[] PREREGISTER(int cseq)
        {
            #region xml write
            // Pre-registration content carries only the OBNOTO number. Unlike Register, its header
            // holds a fixed value in the second group instead of the XML length, and cseq fills
            // one four-digit group, e.g. 5 gives 0005.
            vt_msg vt_msgReg = VT_Msg_Prep(
            METOHOD.OBNOTO_TO_VTS_PREREG_REQ,
            "OBNOTO_TO_VTO_PREREG_REQ",
            cseq);
            //--------------
            vt_msgReg.content.telnum = new vt_msgContentTelnum();
            vt_msgReg.content.telnum.Value = mTelnumOBNOTO;

            //----------------       
            var textWriter = XML_Serialize(vt_msgReg);
            string xmlStr = ReXML_Writer(textWriter);
            //---------------- XML END
            #endregion
            #region PrepareBuffSend
            string hdr = string.Format(
            "ee000028" +
            "000000b2" +
            "3334" +
            "0101" +
            "00000000" +
            "00000000" +
            "0000" +
            "{0:x4}" + // cseq
            "0000000000000000",
             cseq);
            byte[] bufferSend = PrepareBuffSend(hdr, xmlStr);
            //----------------
            return bufferSend;
            #endregion
        }
        /// <summary>
        /// Registration content adds type 51, the device id, IP, MAC and kevetime 30000 to the
        /// number. The second header group holds the XML character count in four hex digits, e.g.
        /// 300 characters give 0000012c; a count above 0xFFFF gives more digits and shifts the rest
        /// of the header.
        /// </summary>
        protected byte[] Register(int cseq)
        {
            #region xml write
            vt_msg vt_msgReg = VT_Msg_Prep(
            METOHOD.OBNOTO_TO_VTS_REG_REQ,
            "obnoto to vts register request",
            cseq);
            //--------------
            vt_msgReg.content.telnum = new vt_msgContentTelnum();
            vt_msgReg.content.telnum.Value = mTelnumOBNOTO;
            vt_msgReg.content.uatype = uatype.ToString();  // obnoto:51, vto: 52
            vt_msgReg.content.deviceid = device_idOBNOTO;
            vt_msgReg.content.ipaddress = mIP_OBNOTO;
            vt_msgReg.content.macaddress = mMacOBNOTO;
            vt_msgReg.content.kevetime = keve_time.ToString(); // 30000

            // XML End
            //----------------       
            var textWriter = XML_Serialize(vt_msgReg);
            string xmlStr = ReXML_Writer(textWriter);
            //---------------- XML END
            #endregion
            #region PrepareBuffSend
            string hdr = string.Format(
            "ee000028" + // start
            "0000{0:x4}" +
            "3334" + "0201" +
            "00000000" +
            "00000000" +
            "0000" +
            "{1:x4}" + // cseq
            "0000000000000000",
             xmlStr.Length,
             cseq);
            byte[] bufferSend = PrepareBuffSend(hdr, xmlStr);
            //----------------
            return bufferSend;
            #endregion
        }
        //--------------------
        protected byte[] PoolHDR74(int cseq, int noSes)
        {
            // Header-only frame with a null body: cseq goes in four hex digits and noSes in the
            // low half of the next eight-digit group, e.g. noSes 2 gives 00000002.
            string hdr = string.Format(
                        "ee000028" +
                     "00000000" +
                     "333402" +
                     "03" +
                     "00000000" +
                     "00000000" +
                     "0000" +
                     "{0:x4}" +
                     "0000{1:x4}" + //no ses
                     "00000000", // data
                     cseq, noSes);
            byte[] bufferSend = PrepareBuffSend(hdr, null);
            return bufferSend;
        }
        //-------------------------------
        protected byte[] SendControl(vt_msg vto_msgRcv, byte[] hdrRcv)
        {
            #region
            // Answers a received event with retcode 200 and OK, reusing its cseq; header.cseq must
            // hold a value, or .Value throws.
            var method = METOHOD.OBNOTO_TO_VTS_EVENT_RSP;
            var action = "obnoto to vto event response";
            var cseq = vto_msgRcv.header.cseq.Value;
            vt_msg vt_msgReg = VT_Msg_Prep(method, action, cseq);
            //--------------
            HeaderCommandFromToDecorator(vt_msgReg.header, mTelnumOBNOTO.ToString(), mIP_OBNOTO);
            vt_msgReg.header.from.displayname = null;
            vt_msgReg.content.retcode = "200";  
            vt_msgReg.content.retdescription = "OK";
            //---------------- extra      

            byte[] seqNo = new byte[4];
            // Bytes 24 to 27 of the received header are read with BitConverter, passed through
            // BigEndian.ToBigEndian and echoed in the last header group, so hdrRcv must be at
            // least 28 bytes long.
            Array.Copy(hdrRcv, /*start*/24, seqNo, 0, 4);
            var rcvSeqNo = BitConverter.ToInt32(seqNo, 0);
            rcvSeqNo = BigEndian.ToBigEndian(rcvSeqNo);

            var textWriter = XML_Serialize(vt_msgReg);
            string xmlStr = ReXML_Writer(textWriter);
            // The header groups are, in order: the XML length in four digits, two zero groups, the
            // received cseq, and the echoed value.
            string hdr = string.Format(
            "ee000028" + // start
            "0000{3:x4}" +
            "3334" + "0304" +
            "{1:x8}" +
            "{2:x8}" +
            "{0:x8}" +
            "{4:x8}" +
            "00c80000",
            vto_msgRcv.header.cseq, 0, 0,
            xmlStr.Length,
            rcvSeqNo
            );
            byte[] bufferSend = PrepareBuffSend(hdr, xmlStr);
            #endregion
            return bufferSend;
        }
        //---------------
        protected byte[] CallResponse(int cseq, int noSes)
        {
            #region xml write
            // Accepts the incoming call. It fixes the answer call id, then fills timing and all
            // four media blocks from vtsLast, so vtsLast needs audioreceive and videoreceive.
            vt_msg vt_msgCall = VT_Msg_Prep(
            METOHOD.OBNOTO_TO_VTS_MEDIA_REQ,
            "obnoto to vto Invite response",
            cseq);
            // Keeps only bits 16 to 31 of the incoming id and subtracts 5976, e.g. 0x12345678
            // gives 0x12340000 - 0x1758 = 0x1233E8A8. In an unchecked context an id below 0x10000
            // wraps to a huge ulong.
            callIdAnswer = (callIdInComming & 0xFFFF0000UL) - 5976UL;
            // Both ids are written in decimal with no separator, e.g. 305391784 and 305419896 give
            // 305391784305419896.
            CallIdAnswerTx = string.Format("{0}{1}", callIdAnswer, callIdInComming);
            vt_msgCall.header.callid = CallIdAnswerTx;
            // XML
            //----------------XML msginfo timing
            HeaderCommandFromToDecorator(vt_msgCall.header, null, "0.0.0.0");
            //--------------
            vt_msgCall.content.msginfo = new vt_msgContentMsginfo();
            vt_msgCall.content.msginfo.maxringtime = TimersCalls.MaxRingTime;
            vt_msgCall.content.msginfo.maxleavetime = TimersCalls.MaxLeaveTime;
            vt_msgCall.content.msginfo.maxtalktime = TimersCalls.MaxTalkTime;
            vt_msgCall.content.msginfo.mediasaveflag = 0;
            //----------------XML audiosend
            FillAudioSend(ref vt_msgCall, false);
            //----------------XML audioreceive
            FillAudioRecive(ref vt_msgCall);
            //----------------XML videoreceive
            FillVideoReceive(ref vt_msgCall);
            //----------------XML:videosend
            FillVideoSend(ref vt_msgCall);
            // XML End
            //----------------       
            var textWriter = XML_Serialize(vt_msgCall);
            string xmlStr = ReXML_Writer(textWriter);
            //---------------- XML END
            #endregion
            #region PrepareBuffSend
            string hdr = string.Format(
            "ee000028" + // start
            "0000{4:x4}" +
            "3334" + "0802" +
            "{3:x8}" +
            "{2:x8}" +
            "{0:x8}" +
            "{1:x8}" +
            "00b40000",
            cseq, noSes, callIdInComming, callIdAnswer, xmlStr.Length
            );
            // The header above holds the XML length, then callIdAnswer, callIdInComming, cseq and
            // noSes in eight hex digits each. The other call frames reuse this layout and change
            // only the four-digit code after 3334 and the last group.
            byte[] bufferSend = PrepareBuffSend(hdr, xmlStr);
            #endregion
            return bufferSend;
        }
        //-----------------------
        private string GetIpVideoRecive()
        {
            // Throws if vtsLast or its videoreceive block is null; the same address also keys the
            // port lookups in FillAudioSend and FillVideoSend.
            return vtsLast.content.videoreceive.ipaddress;
        }
        //-----------------------
        void FillAudioSend(ref vt_msg vt_msgCall, bool portAudioSw)
        {
            // If the last VTO message had an audiosend block, its protocol and encoding are copied
            // with port 20000 and bitrate 64. Otherwise the port comes from
            // Const.Ports.GetPortAudioSend for the VTO video-receive address, encoding is 97, and
            // protocol and bitrate stay null.
            vt_msgCall.content.audiosend = new vt_msgContentAudiosend();
            vt_msgCall.content.audiosend.ipaddress = mIP_OBNOTO;
            if (vtsLast.content.audiosend != null)
            {
                vt_msgCall.content.audiosend.port = 20000;
                vt_msgCall.content.audiosend.mediatransprotocol = vtsLast.content.audiosend.mediatransprotocol;
                vt_msgCall.content.audiosend.encoding = vtsLast.content.audiosend.encoding;
                vt_msgCall.content.audiosend.bitrate = 64;
            }
            else
            {
                vt_msgCall.content.audiosend.port = Const.Ports.GetPortAudioSend(vtsLast.content.videoreceive.ipaddress);
                // CallAnswer passes true and CallResponse passes false, so only the answer frame
                // forces port 20000 in this branch.
                if (portAudioSw)
                    vt_msgCall.content.audiosend.port = 20000;
                vt_msgCall.content.audiosend.mediatransprotocol = null;
                vt_msgCall.content.audiosend.encoding = 97;
                vt_msgCall.content.audiosend.bitrate = null;
            }
            //FillAudioSendExtra
            if (!string.IsNullOrEmpty(mIP_OBNOTO_Extra))
                vt_msgCall.content.audiosend.ipaddress = mIP_OBNOTO_Extra;
            // The extras are applied after both branches, so a non-empty extra address or a
            // non-zero extra port always takes effect.
            if (mPortAudio_OBNOTO_Extra != 0)
                vt_msgCall.content.audiosend.port = mPortAudio_OBNOTO_Extra;
        }
        /// <summary>
        /// Copies protocol, encoding and bitrate from the VTO's audioreceive block, which must not
        /// be null, and points the stream at the VTO address on port 20000.
        /// </summary>
        void FillAudioRecive(ref vt_msg vt_msgCall)
        {
            vt_msgCall.content.audioreceive = new vt_msgContentAudioreceive();
            vt_msgCall.content.audioreceive.mediatransprotocol = vtsLast.content.audioreceive.mediatransprotocol;
            vt_msgCall.content.audioreceive.encoding = vtsLast.content.audioreceive.encoding;
            vt_msgCall.content.audioreceive.ipaddress = mIP_VTO;
            vt_msgCall.content.audioreceive.port = 20000;
            vt_msgCall.content.audioreceive.bitrate = vtsLast.content.audioreceive.bitrate;
        }
        /// <summary>
        /// Copies each field of the VTO's videoreceive block unchanged, with the address read
        /// through GetIpVideoRecive.
        /// </summary>
        void FillVideoReceive(ref vt_msg vt_msgCall)
        {
            vt_msgCall.content.videoreceive =
                                    new vt_msgContentVideoreceive();
            vt_msgCall.content.videoreceive.mediatransprotocol = vtsLast.content.videoreceive.mediatransprotocol;
            vt_msgCall.content.videoreceive.encoding = vtsLast.content.videoreceive.encoding;
            vt_msgCall.content.videoreceive.ipaddress = GetIpVideoRecive();
            vt_msgCall.content.videoreceive.port = vtsLast.content.videoreceive.port;
            vt_msgCall.content.videoreceive.bitrate = vtsLast.content.videoreceive.bitrate;
            vt_msgCall.content.videoreceive.framerate = vtsLast.content.videoreceive.framerate;
            vt_msgCall.content.videoreceive.mediaformat = vtsLast.content.videoreceive.mediaformat;
        }
        /// <summary>
        /// Uses fixed video values (protocol 1, encoding 96, bitrate 1024, 25 frames, format 800),
        /// the OBNOTO address, and a port from Const.Ports.GetPortVideoSend keyed by the VTO
        /// video-receive address. The extras override these as in FillAudioSend.
        /// </summary>
        void FillVideoSend(ref vt_msg vt_msgCall)
        {
            vt_msgCall.content.videosend = new vt_msgContentVideosend();
            vt_msgCall.content.videosend.mediatransprotocol = 1;
            vt_msgCall.content.videosend.encoding = 96;
            vt_msgCall.content.videosend.ipaddress = mIP_OBNOTO;
            vt_msgCall.content.videosend.port = Const.Ports.GetPortVideoSend(vtsLast.content.videoreceive.ipaddress);
            vt_msgCall.content.videosend.bitrate = 1024;
            vt_msgCall.content.videosend.framerate = 25;            
            vt_msgCall.content.videosend.mediaformat = 800;         
            //FillVideoSendExtra
            if (!string.IsNullOrEmpty(mIP_OBNOTO_Extra))
                vt_msgCall.content.videosend.ipaddress = mIP_OBNOTO_Extra;
            if (mPortVideo_OBNOTO_Extra != 0)
                vt_msgCall.content.videosend.port = mPortVideo_OBNOTO_Extra;
        }
        //-----------------------
        void PrepareAnswerCallPollCancelHangUp(ref vt_msg vt_msgCall)
        {
            // Shared by the poll, cancel and hang-up frames: it uses CallIdAnswerTx from
            // CallResponse, puts the VTO number as the from name, and sets host 0.0.0.0.
            vt_msgCall.header.callid = CallIdAnswerTx;
            HeaderCommandFromToDecorator(vt_msgCall.header, NumTelVTO.ToString(), "0.0.0.0");
        }
        //-----------------------
        protected byte[] InCommingCallResponsePooling(int cseq, int noSes,  string magicNum)
        {
            #region xml write
            // Built with cseq 0, so no cseq is written, and with content removed, so the XML holds
            // only the header.
            vt_msg vt_msgCall = VT_Msg_Prep(
            METOHOD.OBNOTO_TO_VTS_MEDIA_REQ,
            "obnoto to vto unknown",
            0);
            vt_msgCall.content = null;
            //-------
            PrepareAnswerCallPollCancelHangUp(ref vt_msgCall);
            //-------------------
            var textWriter = XML_Serialize(vt_msgCall);
            string xmlStr = ReXML_Writer(textWriter);
            //---------------- XML END
            #endregion
            #region PrepareBuffSend
            string hdr = string.Format(
            "ee000028" +
            "0000{0:x4}" +
            "3334" + "080d" +
            "{1}" +
            "{2:x16}" +
            "00c80000",
            xmlStr.Length,
            magicNum,
            noSes
            );
            // magicNum goes into the header exactly as given, with no formatting, followed by
            // noSes as sixteen hex digits, e.g. 3 gives 0000000000000003.
            byte[] bufferSend = PrepareBuffSend(hdr, xmlStr);
            #endregion
            return bufferSend;
        }
        //--------------------
        protected byte[] CallResponsePooling(int cseq, int noSes)
        {
            #region xml write
            // Same header-only XML and code 080d as the incoming-call poll, but it keeps the
            // caller's cseq and uses the full call-id layout of CallResponse.
            vt_msg vt_msgCall = VT_Msg_Prep(
            METOHOD.OBNOTO_TO_VTS_MEDIA_REQ,
            "obnoto to vto unknown",
            cseq);
            //--------------
            PrepareAnswerCallPollCancelHangUp(ref vt_msgCall);
            vt_msgCall.content = null;
            //----------------       
            var textWriter = XML_Serialize(vt_msgCall);
            string xmlStr = ReXML_Writer(textWriter);
            //---------------- XML END
            #endregion
            #region PrepareBuffSend
            string hdr = string.Format(
            "ee000028" +
            "0000{4:x4}" +
            "3334" + "080d" +
            "{3:x8}" +
            "{2:x8}" +
            "{0:x8}" +
            "{1:x8}" +
            "00c80000",
            cseq, noSes, callIdInComming, callIdAnswer, xmlStr.Length
            );
            byte[] bufferSend = PrepareBuffSend(hdr, xmlStr);
            #endregion
            return bufferSend;
        }
        //--------------------
        protected byte[] CallCancel(int cseq, int noSes)
        {
            #region xml write
            // Uses method HANGUP_REQ and, unlike the pollers, keeps the empty content from
            // VT_Msg_Prep; its header differs from CallResponse's in code 0809 and the last group.
            vt_msg vt_msgCall = VT_Msg_Prep(
            METOHOD.HANGUP_REQ,
            "obnoto to vto Cancel response",
            cseq);
            PrepareAnswerCallPollCancelHangUp(ref vt_msgCall);
            //----------------       XML
            var textWriter = XML_Serialize(vt_msgCall);
            string xmlStr = ReXML_Writer(textWriter);
            //---------------- XML END
            #endregion
            #region PrepareBuffSend
            string hdr = string.Format(
            "ee000028" +
            "0000{4:x4}" +
            "3334" + "0809" +
            "{3:x8}" +
            "{2:x8}" +
            "{0:x8}" +
            "{1:x8}" +
            "00c80000",
            cseq, noSes, callIdInComming, callIdAnswer, xmlStr.Length
            );
            byte[] bufferSend = PrepareBuffSend(hdr, xmlStr);
            #endregion
            return bufferSend;
        }
        //--------------------
        protected byte[] CallBeyRequest(int cseq, int noSes)
        {
            // Sets the same call id and header fields as PrepareAnswerCallPollCancelHangUp
            // directly, drops the content, and ends its header with a zero group under code 080a.
            vt_msg vt_msgCall = VT_Msg_Prep(
            METOHOD.OBNOTO_TO_VTS_MEDIA_REQ,
            "obnoto to vto Bye request",
            cseq);
            //--------------
            vt_msgCall.header.callid = CallIdAnswerTx;
            HeaderCommandFromToDecorator(vt_msgCall.header, NumTelVTO.ToString(), "0.0.0.0");
            //--------------
            vt_msgCall.content = null;
            //----------------       XML
            var textWriter = XML_Serialize(vt_msgCall);
            string xmlStr = ReXML_Writer(textWriter);
            //---------------- XML END
            #region PrepareBuffSend
            string hdr = string.Format(
            "ee000028" +
            "0000{4:x4}" +
            "3334" + "080a" +
            "{3:x8}" +
            "{2:x8}" +
            "{0:x8}" +
            "{1:x8}" +
            "00000000",
            cseq, noSes, callIdInComming, callIdAnswer, xmlStr.Length
            );
            byte[] bufferSend = PrepareBuffSend(hdr, xmlStr);
            #endregion
            return bufferSend;
        }
        //--------------------
        protected byte[] CallHangUp(int cseq, int noSes)
        {
            #region xml write
            // Same method and code 0802 as CallResponse, distinguished in the header only by the
            // last group 03210000; it keeps the empty content.
            vt_msg vt_msgCall = VT_Msg_Prep(
            METOHOD.OBNOTO_TO_VTS_MEDIA_REQ,
            "obnoto to vto Invite response",
            cseq);
            PrepareAnswerCallPollCancelHangUp(ref vt_msgCall);
            //----------------       XML
            var textWriter = XML_Serialize(vt_msgCall);
            string xmlStr = ReXML_Writer(textWriter);
            //---------------- XML END
            #endregion
            #region PrepareBuffSend
            string hdr = string.Format(
            "ee000028" +
            "0000{4:x4}" +
            "3334" + "0802" +
            "{3:x8}" +
            "{2:x8}" +
            "{0:x8}" +
            "{1:x8}" +
            "03210000",
            cseq, noSes, callIdInComming, callIdAnswer, xmlStr.Length
            );
            byte[] bufferSend = PrepareBuffSend(hdr, xmlStr);
            #endregion
            return bufferSend;
        }
        /// <summary>
        /// Refuses a call with retcode 801 without touching callIdAnswer or CallIdAnswerTx. The
        /// answer id is derived locally from the passed id, as in CallResponse, so the ids of an
        /// ongoing call stay intact.
        /// </summary>
        protected byte[] SendBusyControl(int cseq, int noSes, ulong _callIdInComming)
        {
            #region
            var method = METOHOD.OBNOTO_TO_VTS_EVENT_RSP;
            var action = "obnoto to vto event response";
            vt_msg vt_msgReg = VT_Msg_Prep(method, action, cseq);
            //--------------
            HeaderCommandFromToDecorator(vt_msgReg.header, mTelnumOBNOTO.ToString(), mIP_OBNOTO);
            vt_msgReg.header.from.displayname = null;
            vt_msgReg.content.retcode = "801"; // busy
            //---------------- extra      
            ulong callIdAnswerBusy = (_callIdInComming & 0xFFFF0000UL) - 5976UL;
            #endregion
            #region xml write

            var textWriter = XML_Serialize(vt_msgReg);
            string xmlStr = ReXML_Writer(textWriter);
            //---------------- XML END
            #endregion
            #region PrepareBuffSend
            string hdr = string.Format(
            "ee000028" + // start
            "0000{4:x4}" +
            "3334" + "0802" +
            "{3:x8}" +
            "{2:x8}" +
            "{0:x8}" +
            "{1:x8}" +
            "03210000",
            cseq, noSes, _callIdInComming, callIdAnswerBusy, xmlStr.Length);
            // The header layout and last group match CallHangUp, but they carry the passed
            // incoming id and the locally derived answer id.
            byte[] bufferSend = PrepareBuffSend(hdr, xmlStr);
            #endregion
            return bufferSend;
        }
        //--------------------
        protected byte[] CallAnswer(int cseq, int noSes)
        {
            #region xml write
            // Answers with the send blocks only (audiosend with portAudioSw true, then videosend),
            // with no receive blocks or msginfo; CallResponse must have run to set CallIdAnswerTx.
            vt_msg vt_msgCall = VT_Msg_Prep(
            METOHOD.OBNOTO_TO_VTS_MEDIA_REQ,
            "obnoto to vto Invite response",
            cseq);
            vt_msgCall.header.callid = CallIdAnswerTx;
            HeaderCommandFromToDecorator(vt_msgCall.header, null, "0.0.0.0");
            //----------------XML audiosend
            FillAudioSend(ref vt_msgCall, true);
            //----------------XML:videosend
            FillVideoSend(ref vt_msgCall);
            // XML End
            //----------------       XML
            var textWriter = XML_Serialize(vt_msgCall);
            string xmlStr = ReXML_Writer(textWriter);
            //---------------- XML END
            #endregion
            #region PrepareBuffSend
            string hdr = string.Format(
            "ee000028" +
            "0000{4:x4}" +
            "3334" + "0802" +
            "{3:x8}" +
            "{2:x8}" +
            "{0:x8}" +
            "{1:x8}" +
            "00c80000",
            cseq, noSes, callIdInComming, callIdAnswer, xmlStr.Length
            );
            byte[] bufferSend = PrepareBuffSend(hdr, xmlStr);
            #endregion
            return bufferSend;
        }
        #endregion
    }
}
