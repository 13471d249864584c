/*
 * Connects a TCP client to a server address and port, then keeps one receive pending in the
 * background so that each incoming chunk goes to the ReciveBufProc callback. Start connects
 * synchronously and posts the first receive. OnLocalRecive completes that receive, passes on the
 * bytes and posts the next one into the same buffer. The Running flag and the socket field are
 * shared by these paths: Stop clears Running and closes the sockets, and a receive that completes
 * after that returns at once. Send writes synchronously on the same socket and reports failure by
 * returning false.
 */
using System;
using System.Net;
using System.Net.Sockets;
using OBNOTO_lib;

namespace TCP_Cli_Intercom
{
    /// <summary>
    /// TCP client communication: connects to a server, receives data asynchronously and sends data synchronously.
    /// </summary>
    class ClientSocket
    {
        /// <summary>
        /// Invoked on the receive completion thread with the shared buffer and the count of valid
        /// bytes; the next receive reuses that buffer right after the call returns, so a handler
        /// that keeps the data must copy it.
        /// </summary>
        public ReciveBufDelegate ReciveBufProc = null; // Receive data callback

        /// <summary>
        /// Set before connecting and cleared by any failure or by Stop; OnLocalRecive reads it to
        /// ignore completions that arrive after shutdown.
        /// </summary>
        public bool Running { get; set; }
        private Socket socket = null;               // TCP link socket
        private TcpClient clientSocket = null; // TCP Communication Cli object
        #region Function: Start a TCP connection on the CLI.

        ~ClientSocket()
        {
        }

        /// <summary>
        /// Start a TCP connection on the CLI.
        /// Blocking code
        /// </summary>
        /// <param name="ipSrc"></param>
        /// <param name="ipDst"> // Connection Destination IP address</param>
        /// <param name="port"> // Connecting port</param>
        internal void Start(string ipSrc, string ipDst, int port)
        {
            if (Running) // If you have already connected to return
                return;
            try
            {
                // Set first so that a second Start call during the blocking connect returns early;
                // a malformed address from IPAddress.Parse or a failed connect lands in the catch
                // and resets it to false.
                Running = true;
                clientSocket = new TcpClient();
                IPEndPoint serverEP = new IPEndPoint(IPAddress.Parse(ipDst), port);
                clientSocket.Client.Connect(serverEP);

                // Kept in a field because OnLocalRecive, Send and FinshCliSocket all work through
                // this socket.
                socket = clientSocket.Client;
                Channel.AsyncState state = new Channel.AsyncState();
                clientSocket.Client.BeginReceive(state.Buffer, 0, state.Buffer.Length, 0, new AsyncCallback(OnLocalRecive), state);
            }
            catch (System.Exception)
            {
                if (clientSocket != null)
                    clientSocket.Close();
                Running = false;
            }
        }
        #endregion

        public void Stop()
        {
            Running = false;

            try
            {
                FinshCliSocket();
            }
            catch (System.Exception)
            {
            }
        }
        private void AsyncBeginConnect(IAsyncResult ar)
        {
            Channel.AsyncState state = new Channel.AsyncState();
            socket = clientSocket.Client;
            clientSocket.Client.BeginReceive(state.Buffer, 0, state.Buffer.Length, 0, new AsyncCallback(OnLocalRecive), state);
        }
        #region Function: Received asynchronous data

        private void OnLocalRecive(IAsyncResult result)
        {
            // A completion that arrives after Stop is dropped without calling EndReceive.
            if (!Running)
            {
                return;
            }
            Channel.AsyncState state = (Channel.AsyncState)result.AsyncState;
            try
            {
                // A count of zero means the remote side closed the connection; Stop then closes the
                // sockets and clears Running, so a later Start can connect again.
                int recSize = socket.EndReceive(result);
                if (recSize > 0)
                {
                    if (ReciveBufProc != null)
                        ReciveBufProc(state.Buffer, recSize);
                    // The same state object and buffer are reused for every receive.
                    socket.BeginReceive(state.Buffer, 0, Channel.AsyncState.BufferSize, 0, new AsyncCallback(OnLocalRecive), state);
                }
                else
                    this.Stop();
            }
            catch (System.IO.IOException)// TCP READ ERROR.Internet connection has been lost
            {
                // Every failure path ends in Stop, which closes both sockets and clears Running,
                // so a later Start can connect again.
                this.Stop();
            }
            catch (System.ObjectDisposedException)// TCP READ ERROR : Process is terminating SOCKET has been closed
            {
                this.Stop();
            }
            catch (System.Net.Sockets.SocketException )// TCP READ ERROR : forcibly closed by the remote host
            {
                this.Stop();
            }
            catch (Exception)// TCP READ ERROR : OTHER ERROR
            {
                this.Stop();
            }
        }
        private void FinshCliSocket()
        {
            // socket refers to the same object as clientSocket.Client, so it is closed before the
            // TcpClient itself.
            if (socket != null)
            {
                socket.Close();
                socket = null;
            }
            clientSocket.Close();
            Running = false;
        }
        #endregion
        /// <summary>  Synchronous TCP Data Send Function
        /// Synchronous sending functions must be asynchronous validation was successful before use
        /// </summary>
        /// <param name="buf"> // Sent Data</param>
        /// <returns> // return value: send successfully returns true, send failed to return false</returns>
        public bool Send(byte[] buf)
        {
            try
            {
                // Returns false before the first successful Start and after Stop, because socket
                // is null then.
                if (socket == null || !socket.Connected)
                {
                    return false;
                }
                socket.Send(buf, buf.Length, 0);
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }
        #region Function: Asynchronous TCP data sending function

        // Asynchronous TCP data sending callback
        private void SendCallback(IAsyncResult ar)
        {
            try
            {
                // Fetch the socket from the state object.
                Socket client = (Socket)ar.AsyncState;
                // Completes a send that was started with its Socket passed as the async state;
                // errors are only printed.
                client.EndSend(ar);
            }
            catch (System.Exception err)
            {
                Console.WriteLine(err.ToString());
            }
        }
        #endregion
    }
}
