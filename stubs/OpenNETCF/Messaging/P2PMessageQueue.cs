// Stand-in for OpenNETCF.WindowsCE.Messaging.P2PMessageQueue (Windows CE point-to-point message queues):
// a named queue between processes of this machine, over a Unix datagram socket in the abstract namespace
// ("p2pmsgqueue/" + the variable P2P_QUEUE_SPACE, if set, + "/" + name). The reader owns the name; while no
// reader has the queue open a writer's Send finds nobody and returns Disconnected, as CE's WriteMsgQueue does.
using System;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace OpenNETCF.WindowsCE.Messaging
{
    public enum ReadWriteResult
    {
        OK,
        Timeout,
        Disconnected,
        BufferFail,
        InvalidHandle
    }

    public class P2PMessageQueue
    {
        const int MaxMessageLength = 65536;

        /// <summary>Raised (on a background thread) when a message has arrived on a reading queue.</summary>
        public event EventHandler DataOnQueueChanged;

        readonly Socket socket;
        readonly QueueEndPoint endPoint;
        readonly BlockingCollection<byte[]> received = new BlockingCollection<byte[]>();

        public P2PMessageQueue(bool forReading, string name)
        {
            endPoint = new QueueEndPoint("p2pmsgqueue/" + Environment.GetEnvironmentVariable("P2P_QUEUE_SPACE") + "/" + name);
            socket = new Socket(AddressFamily.Unix, SocketType.Dgram, ProtocolType.Unspecified);
            if (!forReading) return;
            socket.ReceiveBufferSize = 4 * MaxMessageLength;
            socket.Bind(endPoint);
            new Thread(ReadLoop) { IsBackground = true, Name = "P2PMessageQueue " + name }.Start();
        }

        void ReadLoop()
        {
            byte[] buf = new byte[MaxMessageLength];
            while (true)
            {
                int n;
                try
                {
                    n = socket.Receive(buf);
                }
                catch (Exception)
                {
                    break;
                }
                byte[] data = new byte[n];
                Array.Copy(buf, data, n);
                try
                {
                    received.Add(data);
                }
                catch (InvalidOperationException)
                {
                    break;
                }
                EventHandler handler = DataOnQueueChanged;
                if (handler != null) handler(this, EventArgs.Empty);
            }
        }

        /// <summary>Takes the oldest message off the queue, waiting for one if it is empty.</summary>
        public ReadWriteResult Receive(Message msg)
        {
            byte[] data;
            if (!received.TryTake(out data, Timeout.Infinite)) return ReadWriteResult.InvalidHandle;
            msg.MessageBytes = data;
            return ReadWriteResult.OK;
        }

        public ReadWriteResult Send(Message msg)
        {
            try
            {
                socket.SendTo(msg.MessageBytes, endPoint);
                return ReadWriteResult.OK;
            }
            catch (SocketException e)
            {
                if (e.SocketErrorCode == SocketError.MessageSize || e.SocketErrorCode == SocketError.NoBufferSpaceAvailable) return ReadWriteResult.BufferFail;
                return ReadWriteResult.Disconnected;
            }
            catch (ObjectDisposedException)
            {
                return ReadWriteResult.InvalidHandle;
            }
        }

        public void Close()
        {
            received.CompleteAdding();
            socket.Close();
        }
    }

    /// <summary>An address in Linux' abstract Unix socket namespace (sun_path starting with a zero byte).</summary>
    class QueueEndPoint : EndPoint
    {
        readonly string name;

        internal QueueEndPoint(string _name)
        {
            name = _name;
        }

        public override AddressFamily AddressFamily
        {
            get { return AddressFamily.Unix; }
        }

        public override SocketAddress Serialize()
        {
            byte[] path = Encoding.UTF8.GetBytes(name);
            SocketAddress sa = new SocketAddress(AddressFamily.Unix, 3 + path.Length);
            sa[2] = 0;
            for (int i = 0; i < path.Length; i++) sa[3 + i] = path[i];
            return sa;
        }

        public override EndPoint Create(SocketAddress sa)
        {
            byte[] path = new byte[Math.Max(0, sa.Size - 3)];
            for (int i = 0; i < path.Length; i++) path[i] = sa[3 + i];
            return new QueueEndPoint(Encoding.UTF8.GetString(path));
        }
    }
}
