using System.Xml.Serialization;

namespace XMLSchema
{
    /// <summary>
    /// Konfiguracja urządzenia (plik XML): szablony ekranów z widżetami i stacje drzwiowe (VTO).
    /// </summary>
    public class Device
    {
        public DeviceTemplates Templates;
        public IntercomsServ Intercoms;
    }

    public class DeviceTemplates
    {
        [XmlAttribute]
        public string @default;
        [XmlElement("Template")]
        public DeviceTemplate[] Template;
    }

    public class DeviceTemplate
    {
        [XmlAttribute]
        public string name;
        public DeviceMainTabs MainTabs;
    }

    public class DeviceMainTabs
    {
        [XmlElement("MainTab")]
        public DeviceMainTab[] MainTab;
    }

    public class DeviceMainTab
    {
        [XmlElement("IntercomPanel", typeof(IntercomPanel))]
        public object[] Widget1;
    }

    /// <summary>
    /// Widżet panelu domofonu na zakładce.
    /// </summary>
    public class IntercomPanel
    {
        [XmlAttribute]
        public int intercomId;
    }

    public enum VTOType
    {
        VTO_MEIN,
        VTO_2ND,
        VTO_3RD
    }

    /// <summary>
    /// Stacja drzwiowa: adres, numer, nazwa.
    /// </summary>
    public class VTO
    {
        [XmlAttribute]
        public int id;
        [XmlAttribute]
        public string name;
        [XmlAttribute]
        public string host;
        [XmlAttribute]
        public string vtoNumber;
        [XmlAttribute]
        public bool enabled;
        [XmlAttribute]
        public VTOType type;
    }

    /// <summary>
    /// Instalacja domofonowa (element Intercoms konfiguracji): stacje drzwiowe (VTO) i panele (OBNOTO);
    /// panel znajduje siebie po MAC.
    /// </summary>
    public class IntercomsServ
    {
        public IntercomsServDahua Dahua;
    }

    public class IntercomsServDahua
    {
        [XmlElement("VTO")]
        public VTO[] VTO;
        [XmlElement("OBNOTO")]
        public OBNOTO[] OBNOTO;
    }

    public class OBNOTO
    {
        [XmlAttribute]
        public string roomNumber;
        [XmlAttribute]
        public string teldeviaMac;
        [XmlAttribute]
        public int maxRingTime = 30;
        [XmlAttribute]
        public int maxTalkTime = 120;
    }
}
