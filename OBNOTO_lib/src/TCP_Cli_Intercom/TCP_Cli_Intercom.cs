/*
 * Declares callback types for a lost connection, a new TCP client and received bytes with their
 * length.
 */
using System.Net.Sockets;



using System.Runtime.CompilerServices;

namespace TCP_Cli_Intercom
{
    public delegate void ConnectLostDelegate();
    public delegate void NewClientTcpDelegate( TCP_SrvCli cli );
    public delegate void ReciveBufDelegate(byte[] buf, int l);

}
