using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using OBNOTO_lib;
using OBNOTO_lib.ToolsVTO;
using OBNOTO_lib.ToolsVTO.Classes;
using OBNOTO_lib.VT_Mngr;
using OBNOTO_lib.VT_Mngr.cmd2VTO;
using VtoStandIn;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Door unlock (CmdUnLock, ulckdr, VTO_Client's UNLOCK_DOOR) and discovery (GetVtoVer) against the door-station
    /// stand-in's DoorLock on 127.0.0.4 (fixed ports TCP 5000, UDP 37810). One class, so its tests never run side by side.
    /// </summary>
    public class UnlockTests
    {
        const string Ip = "127.0.0.4";
        const string Mac = "02:00:7f:00:00:04";
        static readonly string Out = Path.GetDirectoryName(typeof(UnlockTests).Assembly.Location);

        static bool WaitFor(Func<bool> cond, int ms = 10000)
        {
            for (int t = 0; t < ms && !cond(); t += 50)
                Thread.Sleep(50);
            return cond();
        }

        /// <summary>Runs body against a started DoorLock; returns the lines it printed (without the "VTO ip: " prefix).</summary>
        static ConcurrentQueue<string> WithDoor(Action<DoorLock, ConcurrentQueue<string>> body)
        {
            var lines = new ConcurrentQueue<string>();
            var door = new DoorLock(Ip, Mac, "VTO stand-in", "1.0.0") { Print = l => lines.Enqueue(l.Replace("VTO " + Ip + ": ", "")) };
            door.Start();
            try { body(door, lines); }
            finally { door.Stop(); }
            return lines;
        }

        static readonly string[] SixSteps =
        {
            "step 1 global.login session 0", "login challenge",
            "step 2 global.login session 4097",
            "step 3 accessControl.factory.instance session 4097",
            "step 4 accessControl.openDoor session 4097 object 28673", "door opened",
            "step 5 accessControl.destroy session 4097 object 28673",
            "step 6 global.logout session 4097",
            "unlock link closed"
        };

        [Fact]
        public void CmdUnLockSendsTheSixStepsEachAfterTheAnswerAndOpensTheDoor()
        {
            var lines = WithDoor((door, l) =>
            {
                var unlock = new CmdUnLock();
                unlock.Init(Ip, "127.0.0.1");
                unlock.StarUnLock();
                Assert.True(WaitFor(() => l.Contains("unlock link closed")));
            });
            // The stand-in checks each request: session from the handshake answer, login hash of realm/random, object of step 3.
            Assert.Equal(SixSteps, lines.ToArray());
        }

        [Fact]
        public void VtoClientUnlockStartsUlckdrFromTheRunLayoutAndReportsUnLock()
        {
            var events = new ConcurrentQueue<IntercomCmd>();
            var lines = WithDoor((door, l) =>
            {
                var cli = new VTO_Client();
                cli.Init(new RecVTO { ipVTO = Ip, telNumVTO = 6094, enable = true, macOBNOTO = "001122334455" }, 6001, "127.0.0.1");
                cli.RegisterIntercomPanelToVTOCli(f => events.Enqueue(f.cmd));
                Assert.True(cli.SetCallState(STAN_CALL.UNLOCK_DOOR));
                Assert.True(WaitFor(() => l.Contains("unlock link closed"), 20000), "NANDFlash/TELDEVIA/ulckdr.exe did not open the door");
                Assert.Equal(1, door.DoorsOpened);
            });
            Assert.Equal(SixSteps, lines.ToArray());
            Assert.True(WaitFor(() => events.Contains(IntercomCmd.UnLock)));
        }

        [Theory]
        [InlineData(Ip)]
        [InlineData(Ip + " \"\"")]
        public void UlckdrWithMissingOrEmptyArgumentEndsAtOnceWithoutConnecting(string args)
        {
            var lines = WithDoor((door, l) =>
            {
                using (var p = Process.Start(new ProcessStartInfo(Path.Combine(Out, "ulckdr.exe"), args) { UseShellExecute = false }))
                {
                    Assert.True(p.WaitForExit(10000));
                    Assert.Equal(0, p.ExitCode);
                }
                Thread.Sleep(200);
            });
            Assert.Empty(lines);
        }

        [Fact]
        public void DiscoveryAnswerIsParsedIntoRootObject()
        {
            WithDoor((door, l) =>
            {
                // VTO_Client asks one door station at a time under this lock, a new socket on the shared port 37810 per try
                // (Mono binds with SO_REUSEPORT: an answer may reach an older socket of that port, which then closes).
                Interlocked.CompareExchange(ref GetVtoVer.lockSend, new object(), null);
                lock (GetVtoVer.lockSend)
                {
                    RootObject got = null;
                    var done = new ManualResetEvent(false);
                    for (int i = 0; i < 10 && got == null; i++)
                    {
                        new GetVtoVer().SendDeviceInfo(Ip, o => { got = o; done.Set(); });
                        done.WaitOne(1000);
                    }
                    Assert.NotNull(got);
                    Assert.Equal(Mac, got.mac);
                    Assert.Equal("client.notifyDevInfo", got.method);
                }
            });
        }
    }

    /// <summary>A door station that answers the handshake and then nothing more (own address 127.0.0.5, runs beside UnlockTests).</summary>
    public class UnlockStoppedLinkTests
    {
        [Fact]
        public void NoStepFollowsAnUnansweredOneAndTheLinkIsClosedAfterTheTimeout()
        {
            var srv = new TcpListener(IPAddress.Parse("127.0.0.5"), 5000);
            srv.Start();
            try
            {
                var unlock = new CmdUnLock();
                unlock.Init("127.0.0.5", "127.0.0.1");
                unlock.StarUnLock();
                using (var c = srv.AcceptTcpClient())
                {
                    var s = c.GetStream();
                    s.ReadTimeout = 30000;
                    Assert.Contains("\"id\":1", Request(s));
                    string json = "{\"id\":1,\"session\":77,\"result\":false,\"params\":{\"realm\":\"r\",\"random\":\"1\"}}";
                    var f = new byte[32 + json.Length];
                    f[11] = 77; f[15] = 1; f[19] = (byte)json.Length;
                    Encoding.ASCII.GetBytes(json, 0, json.Length, f, 32);
                    s.Write(f, 0, f.Length);
                    string login = Request(s);
                    Assert.Contains("\"id\":2", login);
                    Assert.Contains("\"session\":77", login);
                    var sw = Stopwatch.StartNew();
                    Assert.Null(Request(s));     // no step 3: the panel closes the link
                    Assert.InRange(sw.ElapsedMilliseconds, 9000, 25000);
                }
            }
            finally
            {
                srv.Stop();
            }
        }

        /// <summary>One request (32-byte header, JSON of the length at bytes 16-19), or null when the panel closed the link.</summary>
        static string Request(NetworkStream s)
        {
            var hdr = new byte[32];
            if (!Read(s, hdr)) return null;
            var body = new byte[hdr[16] << 24 | hdr[17] << 16 | hdr[18] << 8 | hdr[19]];
            return Read(s, body) ? Encoding.UTF8.GetString(body) : null;
        }

        static bool Read(NetworkStream s, byte[] b)
        {
            for (int got = 0, n; got < b.Length; got += n)
                if ((n = s.Read(b, got, b.Length - got)) <= 0) return false;
            return true;
        }
    }
}
