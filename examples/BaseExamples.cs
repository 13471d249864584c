using System;

namespace Examples
{
    static class BaseExamples
    {
        public static int Log(string[] a) { return 0; }
        public static int Version(string[] a) { return 0; }
        public static int BinWrite(string[] a) { return 0; }
        public static int Progress(string[] a) { return 0; }
        public static int Udp(string[] a) { return 0; }
        public static int UdpLog(string[] a) { return 0; }
    }
}
