/*
 * Sends UDP datagrams from a socket bound to a fixed local port on all interfaces. Init must
 * succeed before Send is used, and Stop releases the socket.
 */
using System;
using System.Net;
using System.Net.Sockets;

namespace ComNet
{
    public class UdpCliOnlySender
    {
        UdpClient client;
        /// <summary>
        /// Returns false if the socket cannot be created or bound, for example when the port is
        /// already in use.
        /// </summary>
        public bool Init(string ip, int port)
        {
            try
            {
                var localEp = new IPEndPoint(IPAddress.Any, port);
                client = new UdpClient();
                client.Client.Blocking = true;
                client.Client.Bind(localEp);
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Sends the first len bytes of data to remoteEp and returns the byte count, or -1 on any
        /// exception.
        /// </summary>
        public int Send(IPEndPoint remoteEp,byte[] data,int len)
        {
            try
            {
                return client.Send(data, len, remoteEp);
            }
            catch
            {
                return -1;
            }
        }
        /// <summary>
        /// Returns quietly if Init never ran, and ignores any errors raised while closing.
        /// </summary>
        public void Stop()
        {
            try
            {
                if (client == null) return;
                if (client.Client != null)
                {
                    client.Client.Close();
                }
                client.Close();
            }
            catch (Exception)
            {
            }
        }
    }
}
