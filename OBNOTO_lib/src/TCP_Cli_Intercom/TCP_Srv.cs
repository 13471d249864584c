/*
 * Accepts TCP clients on Port across all interfaces using a background listener thread. Each
 * accepted connection is wrapped in a TCP_SrvCli and added to lstCli, and the connection removes
 * itself when its ConnectLostProc fires. Stop ends the accept loop by stopping the listener, then
 * stops and clears every tracked client. lstCli is locked wherever it changes, because the
 * listener thread, the client threads and the caller of Stop all touch it.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace TCP_Cli_Intercom
{
    public class TCP_Srv
    {
        private readonly List<TCP_SrvCli> lstCli = new List<TCP_SrvCli>();
        private NewClientTcpDelegate NewClientTcpProc;
        TcpListener listener;
        bool stop;
        private bool connected;

        int Port { get; set; }

        public bool Connected
        {
            get { return connected; }
        } 

        public bool Start()
        {
            stop = false;

            // A port that is zero or negative (its default) makes Start fail before any socket is
            // opened.
            if (Port <= 0) return false;
            listener = new TcpListener(IPAddress.Any, Port);
            try
            {
                listener.Start();
            }
            catch (SocketException)
            {
                // For example, when the port is already in use; no thread is started in that case.
                return false;
            }
            var aa = new Thread(IntercomThrListener)
            {
                Name = String.Format("IntercomThrListener_{0}", Port),
                IsBackground = true
            };
            aa.Start();

            return true;
        }

        public void Stop()
        {
            stop = true;
            // Stopping the listener makes the blocked AcceptTcpClient throw, which ends the
            // listener thread through its catch.
            listener.Stop();
            lock (lstCli)
            {
                foreach (var srvCli in lstCli)
                {
                    // TCP_SrvCli.Stop does not wait for its thread. The thread's later
                    // ConnectLostProc waits for this lock, then removes from an already cleared
                    // list, which does nothing.
                    srvCli.Stop();
                }
                lstCli.Clear();
            }

        }

        void IntercomThrListener()
        {
            try
            {
                connected = listener.Server.Connected;
                while (!stop)
                {
                    TCP_SrvCli SrvCli = new TCP_SrvCli();
                    SrvCli.Client = listener.AcceptTcpClient();
                    lock (lstCli) lstCli.Add(SrvCli);

                    if (NewClientTcpProc != null)
                    {
                        NewClientTcpProc(SrvCli);
                    }
                    SrvCli.ConnectLostProc += delegate
                    {
                        lock (lstCli) lstCli.Remove(SrvCli);
                    };
                    SrvCli.Start(); // only once its handlers are attached: a client that hangs up at once would end before them
                }
            }
            catch (Exception)
            {
            }
            // Any exit from the accept loop, normal or by exception, leaves Connected false.
            connected = false;
        }
    }
}
