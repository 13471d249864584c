// Stand-in for OpenNETCF.Net.NetworkInformation (OpenNETCF library): the adapter list with the
// members the panel's NetworkSettings calls, handed on to System.Net.NetworkInformation.
// Rebind does what the Windows CE rebind does: the adapter takes its TCP/IP settings again from
// the registry (Comm\<Name>\Parms\TcpIp); here iproute2's `ip` applies them.
using System;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Microsoft.Win32;
using Sys = System.Net.NetworkInformation;

namespace OpenNETCF.Net.NetworkInformation
{
    public interface INetworkInterface
    {
        string Name { get; }
        string Description { get; }
        IPAddress CurrentIpAddress { get; }
        IPAddress CurrentSubnetMask { get; }
        DateTime DhcpLeaseExpires { get; }
        DateTime DhcpLeaseObtained { get; }
        Sys.PhysicalAddress GetPhysicalAddress();
        Sys.IPInterfaceProperties GetIPProperties();
        void Rebind();
    }

    public class NetworkInformationException : Exception
    {
        public NetworkInformationException(string message, Exception inner) : base(message, inner) { }
    }

    public class NetworkInterface : INetworkInterface
    {
        readonly Sys.NetworkInterface nic;

        NetworkInterface(Sys.NetworkInterface nic) { this.nic = nic; }

        public static INetworkInterface[] GetAllNetworkInterfaces()
        {
            try
            {
                return Sys.NetworkInterface.GetAllNetworkInterfaces().Select(n => (INetworkInterface)new NetworkInterface(n)).ToArray();
            }
            catch (Sys.NetworkInformationException e)
            {
                throw new NetworkInformationException(e.Message, e);
            }
        }

        public string Name { get { return nic.Name; } }
        public string Description { get { return nic.Description; } }
        public Sys.PhysicalAddress GetPhysicalAddress() { return nic.GetPhysicalAddress(); }
        public Sys.IPInterfaceProperties GetIPProperties() { return nic.GetIPProperties(); }

        Sys.UnicastIPAddressInformation IPv4
        {
            get { return nic.GetIPProperties().UnicastAddresses.FirstOrDefault(a => a.Address.AddressFamily == AddressFamily.InterNetwork); }
        }

        public IPAddress CurrentIpAddress { get { var a = IPv4; return a == null ? IPAddress.Any : a.Address; } }
        public IPAddress CurrentSubnetMask { get { var a = IPv4; return a == null ? IPAddress.Any : a.IPv4Mask; } }

        // Mono knows no lease times (NotImplementedException): they are DateTime.MinValue.
        public DateTime DhcpLeaseExpires
        {
            get
            {
                try { var a = IPv4; return a == null ? DateTime.MinValue : DateTime.Now.AddSeconds(a.DhcpLeaseLifetime); }
                catch (NotImplementedException) { return DateTime.MinValue; }
            }
        }
        public DateTime DhcpLeaseObtained { get { return DateTime.MinValue; } }

        public void Rebind()
        {
            Ip("link set dev {0} down", Name);
            using (var key = Registry.LocalMachine.OpenSubKey(@"Comm\" + Name + @"\Parms\TcpIp"))
            {
                if (key != null && Convert.ToInt32(key.GetValue("EnableDHCP", 0)) == 0)
                {
                    string ip = First(key, "IpAddress"), mask = First(key, "Subnetmask"), gw = First(key, "DefaultGateway");
                    Ip("-4 addr flush dev {0}", Name);
                    if (!string.IsNullOrEmpty(ip) && !string.IsNullOrEmpty(mask))
                        Ip("addr add {0}/{1} dev {2}", ip, mask, Name);
                    Ip("link set dev {0} up", Name);
                    if (!string.IsNullOrEmpty(gw) && gw != "0.0.0.0")
                        Ip("route replace default via {0} dev {1}", gw, Name);
                    return;
                }
            }
            Ip("link set dev {0} up", Name);
        }

        static string First(RegistryKey key, string name)
        {
            object v = key.GetValue(name);
            var a = v as string[];
            return a != null ? a.FirstOrDefault() : v as string;
        }

        static void Ip(string format, params object[] args)
        {
            var psi = new ProcessStartInfo("ip", string.Format(format, args)) { UseShellExecute = false, RedirectStandardError = true };
            using (var p = Process.Start(psi))
            {
                string err = p.StandardError.ReadToEnd();
                p.WaitForExit();
                if (p.ExitCode != 0)
                    throw new NetworkInformationException("ip " + psi.Arguments + ": " + err.Trim(), null);
            }
        }
    }
}
