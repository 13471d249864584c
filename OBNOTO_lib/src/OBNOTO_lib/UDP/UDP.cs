/*
 * Declares callback types for received UDP data; one also passes a byte count.
 */
using System.Net.Sockets;
using System.Net;
using CodeBetter.Json;

namespace OBNOTO_lib.UDP
{
    public delegate void ReceiveDataDelegate(IPEndPoint localEp, byte[] data);
    public delegate void ReceiveDataLenDelegate(IPEndPoint localEp, int len, byte[] data);
}
