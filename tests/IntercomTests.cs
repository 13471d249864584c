using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using IntercomsXML;
using libOBNOTO.UDP_Cli;
using OBNOTO_lib;
using OBNOTO_lib.UDP;
using OBNOTO_lib.VT_Mngr;
using TCP_Cli_Intercom;
using VtoStandIn;
using XMLSchema;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The intercom (OBNOTO_lib) against door-station stand-ins on 127.0.0.2/127.0.0.3 (fixed protocol ports 13801, 16801,
    /// 16802, 16803, 20000). One class, so its tests never run side by side.
    /// </summary>
    public class IntercomTests
    {
        const string Mac = "00:11:22:33:44:55";

        static Device Config(params string[] vtoHosts)
        {
            return new Device
            {
                Intercoms = new IntercomsServ
                {
                    Dahua = new IntercomsServDahua
                    {
                        VTO = vtoHosts.Select((h, i) => new VTO
                        {
                            id = i + 1, host = h, name = "VTO" + (i + 1), vtoNumber = (6091 + i).ToString(),
                            enabled = true, type = i == 0 ? VTOType.VTO_MEIN : VTOType.VTO_2ND
                        }).ToArray(),
                        OBNOTO = new[] { new OBNOTO { roomNumber = "6001", teldeviaMac = "001122334455" } }
                    }
                }
            };
        }

        static bool WaitFor(Func<bool> cond, int ms = 10000)
        {
            for (int t = 0; t < ms; t += 50)
            {
                if (cond()) return true;
                Thread.Sleep(50);
            }
            return cond();
        }

        /// <summary>A registered panel (OBNOTO_Manager) with one stand-in per door station; events collected.</summary>
        class Rig : IDisposable
        {
            public readonly OBNOTO_Manager Man = new OBNOTO_Manager();
            public readonly DoorStation[] Vto;
            public readonly ConcurrentQueue<OBNOTORoutFR> Events = new ConcurrentQueue<OBNOTORoutFR>();

            public Rig(int doorStations, int poolCseq = 8)
            {
                var hosts = new[] { "127.0.0.2", "127.0.0.3" }.Take(doorStations).ToArray();
                Vto = hosts.Select((h, i) => new DoorStation(h, 6091 + i, "VTO609" + (i + 1) + "X") { Print = s => { } }).ToArray();
                foreach (var v in Vto) v.Start();
                var config = Config(hosts);
                Assert.True(Man.Init(Mac, "127.0.0.1", config.Intercoms));
                Man.AddModulesVTO(config);
                typeof(ServerOBNOTO).GetField("cesqPool", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Man.ServerOBNOTO, poolCseq);
                foreach (var c in Man.VTOclients()) c.RegisterIntercomPanelToVTOCli(f => Events.Enqueue(f));
                Man.Start();
            }

            public bool Connected()
            {
                return WaitFor(() => Man.VTOclients().All(c => c.StanConnect == STAN_CONNECT.WORKS));
            }

            public bool Got(IntercomCmd cmd, int numVTO = 6091)
            {
                return WaitFor(() => Events.Any(e => e.cmd == cmd && e.numVTO == numVTO));
            }

            public void Ringing()
            {
                Assert.True(Connected());
                Assert.True(Vto[0].StartCall());
                Assert.True(Got(IntercomCmd.InCall));
                Assert.True(WaitFor(() => Vto[0].Saw("Invite response | code 180")));
            }

            /// <summary>Answer lands only while the call rings (a ring frame may move the state for a moment).</summary>
            public void Answer()
            {
                var cli = Man.VTOclients().First();
                Assert.True(WaitFor(() =>
                {
                    if (cli.GetCallState() != STAN_CALL.CONVERSATION) Man.ServerOBNOTO.Answer(6091);
                    return cli.GetCallState() == STAN_CALL.CONVERSATION;
                }));
            }

            public void Dispose()
            {
                Man.Stop();
                foreach (var v in Vto) v.Stop();
            }
        }

        [Fact]
        public void PanelRegistersReachesConnectedAndPollsPastCseq255()
        {
            using (var rig = new Rig(1, 300))
            {
                Assert.True(rig.Connected());
                Assert.True(rig.Vto[0].Polls >= 1);
                Assert.Equal(301, rig.Man.VTOclients().Single().CesqPool);
                Assert.Equal(6091, rig.Man.VTOclients().Single().NumTelVTO);
            }
        }

        [Fact]
        public void CallFromDoorStationReachesListenerAsInCall()
        {
            using (var rig = new Rig(1))
            {
                rig.Ringing();
                var e = rig.Events.First(f => f.cmd == IntercomCmd.InCall);
                Assert.Equal("VTO1", e.vtoName);
                Assert.Equal("6001", e.intercomOBNOTONetNo);
            }
        }

        [Fact]
        public void AnswerSendsAnswerAndAudioReachesDoorStation()
        {
            using (var rig = new Rig(1))
            {
                rig.Ringing();
                rig.Answer();
                try
                {
                    Assert.True(rig.Got(IntercomCmd.Answer));
                    Assert.True(WaitFor(() => rig.Vto[0].CallState == "talking"));
                    Assert.True(WaitFor(() => rig.Vto[0].RtpPackets > 0), "no RTP from NANDFlash/TELDEVIA/RTPAudioSender.exe");
                }
                finally
                {
                    rig.Man.ServerOBNOTO.HangUP(6091);
                }
            }
        }

        [Fact]
        public void HangUpWhileRingingRejects()
        {
            using (var rig = new Rig(1))
            {
                rig.Ringing();
                rig.Man.ServerOBNOTO.HangUP(6091);
                Assert.True(rig.Got(IntercomCmd.CancelB));
                Assert.True(WaitFor(() => rig.Vto[0].Saw("Invite response | code 801")));
            }
        }

        [Fact]
        public void HangUpInConversationSaysBye()
        {
            using (var rig = new Rig(1))
            {
                rig.Ringing();
                rig.Answer();
                Assert.True(WaitFor(() => rig.Vto[0].CallState == "talking" && rig.Vto[0].RtpPackets > 0));
                rig.Man.ServerOBNOTO.HangUP(6091);
                Assert.True(WaitFor(() => rig.Vto[0].Saw("Bye request")));
                Assert.True(rig.Got(IntercomCmd.TTL));
                Assert.False(CallLineBusy.IsBusyLine(6092));
            }
        }

        [Fact]
        public void DoorStationEndingTheCallGivesCancelA()
        {
            using (var rig = new Rig(1))
            {
                rig.Ringing();
                Assert.True(rig.Vto[0].EndCall());
                Assert.True(rig.Got(IntercomCmd.CancelA));
                Assert.True(WaitFor(() => rig.Vto[0].Saw("HANGUP_REQ")));
            }
        }

        [Fact]
        public void CallFromSecondDoorStationWhileLineHeldIsRefusedBusy()
        {
            using (var rig = new Rig(2))
            {
                rig.Ringing();
                Assert.True(rig.Vto[1].StartCall());
                Assert.True(WaitFor(() => rig.Vto[1].Saw("OBNOTO_TO_VTS_EVENT_RSP | obnoto to vto event response | code 801 | retcode 801")));
                Assert.DoesNotContain(rig.Events, e => e.numVTO == 6092);
                rig.Man.ServerOBNOTO.HangUP(6091);
                Assert.True(rig.Got(IntercomCmd.CancelB));
            }
        }

        [Fact]
        public void InitWithMacOfNoPanelFails()
        {
            Assert.False(new OBNOTO_Manager().Init("AA:BB:CC:DD:EE:FF", "127.0.0.1", Config("127.0.0.2").Intercoms));
        }

        [Fact]
        public void ManagerWhoseInitFoundNoPanelStopsReindexesAndQueriesQuietly()
        {
            var man = new OBNOTO_Manager();
            Assert.False(man.Init("AA:BB:CC:DD:EE:FF", "127.0.0.1", Config("127.0.0.2").Intercoms));
            man.ChangeOBNOTONumber("AA:BB:CC:DD:EE:FF", Config("127.0.0.2").Intercoms);
            man.ReIndexNumbers(Mac, "127.0.0.1", Config("127.0.0.2").Intercoms);
            Assert.Null(man.Query(new System.Collections.Generic.Dictionary<string, string>()));
        }

        [Fact]
        public void CallStateGoesOnlyToTheDoorStationOfThatNumber()
        {
            var c = new Client();
            int pre = 0, reg = 0, pool = 0;
            c.Pool(ref pre, ref reg, ref pool, -1);
            c.Pool(ref pre, ref reg, ref pool, -1);
            c.DekodeRcvClassInVTO(Msg(METOHOD.processRequest, 1, null, PreregOk("200")), new byte[32]);
            Assert.Equal(6091, c.NumTelVTO);
            Assert.False(c.SetCallState(609, STAN_CALL.HANGUP_SEND));
            Assert.True(c.SetCallState(6091, STAN_CALL.HANGUP_SEND));
        }

        [Fact]
        public void RtpSenderRestartedByItsOwnLoopRefusesASecondStart()
        {
            var sender = new RTPAudioSender();
            var proc = typeof(RTPAudioSender).GetField("proc", BindingFlags.NonPublic | BindingFlags.Instance);
            Assert.True(sender.Start("127.0.0.2", 20000, 1));
            try
            {
                Assert.True(WaitFor(() => proc.GetValue(sender) != null));
                var first = proc.GetValue(sender);
                Assert.True(WaitFor(() => proc.GetValue(sender) != first), "the 1 s sender was not started again");
                Assert.False(sender.Start("127.0.0.2", 20000, 1));
            }
            finally
            {
                sender.Stop();
            }
        }

        [Fact]
        public void UdpSrvAgregatorReceivesOnPort16802()
        {
            var got = new ConcurrentQueue<int>();
            var agg = new UdpSrvAgregator();
            ReceiveDataLenDelegate rcv = (ep, len, data) => got.Enqueue(data[0]);
            agg.Init(rcv);
            try
            {
                using (var u = new UdpClient())
                    u.Send(new byte[] { 2 }, 1, "127.0.0.1", 16802);
                Assert.True(WaitFor(() => got.Contains(2)));
            }
            finally
            {
                agg.Close(rcv);
            }
        }

        [Theory]
        [InlineData("9901#3", 9997, IntercomPanelType.Dahua10)]
        [InlineData("9902-2", 9993, IntercomPanelType.Dahua10)]
        [InlineData("6001-2", 6001, IntercomPanelType.Dahua720)]
        public void RoomNumberGivesPanelNumberAndType(string room, int no, IntercomPanelType type)
        {
            string net = room.Substring(0, 4);
            var serv = new IntercomsServ
            {
                Dahua = new IntercomsServDahua
                {
                    OBNOTO = new[]
                    {
                        new OBNOTO { roomNumber = room, teldeviaMac = "001122334455" },
                        new OBNOTO { roomNumber = net, teldeviaMac = "0011223344AA" }
                    }
                }
            };
            Assert.True(new OBNOTO_Manager().Init(Mac, "127.0.0.1", serv));
            Assert.Equal(no, OBNOTO_Manager.NoOBNOTOType.NoOBNOTO);
            Assert.Equal(type, OBNOTO_Manager.NoOBNOTOType.IntercomPanelType);
            Assert.Equal(net, OBNOTO_Manager.IntercomOBNOTONetNo);
        }

        [Fact]
        public void CallLineIsHeldByTheFirstDoorStationOnly()
        {
            CallLineBusy.SetBusyLine(6091);
            try
            {
                Assert.True(CallLineBusy.IsBusyLine(6092));
                Assert.False(CallLineBusy.IsBusyLine(6091));
                CallLineBusy.SetBusyLine(6092);
                CallLineBusy.ClearBusyLine(6092);
                Assert.True(CallLineBusy.IsBusyLine(6092));
            }
            finally
            {
                CallLineBusy.ClearBusyLine(6091);
            }
            Assert.False(CallLineBusy.IsBusyLine(6092));
        }

        /// <summary>VTO_Client without sockets: its frames go to Sent.</summary>
        class Client : VTO_Client
        {
            public byte[] Sent;

            public Client()
            {
                Init(new RecVTO { ipVTO = "127.0.0.9", telNumVTO = 6091, enable = true, macOBNOTO = "001122334455" }, 6001, "127.0.0.1");
                SendUDP_VTO_Proc_P16801 = SendUDP_VTO_Proc_P16803 = (ip, buf, port) => { Sent = buf; return buf.Length; };
            }

            public byte[] Prereg(int cseq) { return PREREGISTER(cseq); }
            public byte[] Reg(int cseq) { return Register(cseq); }
            public byte[] Poll(int cseq, int ses) { return PoolHDR74(cseq, ses); }
        }

        static string Hdr(byte[] f) { return Const.Tools.ByteArrayToHexString(f, 32); }
        static string Xml(byte[] f) { return Encoding.UTF8.GetString(f, 32, f.Length - 32); }

        [Fact]
        public void PrepXMLSendBufWritesHeadersAndWellNestedXml()
        {
            var c = new Client();
            var pre = c.Prereg(5);
            Assert.Equal("ee000028000000b2333401010000000000000000000000050000000000000000", Hdr(pre));
            Assert.Equal("<?xml version=\"1.0\" ?><vt_msg><header><method>OBNOTO_TO_VTS_PREREG_REQ</method><action>OBNOTO_TO_VTO_PREREG_REQ</action>" +
                         "<cseq>5</cseq></header><content><telnum>6001</telnum></content></vt_msg>", Xml(pre));
            Assert.DoesNotContain("<cseq>", Xml(c.Prereg(0)));

            var reg = c.Reg(0x102);
            string xml = Xml(reg);
            Assert.Equal("ee000028" + xml.Length.ToString("x8") + "3334020100000000000000000000010200000000" + "00000000", Hdr(reg));
            Assert.Contains("<content><telnum>6001</telnum><uatype>51</uatype><deviceid>???</deviceid><ipaddress>127.0.0.1</ipaddress>" +
                            "<macaddress>001122334455</macaddress><kevetime>30000</kevetime></content>", xml);

            var poll = c.Poll(0x1234, 0x0203);
            Assert.Equal(32, poll.Length);
            Assert.Equal("ee000028000000003334020300000000000000000000123400000203" + "00000000", Hdr(poll));
        }

        static vt_msg Msg(METOHOD m, int? cseq, string to, vt_msgContent content, string callid = null)
        {
            return new vt_msg
            {
                header = new vt_msgHeader { method = m, cseq = cseq, callid = callid, from = new vt_msgHeaderFrom { deviceid = "VTO6091X" }, to = new vt_msgHeaderTO { deviceid = to } },
                content = content
            };
        }

        static vt_msgContent PreregOk(string retcode)
        {
            return new vt_msgContent
            {
                retcode = retcode, deviceid = "P6001", telnum = new vt_msgContentTelnum { Value = 6001 },
                vtoinfo = new vt_msgContentVtoinfo { vto = new vt_msgContentVtoinfoVto { deviceid = "VTO6091X", telnum = 6091 } }
            };
        }

        [Fact]
        public void DekodeRcvClassInVTOMovesStatesOnlyOnMatchingFrames()
        {
            var c = new Client();
            int pre = 0, reg = 0, pool = 0;
            c.Pool(ref pre, ref reg, ref pool, -1);
            c.Pool(ref pre, ref reg, ref pool, -1);
            Assert.Equal(STAN_CONNECT.SEND_PREREGISTER, c.StanConnect);
            Assert.Equal(1, pre);
            var hdr = new byte[32];

            c.DekodeRcvClassInVTO(Msg(METOHOD.processRequest, 2, null, PreregOk("200")), hdr);
            Assert.Equal(STAN_CONNECT.SEND_PREREGISTER, c.StanConnect);
            c.DekodeRcvClassInVTO(Msg(METOHOD.processRequest, 1, null, PreregOk("200")), hdr);
            Assert.Equal(STAN_CONNECT.RCV_PREREGISTER_OK, c.StanConnect);
            Assert.Equal(6091, c.NumTelVTO);

            var audio = new vt_msgContent
            {
                audiosend = new vt_msgContentAudiosend { port = 20000 }, audioreceive = new vt_msgContentAudioreceive { port = 20000 },
                videoreceive = new vt_msgContentVideoreceive { port = 20002 }
            };
            c.DekodeRcvClassInVTO(Msg(METOHOD.answerControl, 3, "P9999", audio, "3006091001"), hdr);
            Assert.Equal(STAN_CALL.WAIT, c.GetCallState());
            c.DekodeRcvClassInVTO(Msg(METOHOD.answerControl, 3, "P6001", audio, "3006091001"), hdr);
            Assert.Equal(STAN_CALL.IN_CALL_RCV, c.GetCallState());

            var bad = new Client();
            bad.Pool(ref pre, ref reg, ref pool, -1);
            bad.Pool(ref pre, ref reg, ref pool, -1);
            bad.DekodeRcvClassInVTO(Msg(METOHOD.processRequest, 2, null, PreregOk("500")), hdr);
            Assert.Equal(STAN_CONNECT.RVC_ERR, bad.StanConnect);
        }
    }

    /// <summary>The intercom's own TCP server and client (TCP_Cli_Intercom) and UDP forwarder on loopback ports 22300-22399.</summary>
    public class IntercomTransportTests
    {
        const BindingFlags Priv = BindingFlags.NonPublic | BindingFlags.Instance;

        static bool WaitFor(Func<bool> cond, int ms = 10000)
        {
            for (int t = 0; t < ms && !cond(); t += 50)
                Thread.Sleep(50);
            return cond();
        }

        /// <summary>A TCP_Srv on PORT (its Port and NewClientTcpProc are private: no caller can set them).</summary>
        static TCP_Srv Srv(int port, TCP_Cli_Intercom.NewClientTcpDelegate onNew)
        {
            var srv = new TCP_Srv();
            typeof(TCP_Srv).GetProperty("Port", Priv).SetValue(srv, port, null);
            typeof(TCP_Srv).GetField("NewClientTcpProc", Priv).SetValue(srv, onNew);
            return srv;
        }

        static int Clients(TCP_Srv srv)
        {
            var l = (List<TCP_SrvCli>)typeof(TCP_Srv).GetField("lstCli", Priv).GetValue(srv);
            lock (l) return l.Count;
        }

        [Fact]
        public void TcpSrvStartOnABusyPortReportsFailure()
        {
            var srv = Srv(22300, null);
            Assert.True(srv.Start());
            try
            {
                Assert.False(Srv(22300, null).Start());
            }
            finally
            {
                srv.Stop();
            }
        }

        [Fact]
        public void TcpSrvDropsAClientThatHangsUpAtOnce()
        {
            int handled = 0;
            var srv = Srv(22301, cli => { Thread.Sleep(500); Interlocked.Increment(ref handled); });   // a handler that takes its time
            Assert.True(srv.Start());
            try
            {
                new TcpClient("127.0.0.1", 22301).Close();
                Assert.True(WaitFor(() => handled == 1));
                Assert.True(WaitFor(() => Clients(srv) == 0));
            }
            finally
            {
                srv.Stop();
            }
        }

        [Fact]
        public void TcpSrvStopsWithClientsConnected()
        {
            var srv = Srv(22302, null);
            Assert.True(srv.Start());
            var clients = Enumerable.Range(0, 50).Select(i => new TcpClient("127.0.0.1", 22302)).ToList();
            try
            {
                Assert.True(WaitFor(() => Clients(srv) == 50));
                srv.Stop();
                Assert.Equal(0, Clients(srv));
            }
            finally
            {
                foreach (var c in clients) c.Close();
            }
        }

        [Fact]
        public void ClientSocketStopsWhenTheServerHangsUp()
        {
            var srv = new TcpListener(IPAddress.Loopback, 22303);
            srv.Start();
            try
            {
                var cli = new ClientSocket();
                cli.Start("127.0.0.1", "127.0.0.1", 22303);
                Assert.True(cli.Running);
                srv.AcceptTcpClient().Close();
                Assert.True(WaitFor(() => !cli.Running));
            }
            finally
            {
                srv.Stop();
            }
        }

        [Fact]
        public void ServiceRemotePointForwardsLocalDatagramsToTheRemote()
        {
            using (var remote = new UdpClient(new IPEndPoint(IPAddress.Loopback, 22311)))
            {
                var fwd = new ServiceRemotePoint(22310, "127.0.0.1", 22311);
                fwd.Connect();
                try
                {
                    using (var app = new UdpClient())
                        app.Send(new byte[] { 1, 2, 3 }, 3, "127.0.0.1", 22310);
                    remote.Client.ReceiveTimeout = 5000;
                    IPEndPoint from = null;
                    Assert.Equal(new byte[] { 1, 2, 3 }, remote.Receive(ref from));
                }
                finally
                {
                    fwd.Close();
                }
            }
        }
    }
}
