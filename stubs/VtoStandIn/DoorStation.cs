/*
 * Stands in for the door station (VTO) device the panel registers with.
 * On its own loopback address (127.0.0.2, a second one on 127.0.0.3) it listens on UDP 13801
 * (ReuseAddress, beside the panel's 0.0.0.0:13801): answers the panel's preregister with
 * processRequest (its device id and number, the panel's device id), register with
 * attachFileControl (retcode 200, port, session in header bytes 26-27), each poll with the 32-byte
 * header echoing the poll's cseq. StartCall rings the panel (answerControl with a numeric callid and
 * the audio/video streams, repeated every 2 s while the call lasts), EndCall ends it (control80211).
 * Every frame from the panel is printed. RTP packets reaching UDP 20000 are counted.
 * Lock (DoorLock) serves the unlock steps on TCP 5000 and the discovery answer on UDP 37810.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace VtoStandIn
{
    public class DoorStation
    {
        public const int Port = 13801;
        public const int RtpPort = 20000;

        public Action<string> Print = Console.WriteLine;
        public int RtpPackets;
        public string CallState = "idle";           // idle, ringing, talking
        public readonly ConcurrentQueue<string> Seen = new ConcurrentQueue<string>();   // "method | action | code N | retcode R"
        public int Polls;
        public DoorLock Lock;

        readonly string ip, deviceId;
        readonly int number;
        readonly int session;
        Socket udp, rtp;
        Timer keep;
        IPEndPoint panelEp;
        string panelDeviceId = "";
        int panelTelnum, cseq = 100;
        string callId = "";
        readonly byte[] magic = new byte[8];
        readonly object lk = new object();

        public DoorStation(string ip, int number, string deviceId)
        {
            this.ip = ip;
            this.number = number;
            this.deviceId = deviceId;
            session = 0x100 + number % 0x100;
        }

        public void Start()
        {
            udp = Bind(Port, true);
            rtp = Bind(RtpPort, false);
            new Thread(() => Loop(udp, OnFrame)) { IsBackground = true }.Start();
            new Thread(() => Loop(rtp, (ep, b, n) => Interlocked.Increment(ref RtpPackets))) { IsBackground = true }.Start();
            keep = new Timer(o => KeepCall(), null, 2000, 2000);
            Print(string.Format("VTO {0} number {1} device {2}: UDP {3}, RTP {4}", ip, number, deviceId, Port, RtpPort));
            Lock = new DoorLock(ip, string.Format("02:00:7f:00:{0:x2}:{1:x2}", number >> 8 & 0xff, number & 0xff), "VTO stand-in", "1.0.0")
                { Print = s => Print(s) };
            try { Lock.Start(); }
            catch (SocketException e) { Print("VTO: no unlock/discovery on " + ip + ": " + e.Message); Lock = null; }
        }

        public void Stop()
        {
            keep.Dispose();
            udp.Close();
            rtp.Close();
            if (Lock != null) Lock.Stop();
        }

        Socket Bind(int port, bool reuse)
        {
            var s = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            if (reuse)
                s.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            s.Bind(new IPEndPoint(IPAddress.Parse(ip), port));
            return s;
        }

        static void Loop(Socket s, Action<IPEndPoint, byte[], int> proc)
        {
            var buf = new byte[65536];
            while (true)
            {
                try
                {
                    EndPoint ep = new IPEndPoint(IPAddress.Any, 0);
                    int n = s.ReceiveFrom(buf, ref ep);
                    proc((IPEndPoint)ep, buf, n);
                }
                catch (ObjectDisposedException) { return; }
                catch (SocketException) { if (s.Handle == IntPtr.Zero) return; }
                catch (Exception e) { Console.WriteLine("VTO: " + e.Message); }
            }
        }

        static string Hex(byte[] b, int n)
        {
            return BitConverter.ToString(b, 0, n).Replace("-", "").ToLowerInvariant();
        }

        static string Val(XElement e, params string[] path)
        {
            foreach (var p in path)
            {
                if (e == null) return null;
                e = e.Element(p);
            }
            return e == null ? null : e.Value;
        }

        void OnFrame(IPEndPoint ep, byte[] buf, int n)
        {
            if (n < 32) return;
            string xml = n > 32 ? Encoding.UTF8.GetString(buf, 32, n - 32) : "";
            Print(string.Format("<- {0} {1} {2}", ep, Hex(buf, 32), xml));
            lock (lk)
            {
                panelEp = new IPEndPoint(ep.Address, Port);
                if (n == 32)
                {
                    Polls++;
                    var hdr = new byte[32];
                    Array.Copy(buf, hdr, 32);
                    hdr[26] = (byte)(session >> 8);
                    hdr[27] = (byte)session;
                    udp.SendTo(hdr, ep);
                    return;
                }
                int code = buf[28] * 256 + buf[29];
                XElement x;
                try { x = XElement.Parse(xml); }
                catch (Exception) { return; }
                string method = Val(x, "header", "method");
                string action = Val(x, "header", "action");
                string rcseq = Val(x, "header", "cseq");
                string retcode = Val(x, "content", "retcode");
                Seen.Enqueue(string.Format("{0} | {1} | code {2} | retcode {3}", method, action, code, retcode));
                switch (method)
                {
                    case "OBNOTO_TO_VTS_PREREG_REQ":
                        int.TryParse(Val(x, "content", "telnum"), out panelTelnum);
                        panelDeviceId = "P" + panelTelnum;
                        Send(ep, Frame(0x0101, "processRequest", "vto to obnoto prereg response", rcseq, null,
                            "<telnum>" + panelTelnum + "</telnum><deviceid>" + panelDeviceId + "</deviceid><retcode>200</retcode>" +
                            "<retdescription>OK</retdescription><vtoinfo><vto><deviceid>" + deviceId + "</deviceid><telnum>" +
                            number + "</telnum></vto></vtoinfo>", 200));
                        break;
                    case "OBNOTO_TO_VTS_REG_REQ":
                        Send(ep, Frame(0x0201, "attachFileControl", "vts to obnoto register response", rcseq, null,
                            "<retcode>200</retcode><retdescription>OK</retdescription><port>" + Port + "</port>", 200));
                        break;
                    case "OBNOTO_TO_VTS_MEDIA_REQ":
                        string cid = Val(x, "header", "callid");
                        if (CallState == "idle") break;
                        if (action == "obnoto to vto Bye request")
                        {
                            Send(panelEp, Frame(0x080a, "answerControl", "vto to obnoto Bye response", rcseq, callId, null, 200));
                            CallEnded("the panel said bye");
                        }
                        else if (action == "obnoto to vto Invite response")
                        {
                            if (!string.IsNullOrEmpty(cid)) callId = cid;
                            if (code == 200) { CallState = "talking"; Print("VTO: call answered"); }
                            else if (code == 801) CallEnded("the panel rejected the call");
                            else Print("VTO: panel rings");
                        }
                        break;
                    case "HANGUP_REQ":
                        CallEnded("the panel confirmed the end");
                        break;
                    case "OBNOTO_TO_VTS_EVENT_RSP":
                        if (retcode == "801") CallEnded("the panel is busy");
                        break;
                }
            }
        }

        /// <summary>Whether a frame from the panel matched (part of its Seen line).</summary>
        public bool Saw(string part)
        {
            return Seen.Any(l => l.Contains(part));
        }

        void CallEnded(string why)
        {
            if (CallState != "idle") Print("VTO: call ended: " + why);
            CallState = "idle";
        }

        byte[] Frame(int type, string method, string action, string cs, string callid, string content, int code)
        {
            string xml = "<?xml version=\"1.0\" ?><vt_msg><header><method>" + method + "</method><action>" + action +
                         "</action>" + (cs == null ? "" : "<cseq>" + cs + "</cseq>") +
                         (callid == null ? "" : "<callid>" + callid + "</callid>") +
                         "<from><deviceid>" + deviceId + "</deviceid><endtype>52</endtype></from><to><deviceid>" +
                         panelDeviceId + "</deviceid><endtype>51</endtype></to></header>" +
                         (content == null ? "" : "<content>" + content + "</content>") + "</vt_msg>";
            byte[] body = Encoding.UTF8.GetBytes(xml);
            var f = new byte[32 + body.Length];
            f[0] = 0xee; f[3] = 0x28;
            f[6] = (byte)(body.Length >> 8); f[7] = (byte)body.Length;
            f[8] = 0x33; f[9] = 0x34; f[10] = (byte)(type >> 8); f[11] = (byte)type;
            Array.Copy(magic, 0, f, 12, 8);
            int c;
            int.TryParse(cs, out c);
            f[22] = (byte)(c >> 8); f[23] = (byte)c;
            f[26] = (byte)(session >> 8); f[27] = (byte)session;
            f[28] = (byte)(code >> 8); f[29] = (byte)code;
            Array.Copy(body, 0, f, 32, body.Length);
            return f;
        }

        void Send(EndPoint ep, byte[] f)
        {
            udp.SendTo(f, ep);
        }

        string CallFrame()
        {
            return "<audiosend><mediatransprotocol>1</mediatransprotocol><encoding>8</encoding><ipaddress>" + ip +
                   "</ipaddress><port>" + RtpPort + "</port><bitrate>64</bitrate></audiosend>" +
                   "<audioreceive><mediatransprotocol>1</mediatransprotocol><encoding>8</encoding><ipaddress>" + ip +
                   "</ipaddress><port>" + RtpPort + "</port><bitrate>64</bitrate></audioreceive>" +
                   "<videoreceive><mediatransprotocol>1</mediatransprotocol><encoding>96</encoding><ipaddress>" + ip +
                   "</ipaddress><port>20002</port><bitrate>1024</bitrate><framerate>25</framerate><mediaformat>800</mediaformat></videoreceive>";
        }

        /// <summary>Rings the panel: answerControl with a new numeric callid.</summary>
        public bool StartCall()
        {
            lock (lk)
            {
                if (panelEp == null || CallState != "idle") return false;
                new Random().NextBytes(magic);
                callId = (3000000000L + number * 1000 + new Random().Next(1000)).ToString();
                CallState = "ringing";
                Send(panelEp, Frame(0x0801, "answerControl", "vto to obnoto Invite request", (++cseq).ToString(), callId, CallFrame(), 0));
                Print("VTO: calling the panel, callid " + callId);
                return true;
            }
        }

        /// <summary>Ends the call from the door station (control80211).</summary>
        public bool EndCall()
        {
            lock (lk)
            {
                if (panelEp == null || CallState == "idle") return false;
                Send(panelEp, Frame(0x0809, "control80211", "vto to obnoto Cancel request", (++cseq).ToString(), callId, null, 0));
                Print("VTO: ending the call");
                return true;
            }
        }

        void KeepCall()
        {
            lock (lk)
            {
                if (panelEp == null || CallState == "idle") return;
                Send(panelEp, Frame(0x0801, "answerControl", "vto to obnoto Invite request", cseq.ToString(), callId, CallFrame(), 0));
            }
        }
    }
}
