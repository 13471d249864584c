/*
 * Stands in for the door station's (VTO) unlock service and discovery answer, on the station's own
 * loopback address. TCP 5000: each request is 32 header bytes (session, id, JSON length at bytes 8, 12,
 * 16, big endian) and JSON; each step is answered the same way with its id and the session.
 * global.login without a password gets the realm/random challenge and a new session; global.login with
 * MD5(user:random:MD5(user:realm:password)) (user admin, password admin) logs in;
 * accessControl.factory.instance gives an object number; accessControl.openDoor with that object and
 * session prints "door opened"; accessControl.destroy and global.logout end it. Each step is printed.
 * UDP 37810: DHDiscover.search is answered to its sender with the station's mac, model and version as
 * JSON after a 32-byte header.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace VtoStandIn
{
    public class DoorLock
    {
        public const int UnlockPort = 5000;
        public const int DiscoveryPort = 37810;
        public const string User = "admin";
        public const string Password = "admin";

        public Action<string> Print = Console.WriteLine;
        public int DoorsOpened;

        readonly string ip, mac, model, version;
        TcpListener tcp;
        Socket disc;
        int lastSession = 0x1000, lastObject = 0x7000;

        public DoorLock(string ip, string mac, string model, string version)
        {
            this.ip = ip;
            this.mac = mac;
            this.model = model;
            this.version = version;
        }

        public void Start()
        {
            tcp = new TcpListener(IPAddress.Parse(ip), UnlockPort);
            tcp.Start();
            disc = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            disc.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            disc.Bind(new IPEndPoint(IPAddress.Parse(ip), DiscoveryPort));
            new Thread(Accept) { IsBackground = true }.Start();
            new Thread(Discovery) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            tcp.Stop();
            disc.Close();
        }

        static byte[] Frame(int session, int id, string json)
        {
            byte[] body = Encoding.UTF8.GetBytes(json);
            var f = new byte[32 + body.Length];
            Put(f, 0, 0x20000000);
            Put(f, 4, 0x44484950);  // "DHIP"
            Put(f, 8, session);
            Put(f, 12, id);
            Put(f, 16, body.Length);
            Put(f, 24, body.Length);
            Array.Copy(body, 0, f, 32, body.Length);
            return f;
        }

        static void Put(byte[] b, int at, int v)
        {
            for (int i = 0; i < 4; i++) b[at + i] = (byte)(v >> (24 - 8 * i));
        }

        static int Get(byte[] b, int at)
        {
            return b[at] << 24 | b[at + 1] << 16 | b[at + 2] << 8 | b[at + 3];
        }

        void Discovery()
        {
            var buf = new byte[65536];
            while (true)
            {
                EndPoint ep = new IPEndPoint(IPAddress.Any, 0);
                int n;
                try { n = disc.ReceiveFrom(buf, ref ep); }
                catch (Exception) { return; }
                if (n <= 32) continue;
                JObject q;
                try { q = JObject.Parse(Encoding.UTF8.GetString(buf, 32, n - 32)); }
                catch (Exception) { continue; }
                if ((string)q["method"] != "DHDiscover.search") continue;
                Print("VTO " + ip + ": discovery from " + ep);
                var a = new JObject
                {
                    ["mac"] = mac,
                    ["method"] = "client.notifyDevInfo",
                    ["params"] = new JObject
                    {
                        ["deviceInfo"] = new JObject { ["DeviceType"] = model, ["Version"] = version, ["IPv4Address"] = new JObject { ["IPAddress"] = ip } }
                    }
                };
                disc.SendTo(Frame(0, 0, a.ToString(Formatting.None)), ep);
            }
        }

        void Accept()
        {
            while (true)
            {
                TcpClient c;
                try { c = tcp.AcceptTcpClient(); }
                catch (Exception) { return; }
                new Thread(() => Serve(c)) { IsBackground = true }.Start();
            }
        }

        static bool Read(NetworkStream s, byte[] b)
        {
            for (int got = 0, n; got < b.Length; got += n)
                if ((n = s.Read(b, got, b.Length - got)) <= 0) return false;
            return true;
        }

        static string MD5Hex(string s)
        {
            using (MD5 md5 = MD5.Create())
                return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(s))).Replace("-", "");
        }

        void Serve(TcpClient c)
        {
            string realm = "Login to " + model, random = new Random().Next(100000000, 999999999).ToString();
            int session = Interlocked.Increment(ref lastSession), obj = 0;
            bool logged = false;
            try
            {
                using (c)
                {
                    NetworkStream s = c.GetStream();
                    var hdr = new byte[32];
                    while (Read(s, hdr))
                    {
                        var body = new byte[Get(hdr, 16)];
                        if (!Read(s, body)) break;
                        JObject q = JObject.Parse(Encoding.UTF8.GetString(body));
                        int id = (int)q["id"];
                        string method = (string)q["method"];
                        int qSession = (int?)q["session"] ?? 0;
                        int? qObject = (int?)q["object"];
                        Print(string.Format("VTO {0}: step {1} {2} session {3}{4}", ip, id, method, qSession,
                            qObject == null ? "" : " object " + qObject));
                        var a = new JObject { ["id"] = id, ["session"] = session };
                        bool ok = method == "global.login" && qSession == 0 || qSession == session && Get(hdr, 8) == session;
                        string err = ok ? null : "bad session";
                        switch (ok ? method : "")
                        {
                            case "global.login":
                                string pw = (string)q["params"]?["password"];
                                if (string.IsNullOrEmpty(pw))
                                {
                                    err = "login challenge";
                                    a["params"] = new JObject { ["realm"] = realm, ["random"] = random, ["encryption"] = "Default" };
                                }
                                else if (pw == MD5Hex(User + ":" + random + ":" + MD5Hex(User + ":" + realm + ":" + Password))
                                         && (string)q["params"]["userName"] == User)
                                    logged = true;
                                else
                                    err = "wrong user or password";
                                break;
                            case "accessControl.factory.instance":
                                if (logged) a["result"] = obj = Interlocked.Increment(ref lastObject);
                                else err = "not logged in";
                                break;
                            case "accessControl.openDoor":
                                if (logged && obj != 0 && qObject == obj)
                                {
                                    Interlocked.Increment(ref DoorsOpened);
                                    Print("VTO " + ip + ": door opened");
                                }
                                else err = logged ? "no such object" : "not logged in";
                                break;
                            case "accessControl.destroy":
                                if (logged && obj != 0 && qObject == obj) obj = 0;
                                else err = "no such object";
                                break;
                            case "global.logout":
                                if (logged) logged = false;
                                else err = "not logged in";
                                break;
                        }
                        if (a["result"] == null) a["result"] = err == null;
                        if (err != null)
                        {
                            a["error"] = new JObject { ["code"] = 268632079, ["message"] = err };
                            Print("VTO " + ip + ": " + err);
                        }
                        byte[] f = Frame(session, id, a.ToString(Formatting.None));
                        s.Write(f, 0, f.Length);
                    }
                }
            }
            catch (Exception e)
            {
                Print("VTO " + ip + ": unlock link: " + e.Message);
            }
            Print("VTO " + ip + ": unlock link closed");
        }
    }
}
