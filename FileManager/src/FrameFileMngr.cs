using System;
using System.Xml.Serialization;

namespace FileManager
{
    /// <summary>
    /// Obsługa komunikacji dużyczej na przesyłanie/odbiór danych
    /// </summary>
    [Serializable]
    public class FrameFileMngr
    {
        public CMD_FILE_MNGR cmd;
        /// <summary>
        /// Przesyłane bity danych
        /// </summary>
        public Int32 len = 0;
        public byte[] buf;
        public Int32 port;
        public Session Session;
    }
}
