/*
 * Runs one accepted TCP connection on its own background thread. Each chunk received is passed to
 * ReciveBufProc as a fresh buffer and length. When the loop ends for any reason, ConnectLostProc
 * fires once, Running is cleared and the receive handler is detached. Stop shuts the socket down
 * from another thread, which makes the blocked Receive return or throw.
 */
using System;
using System.Net.Sockets;
using System.Threading;

namespace TCP_Cli_Intercom
{
    public class TCP_SrvCli
    {
        bool stop;
        public TcpClient Client { get; set; }
        public bool Running { get; set; }
        public ReciveBufDelegate ReciveBufProc;
        public ConnectLostDelegate ConnectLostProc;

        internal void Start()
        {
            // Running prevents a second receive thread from starting on the same connection.
            if (Running) return;
            Running = true;
            stop = false;
            var aa = new Thread(IntercomThrCli)
            {
                Name = String.Format("IntercomThrCli"),
                IsBackground = true
            };
            aa.Start();
        }

        public void Stop()
        {
            Running = false;
            stop = true;
            try
            {
                // Shutting down both directions unblocks a Receive waiting on the receive thread.
                // Errors from an already closed socket are ignored.
                Client.Client.Shutdown(SocketShutdown.Both);
                Client.Client.Close();
                Client.Close();
            }
            catch (Exception)
            {
            }
        }

        void IntercomThrCli()
        {
            stop = false;
            int len = 0;
            Client.Client.Blocking = true;
            try
            {
                while (!stop)
                {
                    if (!Client.Client.Connected) break;
                    // The buffer is sized to the bytes already pending, so one Receive drains them
                    // all. For example, 300 pending bytes give a 300-byte buffer.
                    len = Client.Client.Available;
                    Byte[] buf = new Byte[len > 0 ? len : 1024]; // nothing pending: Receive waits for data, 0 means the peer closed

                    len = Client.Client.Receive(buf);
                    if (len <= 0)
                    {
                        break;
                    }
                    if (ReciveBufProc != null)
                    {
                        // A new array is allocated on each pass, so the handler may keep buf after
                        // returning. Only the first len bytes are valid.
                        ReciveBufProc(buf, len);
                    }
                }
                if (Client.Client.Connected) Client.Client.Close();
            }
            catch (System.IO.IOException)
            {
            }
            catch (ObjectDisposedException) // Client NOT connected
            {
            }
            catch (SocketException)
            {
            }
            catch (Exception)
            {
            }
            if (ConnectLostProc != null)
            {
                ConnectLostProc();
            }
            Running = false;
            // Clearing the handler after the connection ends means a restarted thread delivers
            // nothing until a handler is attached again.
            ReciveBufProc = null;
        }

        /// <summary>
        /// Returns the number of bytes sent, or -1 when the socket is not connected or sending
        /// throws.
        /// </summary>
        public int Send(byte[] buf)
        {
            try
            {
                if (!Client.Client.Connected) return -1;
                return Client.Client.Send(buf);
            }
            catch (Exception)
            {
                return -1;
            }
        }
    }
}
