/*
 * Declares Start and Stop for a local-to-remote UDP forward, holding a ServiceRemotePoint field.
 */
namespace libOBNOTO.UDP_Cli
{
    class FwdUDP
    {
         ServiceRemotePoint ServiceRemotePoint;
         internal void Start(int localPort, string remoteIP, int remotePort)
         {
         }

        internal void Stop()
        {
        }
    }
}
