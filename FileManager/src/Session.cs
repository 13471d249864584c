using System;
using System.Xml.Serialization;

namespace FileManager
{
    /// <summary>
    /// informacje o sesji połączenia
    /// </summary>
    [XmlRoot(Namespace = "", IsNullable = false)]
    [Serializable]
    public class Session
    {
        public string sessionID;
        public byte[] token;
    }
}
