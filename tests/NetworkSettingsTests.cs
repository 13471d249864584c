using System;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;
using Xunit;
using NS = NetworkSettings.NetworkSettings;

namespace Tests
{
    public class NetworkSettingsTests : IDisposable
    {
        public NetworkSettingsTests()
        {
            Dispose();
            Registry.LocalMachine.CreateSubKey(NS.NetworkConfigRegistryKeyConst).Close();
        }

        public void Dispose()
        {
            Registry.LocalMachine.DeleteSubKeyTree(@"Comm\FEC1", false);
        }

        static object Value(string name)
        {
            using (var k = Registry.LocalMachine.OpenSubKey(NS.NetworkConfigRegistryKeyConst))
                return k.GetValue(name);
        }

        [Fact]
        public void SavedSettingsReadBackAndOnlyChangedValuesAreWritten()
        {
            var a = new NS { IPAddress = "192.168.1.30", Netmask = "255.255.255.0", Gateway = "192.168.1.1", PrimaryDNS = "192.168.1.2", SecondaryDNS = "192.168.1.3", DHCPEnabled = false };
            a.Save();
            var b = new NS();
            b.Read();
            Assert.Equal(new[] { "192.168.1.30", "255.255.255.0", "192.168.1.1", "192.168.1.2", "192.168.1.3" }, new[] { b.IPAddress, b.Netmask, b.Gateway, b.PrimaryDNS, b.SecondaryDNS });
            Assert.False(b.DHCPEnabled);
            b.PrimaryDNS = "192.168.1.4";
            b.Save();
            Assert.Equal(new[] { "192.168.1.4", "192.168.1.3" }, Value("DNS"));

            using (var k = Registry.LocalMachine.OpenSubKey(NS.NetworkConfigRegistryKeyConst, true))
            {
                k.SetValue("IpAddress", new[] { "10.1.1.1" }, RegistryValueKind.MultiString);
                k.SetValue("DhcpIpAddress", new[] { "10.0.0.7" }, RegistryValueKind.MultiString);
            }
            a.Gateway = "192.168.1.254";
            a.PrimaryDNS = "";
            a.Save();
            Assert.Equal(new[] { "10.1.1.1" }, Value("IpAddress"));
            Assert.Equal(new[] { "192.168.1.254" }, Value("DefaultGateway"));
            Assert.Equal(new[] { "192.168.1.4", "192.168.1.3" }, Value("DNS"));
            Assert.Equal(0, Value("EnableDHCP"));

            a.DHCPEnabled = true;
            a.Save();
            Assert.Equal(1, Value("EnableDHCP"));
            var c = new NS();
            c.ReadNonMAC();
            Assert.True(c.DHCPEnabled);
            Assert.Equal("10.0.0.7", c.IPAddress);
        }

        [Theory]
        [InlineData("192.168.1.20", true)]
        [InlineData("127.0.0.1", false)]
        [InlineData("10.0.0.255", false)]
        [InlineData("10.255.0.1", false)]
        [InlineData("255.1.1.1", false)]
        [InlineData("0.1.2.3", false)]
        [InlineData("10.0.0.0", false)]
        [InlineData("10.0.1", false)]
        [InlineData("10.249.250.254", true)]
        [InlineData("192.168.1.300", false)]
        [InlineData("10.1.2.3.4", false)]
        [InlineData("x10.1.2.3", false)]
        public void IsIPCorrectRules(string ip, bool ok)
        {
            Assert.Equal(ok, new NS().IsIPCorrect(ip));
        }

        [Fact]
        public void SaveToFileWritesKeyAndValues()
        {
            var path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            new NS("192.168.1.20", "255.255.255.0", "192.168.1.1", "192.168.1.2", true).SaveToFile(path, new object());
            Assert.Equal(new[] {
                "", @"[Comm\FEC1\Parms\TcpIp]",
                "IpAddress=System.String:192.168.1.20", "Subnetmask=System.String:255.255.255.0",
                "DefaultGateway=System.String:192.168.1.1", "EnableDHCP=System.Int32:1", "DNS=System.String:192.168.1.2" },
                File.ReadAllLines(path));
            File.Delete(path);
        }
    }

    public class NetworkAdapterTests
    {
        static string Run(string file, string args, string registry)
        {
            var psi = new ProcessStartInfo(file, args) { UseShellExecute = false, RedirectStandardOutput = true };
            psi.EnvironmentVariables["MONO_REGISTRY_PATH"] = registry;
            using (var p = Process.Start(psi))
            {
                string o = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                Assert.True(p.ExitCode == 0, file + " " + args + ": " + o);
                return o;
            }
        }

        // Karta FEC1 (veth) w osobnej przestrzeni sieciowej; DHCP w rejestrze, więc Read bierze adres z karty.
        // Pusty resolv.conf tej przestrzeni (ip netns exec go podstawia): karta bez serwerów DNS.
        [Fact]
        public void ReadGivesFec1AddressAndMac()
        {
            string ns = "hpnet" + Process.GetCurrentProcess().Id, reg = Path.Combine(Path.GetTempPath(), ns + "-registry");
            string dns = "/etc/netns/" + ns, exe = "netns exec " + ns + " mono " + Path.Combine(Path.GetDirectoryName(new Uri(typeof(NS).Assembly.CodeBase).LocalPath), "Examples.exe") + " network ";
            try
            {
                Run("ip", "netns add " + ns, reg);
                Directory.CreateDirectory(dns);
                File.WriteAllText(dns + "/resolv.conf", "");
                Run("ip", "-n " + ns + " link add FEC1 address 02:00:00:00:01:20 type veth peer name FEC1p", reg);
                Run("ip", "-n " + ns + " addr add 192.168.1.20/24 dev FEC1", reg);
                Run("ip", "-n " + ns + " link set FEC1 up", reg);
                Run("ip", exe + "set 10.9.9.9 255.0.0.0 0.0.0.0 0.0.0.0 dhcp", reg);
                string o = Run("ip", exe + "read", reg);
                Assert.Contains("IPAddress   192.168.1.20\n", o);
                Assert.Contains("Netmask     255.255.255.0\n", o);
                Assert.Contains("MACAddress  020000000120\n", o);
                Assert.Contains("PrimaryDNS  0.0.0.0\n", o);
            }
            finally
            {
                Process.Start("ip", "netns del " + ns).WaitForExit();
                if (Directory.Exists(dns))
                    Directory.Delete(dns, true);
                if (Directory.Exists(reg))
                    Directory.Delete(reg, true);
            }
        }
    }
}
