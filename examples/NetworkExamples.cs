using System;
using System.IO;
using Microsoft.Win32;
using NS = NetworkSettings.NetworkSettings;

namespace Examples
{
    static class NetworkExamples
    {
        // network read | set IP MASK GW DNS [dhcp] | file PATH | check IP | adapters | rebind
        public static int Network(string[] a)
        {
            var ns = new NS();
            switch (a.Length > 1 ? a[1] : "")
            {
                case "read":
                    ns.Read();
                    Print(ns);
                    return 0;
                case "set":
                    // Na urządzeniu ten klucz zawsze jest; w rejestrze Mono trzeba go założyć.
                    Registry.LocalMachine.CreateSubKey(NS.NetworkConfigRegistryKeyConst).Close();
                    ns.IPAddress = a[2];
                    ns.Netmask = a[3];
                    ns.Gateway = a[4];
                    ns.PrimaryDNS = a[5];
                    ns.DHCPEnabled = a.Length > 6 && a[6] == "dhcp";
                    ns.Save();
                    var back = new NS();
                    back.Read();
                    Print(back);
                    return 0;
                case "file":
                    ns.Read();
                    ns.SaveToFile(a[2], new object());
                    Console.Write(File.ReadAllText(a[2]));
                    return 0;
                case "check":
                    Console.WriteLine(a[2] + (ns.IsIPCorrect(a[2]) ? " correct" : " incorrect"));
                    return 0;
                case "adapters":
                    Console.Write(ns.GetAllNetworkAdaptersInfo());
                    return 0;
                case "rebind":
                    ns.Rebind();
                    return 0;
            }
            Console.WriteLine("usage: network read | set IP MASK GW DNS [dhcp] | file PATH | check IP | adapters | rebind");
            return 2;
        }

        static void Print(NS ns)
        {
            Console.WriteLine("IPAddress   " + ns.IPAddress);
            Console.WriteLine("Netmask     " + ns.Netmask);
            Console.WriteLine("Gateway     " + ns.Gateway);
            Console.WriteLine("PrimaryDNS  " + ns.PrimaryDNS);
            Console.WriteLine("DHCPEnabled " + ns.DHCPEnabled);
            Console.WriteLine("MACAddress  " + ns.MACAddress);
        }
    }
}
