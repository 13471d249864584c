using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace OBNOTO_lib.UDP
{
    /// <summary>
    /// Gniazdo UDP na porcie lokalnym (współdzielone, ReuseAddress): odbiera w wątku i wysyła z tego portu.
    /// </summary>
    public class UdpSrvBase
    {
        private Socket socket;
        private bool stop;
        public ReceiveDataLenDelegate ReceiveDataProc;

        public bool Init(int port)
        {
            try
            {
                stop = false;
                socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                socket.Bind(new IPEndPoint(IPAddress.Any, port));
                var th = new Thread(ThrRcv) { Name = "UdpSrv_" + port, IsBackground = true };
                th.Start();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private void ThrRcv()
        {
            Socket s = socket;
            byte[] buf = new byte[65536];
            while (!stop)
            {
                try
                {
                    EndPoint ep = new IPEndPoint(IPAddress.Any, 0);
                    int len = s.ReceiveFrom(buf, ref ep);
                    byte[] data = new byte[len];
                    Array.Copy(buf, data, len);
                    var proc = ReceiveDataProc;
                    if (proc != null)
                        proc((IPEndPoint)ep, len, data);
                }
                catch (SocketException)
                {
                    if (stop) break;
                }
                catch (ObjectDisposedException)
                {
                    break;
                }
            }
        }

        public int Send(string ip, byte[] buf, int port)
        {
            try
            {
                if (socket == null) return -1;
                return socket.SendTo(buf, new IPEndPoint(IPAddress.Parse(ip), port));
            }
            catch (Exception)
            {
                return -1;
            }
        }

        public void Close()
        {
            stop = true;
            if (socket == null) return;
            socket.Close();
            socket = null;
        }
    }

    public class UDP_Srv : UdpSrvBase
    {
    }
}
