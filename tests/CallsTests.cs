using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using Calls;
using Microsoft.Win32;
using OBNOTO_lib;
using XMLSchema;
using Xunit;

namespace Tests
{
    /// <summary>Call list (CallManager over SQLite) and UriParser's query keys.</summary>
    public class CallListTests
    {
        static CallManager Db(out string file)
        {
            file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            var cm = new CallManager(file);
            var ev = new[] { IntercomCmd.InCall, IntercomCmd.CancelA, IntercomCmd.InCall, IntercomCmd.Answer };
            for (int i = 0; i < ev.Length; i++)
                cm.IntercomEventToDb(new OBNOTORoutFR { numVTO = 6091 + i % 2, vtoName = i % 2 == 0 ? "Front Gate" : "Garden", callID = "c" + i, cmd = ev[i] });
            return cm;
        }

        [Fact]
        public void StoredEventsComeBackNewestFirst()
        {
            string file;
            var rows = Db(out file).Query(new Dictionary<string, string>());
            File.Delete(file);
            Assert.Equal(new long[] { 4, 3, 2, 1 }, rows.Select(r => r.id));
            var r4 = rows[0];
            Assert.Equal(new object[] { 6092, "Garden", "c3", "Answer" }, new object[] { r4.numVTO, r4.vtoName, r4.callID, r4.cmd });
            Assert.True(DateTime.Now - DateTime.Parse(r4.time) < TimeSpan.FromMinutes(1));
        }

        [Theory]
        [InlineData("?l=2", "4 3")]
        [InlineData("?o=3", "2 1")]
        [InlineData("?l=1&o=3", "2")]
        [InlineData("?mode=cmd&q=InCall", "3 1")]
        [InlineData("?mode=vtoName&q=front%20gate&l=1", "3")]
        [InlineData("?mode=numVTO&q=6092", "4 2")]
        [InlineData("?mode=id;q=1", "4 3 2 1")]
        [InlineData("?c=2", "4 3 1")]
        public void QueryKeys(string query, string ids)
        {
            string file;
            var cm = Db(out file);
            var rows = cm.Query(new Uri("http://panel/calls" + query).DecodeQueryParameters());
            File.Delete(file);
            Assert.Equal(ids, string.Join(" ", rows.Select(r => r.id)));
        }

        [Fact]
        public void UriDecoding()
        {
            Assert.Equal(new Dictionary<string, string> { { "sql_query", "a=b=c" }, { "l", "5" }, { "d", "" } },
                new Uri("http://panel/calls?sql_query=a=b=c;l=5&d").DecodeQueryParameters());
            Assert.Empty(new Uri("http://panel/calls").DecodeQueryParameters());
        }
    }

    /// <summary>Event relay frames (DataSender), the remembered door station, widget search.</summary>
    public class RelayTests
    {
        [Fact]
        public void FrameRoundTripAndBrokenFrame()
        {
            var f = DataSender.Data2Class(DataSender.Class2Data(new OBNOTORoutFR
                {
                    numOBNOTO = 6001, numVTO = 6091, callID = "42", vtoName = "Gate", cmd = IntercomCmd.InCall | IntercomCmd.ReqSearch,
                    IntercomPanelType = IntercomPanelType.Dahua720, count = 3
                }));
            Assert.Equal(new object[] { 6001, 6091, "42", "Gate", IntercomCmd.InCall | IntercomCmd.ReqSearch, IntercomPanelType.Dahua720, 3 },
                new object[] { f.numOBNOTO, f.numVTO, f.callID, f.vtoName, f.cmd, f.IntercomPanelType, f.count });
            Assert.Null(DataSender.Data2Class(Encoding.UTF8.GetBytes("<OBNOTORoutFR><numVTO>60")));
        }

        [Fact]
        public void LastSelectedDoorStationIsRemembered()
        {
            using (var k = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Norvinia\INT_TELDEVIA\OBNOTO"))
                k.DeleteValue("telLastNumVTO", false);
            Assert.Equal(6091, new RegOBNOTO_VTO().ReadVTO_LastSelectedNUm());
            Assert.True(new RegOBNOTO_VTO().WriteVTO_LastSelectedNUm(6093));
            Assert.Equal(6093, new RegOBNOTO_VTO().ReadVTO_LastSelectedNUm());
        }

        [Theory]
        [InlineData("Day", 1, true, true)]
        [InlineData("Day", 2, true, false)]
        [InlineData("Night", 2, false, false)]
        public void WidgetSearchLooksOnlyInDefaultTemplate(string def, int id, bool any, bool found)
        {
            var device = new Device { Templates = new DeviceTemplates { @default = def, Template = new[] {
                new DeviceTemplate { name = "Day", MainTabs = new DeviceMainTabs { MainTab = new[] {
                    new DeviceMainTab(), new DeviceMainTab { Widget1 = new object[] { new IntercomPanel { intercomId = 1 } } } } } },
                new DeviceTemplate { name = "Other", MainTabs = new DeviceMainTabs { MainTab = new[] {
                    new DeviceMainTab { Widget1 = new object[] { new IntercomPanel { intercomId = 2 } } } } } },
                new DeviceTemplate { name = "Night", MainTabs = new DeviceMainTabs { MainTab = new[] { new DeviceMainTab() } } } } } };
            Assert.Equal(any, new SearchIntercom().FindAnyWidget(device));
            Assert.Equal(found, new SearchIntercom().FindThisWidgetById(device, id));
        }

        static int Run(string args)
        {
            using (var p = Process.Start(new ProcessStartInfo("ip", args) { UseShellExecute = false }))
            {
                p.WaitForExit();
                return p.ExitCode;
            }
        }

        // relay listen / relay send in a network namespace of their own: the broadcast loops back there.
        [Fact]
        public void RelayPassesFramesWithDoorStationOrSearch()
        {
            string ns = "hprelay" + Process.GetCurrentProcess().Id;
            string exe = "netns exec " + ns + " mono " + Path.Combine(Path.GetDirectoryName(new Uri(typeof(PacketRouter).Assembly.CodeBase).LocalPath), "Examples.exe") + " relay ";
            var lines = new BlockingCollection<string>();
            Process listener = null;
            try
            {
                Assert.Equal(0, Run("netns add " + ns));
                Assert.Equal(0, Run("-n " + ns + " link set lo up"));
                Assert.Equal(0, Run("-n " + ns + " route add broadcast 255.255.255.255 dev lo"));
                listener = Process.Start(new ProcessStartInfo("ip", exe + "listen") { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true });
                listener.OutputDataReceived += (s, e) => { if (e.Data != null) lines.Add(e.Data); };
                listener.BeginOutputReadLine();
                string line;
                lines.TryTake(out line, 30000);
                Assert.Equal("listening", line);
                foreach (var send in new[] { "0 InCall", "0 ReqSearch", "6091 Answer" })
                    Assert.Equal(0, Run(exe + "send " + send));
                var got = new List<string>();
                while (got.Count < 2 && lines.TryTake(out line, 30000))
                    got.Add(line);
                Assert.Equal(new[] { "frame VTO 0 ReqSearch panel 6001", "frame VTO 6091 Answer panel 6001" }, got);
                listener.StandardInput.WriteLine("quit");
                Assert.True(listener.WaitForExit(10000));
            }
            finally
            {
                if (listener != null && !listener.HasExited)
                    listener.Kill();
                Run("netns del " + ns);
            }
        }
    }
}
