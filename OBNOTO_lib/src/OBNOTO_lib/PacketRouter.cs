/*
 * Bridges OBNOTORoutFR messages and a UdpCli on port 6097. Incoming datagrams are deserialized and
 * passed to Rcv_ProxyCmd_Proc, and outgoing messages are serialized and sent. Init must run before
 * any send.
 */
using OBNOTO_lib.UDP;

namespace OBNOTO_lib
{
    public class PacketRouter
    {
        public Rcv_ProxyCmd_Delegate Rcv_ProxyCmd_Proc;
        private UdpCli udp;
        public void Init()
        {
            udp = new UdpCli();
            udp.Init(6097, true);
            udp.ReceiveDataProc += UdpReceiveData;
        }

        void UdpReceiveData(System.Net.IPEndPoint localEp, byte[] data)
        {
            if (Rcv_ProxyCmd_Proc == null) return;
            // Data2Class returns null for undecodable datagrams, so the handler can receive null.
            Rcv_ProxyCmd_Proc(DataSender.Data2Class(data));
        }

        public void SendDataOBNOTORoutFR(OBNOTORoutFR obnotoRoutFr)
        {
            var b = DataSender.Class2Data(obnotoRoutFr);
            udp.Send(b);
        }

        internal void Stop()
        {
            if(udp == null) return;
            udp.Stop();
        }

        internal void SendDataToVTO(OBNOTORoutFR obnotoRoutFr)
        {
            // Sends only when numVTO is positive or the command carries the ReqSearch flag. For
            // example, numVTO 0 with ReqSearch is sent, and numVTO 0 without it is dropped.
            if ((obnotoRoutFr.numVTO <= 0) && !obnotoRoutFr.cmd.HasFlag(IntercomCmd.ReqSearch)) return;
            SendDataOBNOTORoutFR(obnotoRoutFr);
        }
    }
}
