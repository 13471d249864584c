using System;
using System.Drawing;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using AssemblyInfo;
using ComNet;
using NS_Katalogi;

namespace Examples
{
    static class BaseExamples
    {
        // log FILE TEXT...
        public static int Log(string[] a)
        {
            Loger.ManiLoger.LogFile = new App.Logowarki.FileLoger(a[1]);
            for (int i = 2; i < a.Length; i++) Loger.ManiLoger.LogFile.WriteToFile(a[i]);
            Console.WriteLine(System.IO.File.ReadAllText(a[1]));
            return 0;
        }

        // version
        public static int Version(string[] a)
        {
            new AssemblyAttributes().ReadVersions();
            Console.WriteLine("NUM_VERSION_FULL  " + AssemblyAttributes.NUM_VERSION_FULL);
            Console.WriteLine("NUM_VERSION_SHORT " + AssemblyAttributes.NUM_VERSION_SHORT);
            Console.WriteLine("DATE_TIME_VERSION " + AssemblyAttributes.DATE_TIME_VERSION);
            Console.WriteLine("APP_NAME          " + AssemblyAttributes.APP_NAME);
            Console.WriteLine("GetAppDir         " + new TMDir().GetAppDir());
            Console.WriteLine("GetAppliName      " + new TMDir().GetAppliName());
            return 0;
        }

        // binwr FILE HEX...
        public static int BinWrite(string[] a)
        {
            var wr = new RTP.BinWr(a[1]);
            for (int i = 2; i < a.Length; i++)
                wr.Write(new[] { byte.Parse(a[i], NumberStyles.HexNumber) });
            wr.Flush();
            wr.Close();
            Console.WriteLine("{0}: {1} bytes", a[1], new System.IO.FileInfo(a[1]).Length);
            return 0;
        }

        // progress SECONDS TEXT
        public static int Progress(string[] a)
        {
            var bg = new Bitmap(500, 100);
            using (var g = Graphics.FromImage(bg)) g.Clear(Color.DarkBlue);
            var p = new progbar.Progress();
            p.Init(bg, new Bitmap(1, 100));
            p.SetFont(new Font("Arial", 20, GraphicsUnit.Pixel));
            p.SetInfo(a.Length > 2 ? a[2] : "");
            p.ProgressFinished_Proc = () => { Console.WriteLine("timeout: Stop"); p.Stop(); };
            p.SetTimeout(int.Parse(a[1]) * 1000);
            p.Start();
            Console.WriteLine("closed");
            return 0;
        }

        // udp PORT TEXT
        public static int Udp(string[] a)
        {
            int port = int.Parse(a[1]);
            var srv = new UdpSrv();
            srv.ReceiveDataProc = (ep, d) => srv.Send(ep, d);
            srv.Init(port);
            var got = new ManualResetEvent(false);
            var cli = new UdpCli();
            cli.ReceiveDataProc = (ep, d) => { Console.WriteLine("answer from {0}: {1}", ep, Encoding.ASCII.GetString(d)); got.Set(); };
            cli.Init(port + 1);
            cli.Send(new IPEndPoint(IPAddress.Loopback, port), Encoding.ASCII.GetBytes(a[2]));
            bool ok = got.WaitOne(3000);
            cli.Stop();
            srv.Stop();
            return ok ? 0 : 1;
        }

        // udplog PORT TEXT (w przestrzeni nazw sieci: rozgłoszenie na 255.255.255.255)
        public static int UdpLog(string[] a)
        {
            int port = int.Parse(a[1]);
            var listener = new UdpClient();
            listener.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            listener.Client.Bind(new IPEndPoint(IPAddress.Any, port));
            listener.Client.ReceiveTimeout = 3000;
            UdpLogSRV.Init(port);
            Console.WriteLine("WrLog: {0}", UdpLogSRV.WrLog(a[2]));
            int rc = 0;
            try
            {
                var from = new IPEndPoint(IPAddress.Any, 0);
                var d = listener.Receive(ref from);
                Console.WriteLine("log server got from {0}: {1}", from, Encoding.ASCII.GetString(d));
            }
            catch (SocketException e) { Console.WriteLine("nothing received: " + e.Message); rc = 1; }
            UdpLogSRV.Stop();
            listener.Close();
            return rc;
        }
    }
}
