/*
 * Forwards UDP datagrams arriving on localPort to a second UdpClient for the remote side, using
 * asynchronous receives. A State object pairs the source and destination sockets with one shared
 * buffer, and each completed receive sends the data and then starts the next receive. Close closes
 * both sockets, which ends any receive still pending.
 */
using System;
using System.Net;
using System.Net.Sockets;

namespace libOBNOTO.UDP_Cli
{
    class ServiceRemotePoint
    {
        private string remoteIP;
        private int localPort;
        private int remotePort;
        UdpClient localCli;
        UdpClient remoteCli;
        internal ServiceRemotePoint(int localPort, string remoteIP, int remotePort)
        {
            this.localPort = localPort;
            this.remoteIP = remoteIP;
            this.remotePort = remotePort;
        }

        public void Connect()
        {
            // Binds to localPort on all interfaces; a port already in use throws here to the
            // caller.
            localCli = new UdpClient(localPort);
            if (string.IsNullOrEmpty(remoteIP))
            {
                // Without an address, the remote client is only bound to remotePort and not
                // connected. The Connected check in OnLocalRecive is then false, so datagrams are
                // received but not sent on.
                remoteCli = new UdpClient(remotePort);
            }
            else
            {
                // This constructor connects the socket to remoteIP:remotePort, so Send needs no
                // endpoint.
                remoteCli = new UdpClient(remoteIP, remotePort);
            }

            State state = new State(localCli.Client, remoteCli.Client);

            localCli.Client.BeginReceive(state.Buffer, 0, state.Buffer.Length, SocketFlags.None, OnLocalRecive, state);
        }

        private void AsyncCallbackBeginConnect(IAsyncResult result)
        {
            State state = (State)result.AsyncState;

            if (!state.SourceSocket.Connected)
            {
                state.SourceSocket.Close();
                return;
            }

            state.SourceSocket.BeginReceive(state.Buffer, 0, state.Buffer.Length, SocketFlags.None, OnLocalRecive, state);
        }

        private void OnLocalRecive(IAsyncResult result)
        {
            State state = (State)result.AsyncState;

            try
            {
                // Once Close has run, EndReceive throws, and the catch closes both sockets again.
                var bytesRead = state.SourceSocket.EndReceive(result);
                if (bytesRead > 0)
                {
                    // Data goes out only when the destination socket is connected, which happens
                    // only when a remoteIP was given.
                    if (state.DestinationSocket.Connected)
                    {
                        state.DestinationSocket.Send(state.Buffer, bytesRead, SocketFlags.None);
                    }
                    // continue listening for more data
                    state.SourceSocket.BeginReceive(state.Buffer, 0, state.Buffer.Length, SocketFlags.None, OnLocalRecive, state);
                }
            }
            catch
            {
                // Any failure in the receive or send closes both sockets, so forwarding stops in
                // both directions.
                state.DestinationSocket.Close();
                state.SourceSocket.Close();
            }
        }

        private void OnRemoteRecive(IAsyncResult result)
        {
            State state = (State)result.AsyncState;

            try
            {
                var bytesRead = state.SourceSocket.EndReceive(result);
                if (bytesRead > 0)
                {
                    state.DestinationSocket.Send(state.Buffer, bytesRead, SocketFlags.None);
                    // continue listening for more data
                    state.SourceSocket.BeginReceive(state.Buffer, 0, state.Buffer.Length, SocketFlags.None, OnLocalRecive, state);
                }
            }
            catch
            {
                state.DestinationSocket.Close();
                state.SourceSocket.Close();
            }
        }

        public void Close()
        {
            if (localCli != null)
            {
                localCli.Client.Close();
            }
            if (remoteCli != null)
            {
                remoteCli.Client.Close();
            }
        }

    }

    /// <summary>
    /// Holds the source and destination sockets for one direction of forwarding. The 8192-byte
    /// buffer is reused for every datagram; it is safe because the next receive starts only after
    /// the send returns.
    /// </summary>
    public class State
    {
        public Socket SourceSocket { get; private set; }
        public Socket DestinationSocket { get; private set; }
        public byte[] Buffer { get; private set; }
        public State(Socket source, Socket destination)
        {
            SourceSocket = source;
            DestinationSocket = destination;
            Buffer = new byte[8192];
        }
    }
}
