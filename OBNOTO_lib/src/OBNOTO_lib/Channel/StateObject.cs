/*
 * Holds the state for one socket connection: the Socket, a fixed 1024-byte receive buffer, an
 * integer Id and a Close flag. It has no behavior of its own.
 */
using System.Net.Sockets;

namespace OBNOTO_lib.Channel
{
    class StateObject
    {
        int id;
        private bool close;

        public int Id
        {
            get { return id; }
            set { id = value; }
        }

        public bool Close
        {
            get { return close; }
            set { close = value; }
        }
        
        public Socket socket;
        public const int BufferSize = 1024;
        public byte[] buffer = new byte[BufferSize];
    }
}
