/*
 * Bundles four UDP_Srv listeners on ports 13801, 16801, 16802 and 16803 and sends all their
 * received data to one handler. Init binds the ports and subscribes the handler. Close removes
 * that same handler, meaning the same method on the same target, before closing each listener.
 */
using OBNOTO_lib.UDP;

namespace OBNOTO_lib
{
    public class UdpSrvAgregator
    {
        /// <summary>
        /// ServerOBNOTO wires client sends only to the 16801, 16802 and 16803 listeners, so in the
        /// code shown this one only receives.
        /// </summary>
        public UDP_Srv UdpCli13801 = new UDP_Srv();
        public UDP_Srv UdpCli16801 = new UDP_Srv();
        public UDP_Srv UdpCli16803 = new UDP_Srv();
        public UDP_Srv UdpCli16802 = new UDP_Srv();

        internal UdpSrvAgregator()
        {
        }

        internal void Init(ReceiveDataLenDelegate UdpReceiveData)
        {
            UdpCli13801.Init(13801);
            UdpCli16801.Init(16801);
            UdpCli16803.Init(16803);
            UdpCli16802.Init(16802);

            UdpCli13801.ReceiveDataProc += UdpReceiveData;
            UdpCli16801.ReceiveDataProc += UdpReceiveData;
            UdpCli16803.ReceiveDataProc += UdpReceiveData;
            UdpCli16802.ReceiveDataProc += UdpReceiveData;
        }

        internal void Close(ReceiveDataLenDelegate UdpReceiveData)
        {
            if (UdpCli13801.ReceiveDataProc != null)
                UdpCli13801.ReceiveDataProc -= UdpReceiveData;
            if (UdpCli16801.ReceiveDataProc != null)
                UdpCli16801.ReceiveDataProc -= UdpReceiveData;
            if (UdpCli16803.ReceiveDataProc != null)
                UdpCli16803.ReceiveDataProc -= UdpReceiveData;
            if (UdpCli16802.ReceiveDataProc != null)
                UdpCli16802.ReceiveDataProc -= UdpReceiveData;

            UdpCli13801.Close();
            UdpCli16801.Close();
            UdpCli16803.Close();
            UdpCli16802.Close();
        }
    }
}
