/*
 * Wraps a UdpClient that binds a local port and starts a thread. The thread loops on blocking
 * receives and passes each datagram and its source endpoint to the ReceiveDataProc callback. Byte
 * arrays or ASCII strings are sent either to a given endpoint or to the stored broadcast address
 * on the bound port. One of the Init overloads must succeed before Send or Stop is called, because
 * both use the client that Init creates. Errors come back as false or -1 rather than as
 * exceptions.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Text;

namespace OBNOTO_lib.UDP
{
    public class UdpCli
    {
        private UdpClient client;
        private bool _stop;
        private IPEndPoint sender;
        private IPAddress IPBroadCast;
        private int port;
        public ReceiveDataDelegate ReceiveDataProc;
        /// <summary>
        /// Binds to all local interfaces on the port, and when shared is set, ReuseAddress lets
        /// other sockets bind the same port. The broadcast target is the limited broadcast address.
        /// The receive thread here is a foreground thread, so it keeps the process alive until Stop
        /// ends its loop.
        /// </summary>
        public bool Init(int _port, bool shared)
        {
            try
            {
                client = new UdpClient();
                IPBroadCast = IPAddress.Parse("255.255.255.255");
                port = _port;
                var bindEp = new IPEndPoint(IPAddress.Any, port);
                if (bindEp == null)
                    return false;
                if (shared)
                    client.Client.SetSocketOption(
                       SocketOptionLevel.Socket,
                       SocketOptionName.ReuseAddress, true);
                client.Client.Bind(bindEp);
                var rcvUdpThread = new Thread(PoolRcvUdp) { Name = "UdpClientThr" + "_" + port };
                rcvUdpThread.Start();
            }
            catch
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Binds to the given address itself, which also becomes the SendBroadCast target on the
        /// same port. The receive thread here is a background thread.
        /// </summary>
        public bool Init(string ip, int _port)
        {
            try
            {
                port = _port;
                IPBroadCast = IPAddress.Parse(ip);
                var bindEp = new IPEndPoint(IPBroadCast, port);
                if (bindEp == null)
                    return false;
                sender = new IPEndPoint(IPAddress.Any, port);
                client = new UdpClient();
                client.Client.Bind(bindEp);
                client.Client.Blocking = true;
                var rcvUdpThread = new Thread(PoolRcvUdp) { IsBackground = true, Name = "UdpClientThr_" + ip + "_" + port };
                rcvUdpThread.Start();
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Closing the socket makes the pending Receive throw, and the loop then sees _stop and
        /// exits.
        /// </summary>
        public void Stop()
        {
            _stop = true;
            client.Client.Close();
            client.Close();
        }

        private void PoolRcvUdp()
        {
            while (!_stop)
            {
                try
                {
                    // Blocks until a datagram arrives and overwrites sender with its source, so
                    // each callback gets that datagram's origin. Any exception, including the one
                    // raised when Stop closes the socket, is swallowed and the loop checks _stop
                    // again.
                    byte[] buffRcv = client.Receive(ref sender);
                    if (buffRcv == null)
                        continue;
                    if (ReceiveDataProc == null)
                        continue;
                    ReceiveDataProc(sender, buffRcv);
                }
                catch (Exception)
                {
                    continue;
                }
            }
        }

        public int SendBroadCast(byte[] data)
        {
            try
            {
                var remoteEp = new IPEndPoint(IPBroadCast, port);
                return Send(remoteEp, data);
            }
            catch
            {
                return -1;
            }
        }
        public int Send(IPEndPoint remoteEp, byte[] data)
        {
            try
            {
                // Returns the byte count sent, and a null data throws inside the try and becomes
                // -1.
                return client.Send(data, data.Length, remoteEp);
            }
            catch
            {
                return -1;
            }
        }
        public int Send(byte[] data)
        {
            try
            {
                if (data == null)
                    return -1;


                return SendBroadCast(data);
            }
            catch
            {
                return -1;
            }
        }

        public int Send(string msgtx)
        {
            // ASCII encoding turns each non-ASCII character into '?'.
            var buff = Encoding.ASCII.GetBytes(msgtx);
            return Send(buff);
        }
    }
}
