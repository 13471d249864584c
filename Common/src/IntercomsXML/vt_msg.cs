using System.Xml.Serialization;

namespace IntercomsXML
{
    /// <summary>
    /// Metoda ramki XML stacji drzwiowej; nazwa członka to tekst w &lt;method&gt;.
    /// </summary>
    public enum METOHOD
    {
        OBNOTO_TO_VTS_PREREG_REQ,
        OBNOTO_TO_VTS_REG_REQ,
        OBNOTO_TO_VTS_EVENT_RSP,
        OBNOTO_TO_VTS_MEDIA_REQ,
        HANGUP_REQ,
        processRequest,
        configGet,
        attachFileControl,
        control,
        answerControl,
        control80211,
        rcvControl
    }

    /// <summary>
    /// Ramka XML wymieniana ze stacją drzwiową (VTO). Pola liczbowe nullable zapisywane tylko gdy ustawione,
    /// bo ReXML_Writer gubi atrybuty (xsi:nil).
    /// </summary>
    [XmlRoot("vt_msg")]
    public class vt_msg
    {
        public vt_msgHeader header;
        public vt_msgContent content;
    }

    public class vt_msgHeader
    {
        public METOHOD method;
        public string action;
        public int? cseq;
        public bool ShouldSerializecseq() { return cseq.HasValue; }
        public string callid;
        public vt_msgHeaderFrom from;
        public vt_msgHeaderTO to;
    }

    public class vt_msgHeaderFrom
    {
        public string displayname;
        public string deviceid;
        public string endtype;
    }

    public class vt_msgHeaderTO
    {
        public string displayname;
        public string deviceid;
        public string host;
        public string endtype;
    }

    public class vt_msgContent
    {
        public vt_msgContentTelnum telnum;
        public string uatype;
        public string deviceid;
        public string retcode;
        public string retdescription;
        public string port;
        public string ipaddress;
        public string macaddress;
        public string kevetime;
        public string TimeValue;
        public vt_msgContentVtoinfo vtoinfo;
        public vt_msgContentMsginfo msginfo;
        public vt_msgContentAudiosend audiosend;
        public vt_msgContentAudioreceive audioreceive;
        public vt_msgContentVideoreceive videoreceive;
        public vt_msgContentVideosend videosend;
    }

    public class vt_msgContentTelnum
    {
        [XmlText]
        public int Value;
    }

    public class vt_msgContentVtoinfo
    {
        public vt_msgContentVtoinfoVto vto;
    }

    public class vt_msgContentVtoinfoVto
    {
        public string deviceid;
        public int telnum;
    }

    public class vt_msgContentMsginfo
    {
        public int maxringtime;
        public int maxleavetime;
        public int maxtalktime;
        public int mediasaveflag;
    }

    /// <summary>
    /// Wspólne pola strumienia mediów (audio/wideo, nadawanie/odbiór).
    /// </summary>
    public class vt_msgContentMedia
    {
        public int? mediatransprotocol;
        public bool ShouldSerializemediatransprotocol() { return mediatransprotocol.HasValue; }
        public int encoding;
        public string ipaddress;
        public int port;
        public int? bitrate;
        public bool ShouldSerializebitrate() { return bitrate.HasValue; }
        public int? framerate;
        public bool ShouldSerializeframerate() { return framerate.HasValue; }
        public int? mediaformat;
        public bool ShouldSerializemediaformat() { return mediaformat.HasValue; }
    }

    public class vt_msgContentAudiosend : vt_msgContentMedia { }
    public class vt_msgContentAudioreceive : vt_msgContentMedia { }
    public class vt_msgContentVideoreceive : vt_msgContentMedia { }
    public class vt_msgContentVideosend : vt_msgContentMedia { }
}
