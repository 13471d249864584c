/*
 * Reads, edits and writes the TCP/IP settings of one Ethernet adapter, kept as values under a
 * fixed registry key of the local machine, and also queries the live OpenNETCF network interfaces.
 * Property setters record which settings were assigned, and Save writes only those that are both
 * flagged and non-empty before clearing their flags. Constructors, Read, ReadNonMAC and
 * GetFromNetworkInterface assign the fields directly without setting the flags, so a Save straight
 * after them writes nothing. When DHCP is on, ReadNonMAC takes the addresses from the live
 * interface instead of the static registry values. SaveToFile writes the current values as a
 * registry-style text section.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Microsoft.Win32;
using OpenNETCF.Net.NetworkInformation;

namespace NetworkSettings {
    public class NetworkSettings {
        /// <summary>
        /// Registry path relative to HKEY_LOCAL_MACHINE; the adapter name it contains is repeated
        /// in EthernetAdapterRegistryValueConst, which is matched against interface names.
        /// </summary>
        public const string NetworkConfigRegistryKeyConst = @"Comm\FEC1\Parms\TcpIp";
        public const string EthernetAdapterRegistryValueConst = "FEC1";
        public const string IPAddressRegistryKeyConst = "IpAddress";
        public const string GatewayAddressRegistryValueConst = "DefaultGateway";
        public const string NetworkMaskRegistryValueConst = "Subnetmask";
        public const string DHCPEnabledRegistryValueConst = "EnableDHCP";
        public const string DNSAddressRegistryValueConst = "DNS";

        static private IEnumerable<INetworkInterface> adapter;

        static INetworkInterface[] AllNetworkInterfaces;

        /// <summary>
        /// Each setting field is paired with a changed flag; its property setter raises the flag
        /// and Save lowers it once the value has been written.
        /// </summary>
        private string ipAddress;
        private bool ipAddressChanged;
        private string netmask;
        private bool netmaskChanged;
        private string gateway;
        private bool gatewayChanged;
        private string primaryDNS;
        private bool primaryDNSChanged;
        private string secondaryDNS;
        private bool secondaryDNSChanged;
        private bool dhcpEnabled;
        private bool dhcpEnabledChanged;
        private string macAddress;

        /// <summary>
        /// All settings start empty and no changed flag is set.
        /// </summary>
        public NetworkSettings() {
            ipAddress = string.Empty;
            netmask = string.Empty;
            gateway = string.Empty;
            primaryDNS = string.Empty;
            secondaryDNS = string.Empty;
            dhcpEnabled = false;            
            MACAddress = string.Empty;
        }

        /// <summary>
        /// Fields are assigned directly, so no changed flags are raised and Save writes none of
        /// these values until the matching properties are assigned. The secondary DNS always starts
        /// empty.
        /// </summary>
        public NetworkSettings(string ipAddress, string netmask, string gateway, string primaryDns, bool dhcpEnabled) {
            this.ipAddress = ipAddress;
            this.netmask = netmask;
            this.gateway = gateway;
            primaryDNS = primaryDns;
            secondaryDNS = string.Empty;
            this.dhcpEnabled = dhcpEnabled;

            MACAddress = null;
        }

        /// <summary>
        /// Chains to the five-argument constructor, then replaces the MAC it left null.
        /// </summary>
        public NetworkSettings(string ipAddress, string netmask, string gateway, string primaryDns, bool dhcpEnabled, string macAddress)
            : this(ipAddress, netmask, gateway, primaryDns, dhcpEnabled) {                        
            MACAddress = macAddress;
        }

        /// <summary>
        /// The setter raises the flag even when the new value equals the old one, so Save rewrites
        /// it anyway.
        /// </summary>
        public string IPAddress {
            get { return ipAddress; }
            set {
                ipAddress = value;
                ipAddressChanged = true;
            }
        }

        public string Netmask {
            get { return netmask; }
            set {
                netmask = value;
                netmaskChanged = true;
            }
        }

        public string Gateway {
            get { return gateway; }
            set {
                gateway = value;
                gatewayChanged = true;
            }
        }

        public string PrimaryDNS {
            get { return primaryDNS; }
            set {
                primaryDNS = value;
                primaryDNSChanged = true;
            }
        }

        public string SecondaryDNS {
            get { return secondaryDNS; }
            set {
                secondaryDNS = value;
                secondaryDNSChanged = true;
            }
        }

        public bool DHCPEnabled {
            get { return dhcpEnabled; }
            set {
                dhcpEnabled = value;
                dhcpEnabledChanged = true;
            }
        }

        /// <summary>
        /// Only the constructors and Read set the MAC; callers cannot.
        /// </summary>
        public string MACAddress {
            get { return macAddress; }
            private set { macAddress = value; }
        }

        //read from registry
        public bool Read() {
            // Registry values are read first, then the MAC from the live adapter, which is empty
            // when the adapter is absent. The result is always true.
            ReadNonMAC();
            MACAddress = GetMACAddress();
            return true;
        }

        public void ReadNonMAC() {
            // Opened read-only; if the key does not exist, every field keeps its previous value.
            using (RegistryKey networkConfigRegKey = Registry.LocalMachine.OpenSubKey(NetworkConfigRegistryKeyConst, false)) {
                if (networkConfigRegKey != null) {
                    // The value is expected to be present as an integer; any nonzero number means
                    // DHCP is enabled.
                    dhcpEnabled = (int)networkConfigRegKey.GetValue(DHCPEnabledRegistryValueConst) != 0;
                    if (dhcpEnabled) {
                        // The leased address is taken from the first element of a multi-string
                        // value. GetFromNetworkInterface then overwrites it, along with the other
                        // fields, if a matching interface is found.
                        object val = networkConfigRegKey.GetValue("DhcpIpAddress");
                        string[] tmpIP = val as string[];
                        if (tmpIP != null) {
                            ipAddress = tmpIP[0];
                        }
                        GetFromNetworkInterface();
                    }
                    else {
                        // Each static value may be stored as a multi-string (string[]) or a single
                        // string; both casts are tried, and only the one that succeeds assigns the
                        // field. A missing value makes both casts null, so the field keeps its
                        // prior content.
                        object val = networkConfigRegKey.GetValue(IPAddressRegistryKeyConst);
                        string[] tmpIP = val as string[];
                        if (tmpIP != null) {
                            ipAddress = tmpIP[0];
                        }
                        string tmpStringIp = val as string;
                        if (tmpStringIp != null) {
                            ipAddress = tmpStringIp;
                        }

                        val = networkConfigRegKey.GetValue(NetworkMaskRegistryValueConst);
                        string[] tmpNetMask = val as string[];
                        if (tmpNetMask != null) {
                            netmask = tmpNetMask[0];
                        }
                        string tmpStringNetMask = val as string;
                        if (tmpStringNetMask != null) {
                            netmask = tmpStringNetMask;
                        }

                        val = networkConfigRegKey.GetValue(GatewayAddressRegistryValueConst);
                        string[] tmpGateway = val as string[];
                        if (tmpGateway != null) {
                            gateway = tmpGateway[0];
                        }
                        string tmpStringGateway = val as string;
                        if (tmpStringGateway != null) {
                            gateway = tmpStringGateway;
                        }

                        val = networkConfigRegKey.GetValue(DNSAddressRegistryValueConst);
                        string[] tmpDNS = val as string[];
                        if (tmpDNS != null) {
                            primaryDNS = tmpDNS[0];
                            secondaryDNS = tmpDNS.Length > 1 ? tmpDNS[1] : string.Empty;
                        }
                        string tmpStringDNS = val as string;
                        if (tmpStringDNS != null) {
                            primaryDNS = tmpStringDNS;
                        }
                    }
                }
            }
        }

        //write to registry
        public void Save() {
            // Opened writable; if the key is missing nothing is written and all changed flags stay
            // raised.
            using (RegistryKey networkConfigRegKey = Registry.LocalMachine.OpenSubKey(NetworkConfigRegistryKeyConst, true)) {
                if (networkConfigRegKey != null) {
                    // An empty or null value is skipped and keeps its flag, so a later Save, after
                    // the value is filled, still writes it.
                    if (!string.IsNullOrEmpty(ipAddress) && ipAddressChanged) {
                        networkConfigRegKey.SetValue(IPAddressRegistryKeyConst, new[] { ipAddress },
                                                     RegistryValueKind.MultiString);
                        ipAddressChanged = false;
                    }
                    if (!string.IsNullOrEmpty(netmask) && netmaskChanged) {
                        networkConfigRegKey.SetValue(NetworkMaskRegistryValueConst, new[] { netmask },
                                                    RegistryValueKind.MultiString);
                        netmaskChanged = false;
                    }
                    if (!string.IsNullOrEmpty(gateway) && gatewayChanged) {
                        networkConfigRegKey.SetValue(GatewayAddressRegistryValueConst, new[] { gateway },
                                                     RegistryValueKind.MultiString);
                        gatewayChanged = false;
                    }
                    if (!string.IsNullOrEmpty(primaryDNS) && (primaryDNSChanged || secondaryDNSChanged)) {
                        networkConfigRegKey.SetValue(DNSAddressRegistryValueConst,
                                                     string.IsNullOrEmpty(secondaryDNS) ? new[] { primaryDNS } : new[] { primaryDNS, secondaryDNS },
                                                     RegistryValueKind.MultiString);
                        primaryDNSChanged = false;
                        secondaryDNSChanged = false;
                    }

                    // The DHCP flag is written independently of the address values.
                    if (dhcpEnabledChanged) {
                        networkConfigRegKey.SetValue(DHCPEnabledRegistryValueConst, dhcpEnabled, RegistryValueKind.DWord);
                        dhcpEnabledChanged = false;
                    }

                }
            }
        }

        /// <summary>
        /// Locking on the caller's object serialises writers that share it, and FileMode.Create
        /// truncates any existing file. Errors while opening the file propagate, but write errors
        /// are swallowed by the helpers, so the method always returns true.
        /// </summary>
        public bool SaveToFile(string filepath, object lockObject) {
            lock (lockObject) {
                using (FileStream fileStream = new FileStream(filepath, FileMode.Create, FileAccess.Write))
                using (StreamWriter sw = new StreamWriter(fileStream)) {
                    sw.AutoFlush = true;                   
                    WriteRegKey(sw);
                    string line = string.Format("{0}:{1}", ipAddress.GetType(), ipAddress);
                    WriteRegKeyValue(sw, IPAddressRegistryKeyConst, line);
                    line = string.Format("{0}:{1}", netmask.GetType(), netmask);
                    WriteRegKeyValue(sw, NetworkMaskRegistryValueConst, line);
                    line = string.Format("{0}:{1}", gateway.GetType(), gateway);
                    WriteRegKeyValue(sw, GatewayAddressRegistryValueConst, line);
                    int value = 0;
                    if (dhcpEnabled)
                        value = 1;
                    line = string.Format("{0}:{1}", value.GetType(), value);
                    WriteRegKeyValue(sw, DHCPEnabledRegistryValueConst, line);
                    line = string.Format("{0}:{1}", primaryDNS.GetType(), primaryDNS);
                    WriteRegKeyValue(sw, DNSAddressRegistryValueConst, line);
                }
            }
            return true;
        }

        public bool IsIPCorrect(string address) {
            Match match = Regex.Match(address, @"^([01]?[0-9]?[0-9]|2[0-4][0-9]|25[0-5])(\.([01]?[0-9]?[0-9]|2[0-4][0-9]|25[0-5])){3}\z");
            bool ok = match.Success;
            if (match.Success) {
                string[] octets = match.Value.Split('.');
                if (string.CompareOrdinal("127", octets[0]) == 0 ||
                    string.CompareOrdinal("255", octets[0]) == 0 ||
                    string.CompareOrdinal("255", octets[1]) == 0 ||
                    string.CompareOrdinal("255", octets[2]) == 0 ||
                    string.CompareOrdinal("255", octets[3]) == 0 ||
                    string.CompareOrdinal("0", octets[0]) == 0 ||
                    string.CompareOrdinal("0", octets[3]) == 0) {
                    ok = false;
                }
                else {
                    ok = true;
                }
            }
            return ok;
        }

        /// <summary>
        /// Returns the physical address of the first interface whose name matches the adapter
        /// constant. The result is empty when no interface matches or the enumeration throws
        /// NetworkInformationException.
        /// </summary>
        public string GetMACAddress() {
            try {
                var adapters = GetAllNetworkInterfaces();
                foreach (var adapter in adapters.Where(adapter => adapter.Name == EthernetAdapterRegistryValueConst)) {
                    
                    return adapter.GetPhysicalAddress().ToString();
                }
            }
            catch (NetworkInformationException) {
            }
            return string.Empty;
        }

        /// <summary>
        /// Calls Rebind on every interface with the matching name. Unlike the other interface
        /// queries, this method catches no exceptions, so any failure reaches the caller.
        /// </summary>
        public void Rebind() {
            var adapters = GetAllNetworkInterfaces();
            foreach (var adapter in adapters.Where(adapter => adapter.Name == EthernetAdapterRegistryValueConst)) {
                adapter.Rebind();
            }
        }

        public bool IsNetmaskCorrect(string subnetmask) {
            return true;
        }

        /// <summary>
        /// Builds a text report covering every interface, not just the configured adapter. Each
        /// scalar is a tab-separated label and value line, and each list entry is indented by a
        /// tab. On NetworkInformationException the text gathered so far is returned.
        /// </summary>
        public string GetAllNetworkAdaptersInfo() {
            string ret = string.Empty;
            try {
                var adapteres = GetAllNetworkInterfaces();

                foreach (var adapter in adapteres) {
                    ret += string.Format("Description\t\t\t{0}\n", adapter.Description);
                    ret += string.Format("CurrentIPAddress\t\t\t{0}\n", adapter.CurrentIpAddress);
                    ret += string.Format("CurrentSubnetMask\t\t\t{0}\n", adapter.CurrentSubnetMask);

                    ret += string.Format("GatewayAddresses:\n");
                    foreach (var gatewayAddresse in adapter.GetIPProperties().GatewayAddresses) {
                        ret += string.Format("\t{0}\n", gatewayAddresse);
                    }

                    ret += string.Format("IsDHCPEnabled\t\t\t{0}\n", adapter.GetIPProperties().GetIPv4Properties().IsDhcpEnabled);

                    ret += string.Format("DNSAddresses:\n");
                    foreach (var dnsAddress in adapter.GetIPProperties().DnsAddresses) {
                        ret += string.Format("\t{0}\n", dnsAddress);
                    }
                    ret += string.Format("DHCPLeaseExpires\t\t\t{0}\n", adapter.DhcpLeaseExpires);
                    ret += string.Format("DHCPLeaseObtained\t\t\t{0}\n", adapter.DhcpLeaseObtained);

                    ret += string.Format("DHCPServerAddresses:\n");
                    foreach (var dhcpServerAddess in adapter.GetIPProperties().DhcpServerAddresses) {
                        ret += string.Format("\t{0}\n", dhcpServerAddess);
                    }
                }
            }
            catch (NetworkInformationException) {
            }
            return ret;
        }

        /// <summary>
        /// Writes the key path as a bracketed section header preceded by a newline. The listed
        /// exceptions are swallowed, so a failed write leaves the file incomplete without telling
        /// the caller.
        /// </summary>
        private void WriteRegKey(StreamWriter streamWriter) {
            try {
                string line = string.Format("\n[{0}]\n", NetworkConfigRegistryKeyConst);
                streamWriter.Write(line);
            }
            catch (ObjectDisposedException) {
            }
            catch (NotSupportedException) {
            }
            catch (IOException) {
            }
            catch (ArgumentNullException) {
            }
            catch (FormatException) {
            }
        }

        /// <summary>
        /// Writes one key=value line; its exceptions are swallowed in the same way as the header's.
        /// </summary>
        private void WriteRegKeyValue(StreamWriter writer, string key, string val) {
            try {
                string line = string.Format("{0}={1}\n", key, val);
                writer.Write(line);
            }
            catch (ObjectDisposedException) {
            }
            catch (NotSupportedException) {
            }
            catch (IOException) {
            }
            catch (ArgumentNullException) {
            }
            catch (FormatException) {
            }
        }

        public void GetFromNetworkInterface() {
            try {
                foreach (var adapter in GetAdapter()) {
                    ipAddress = adapter.CurrentIpAddress.ToString();
                    netmask = adapter.CurrentSubnetMask.ToString();
                    gateway = adapter.GetIPProperties().GatewayAddresses == null ||
                              adapter.GetIPProperties().GatewayAddresses.Count == 0
                                  ? "0.0.0.0"
                                  : adapter.GetIPProperties().GatewayAddresses[0].Address.ToString();                    
                    primaryDNS = "0.0.0.0";
                    if (adapter.GetIPProperties().IsDnsEnabled) {
                        primaryDNS = adapter.GetIPProperties().DnsAddresses == null ||
                                     adapter.GetIPProperties().DnsAddresses.Count == 0
                                         ? "0.0.0.0"
                                         : adapter.GetIPProperties().DnsAddresses[0].ToString();                        
                    }                    
                    dhcpEnabled = adapter.GetIPProperties().GetIPv4Properties().IsDhcpEnabled;
                }
            }
            catch (NetworkInformationException) {
            }
        }

        /// <summary>
        /// Enumerates the interfaces afresh on each call; the name filter runs lazily as the caller
        /// iterates.
        /// </summary>
        private IEnumerable<INetworkInterface> GetAdapter() {
            INetworkInterface[] adapters = NetworkInterface.GetAllNetworkInterfaces();
            return adapters.Where(a => a.Name == EthernetAdapterRegistryValueConst);
        }

        /// <summary>
        /// Returns every interface unfiltered; callers apply their own name match.
        /// </summary>
        private IEnumerable<INetworkInterface> GetAllNetworkInterfaces() {
            return NetworkInterface.GetAllNetworkInterfaces();
        }
    }
}
