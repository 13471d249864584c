using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using App.Logowarki;
using AssemblyInfo;
using ComNet;
using DataParser;
using Xunit;

namespace Tests
{
    public class Sample
    {
        public string Name;
        public int Number;
    }

    public class ComNetTests
    {
        [Fact]
        public void TcpExchangeAndPeerClosing()
        {
            var srv = new TCP_Srv { Port = 21901 };
            TCP_SrvCli remote = null;
            var got = new ManualResetEvent(false);
            var lost = new ManualResetEvent(false);
            string received = null;
            srv.NewClientTcpProc = c =>
            {
                remote = c;
                c.ReciveBufProc = (b, l) => { received = Encoding.ASCII.GetString(b, 0, l); c.Send(b, l); got.Set(); };
                c.ConnectLostProc += () => lost.Set();
            };
            Assert.True(srv.Start());
            Thread.Sleep(200);
            var cli = new TCP_Cli { IP = "127.0.0.1", Port = 21901 };
            var echo = new ManualResetEvent(false);
            cli.ReciveBufProc = (b, l) => echo.Set();
            Assert.True(cli.Start());
            Thread.Sleep(200);
            cli.Send(Encoding.ASCII.GetBytes("ping"));
            Assert.True(got.WaitOne(3000));
            Assert.Equal("ping", received);
            Assert.True(echo.WaitOne(3000));

            cli.Stop();
            Assert.True(lost.WaitOne(3000));
            Thread.Sleep(100);
            Assert.False(remote.Running);
            srv.Stop();
        }

        // The client over MaxCli is hung up on at once; Stop hangs up on every other one while they leave the list.
        [Fact]
        public void TcpServerHangsUpOverItsLimitAndAllOnStop()
        {
            var srv = new TCP_Srv { Port = 21905, MaxCli = 100 };
            Assert.True(srv.Start());
            Thread.Sleep(200);
            var lost = new CountdownEvent(100);
            var overLimit = new ManualResetEvent(false);
            var clis = new TCP_Cli[101];
            for (int i = 0; i < clis.Length; i++)
            {
                clis[i] = new TCP_Cli { IP = "127.0.0.1", Port = 21905 };
                if (i < 100) clis[i].ConnectLostProc += () => lost.Signal();
                else clis[i].ConnectLostProc += () => overLimit.Set();
                Assert.True(clis[i].Start());
            }
            try
            {
                Assert.True(overLimit.WaitOne(3000));
                srv.Stop();
                Assert.True(lost.Wait(5000));
            }
            finally
            {
                foreach (var c in clis) c.Stop();
            }
        }

        [Fact]
        public void TcpClientWithoutPortOrServerFails()
        {
            Assert.False(new TCP_Cli { IP = "127.0.0.1", Port = 0 }.Start());
            Assert.False(new TCP_Cli { IP = "127.0.0.1", Port = 21902 }.Start());
        }

        [Fact]
        public void UdpServerReceivesAndAnswers()
        {
            var srv = new UdpSrv();
            srv.ReceiveDataProc = (ep, d) => srv.Send(ep, d);
            Assert.True(srv.Init(21903));
            var cli = new UdpCli();
            string answer = null;
            var got = new ManualResetEvent(false);
            cli.ReceiveDataProc = (ep, d) => { answer = Encoding.ASCII.GetString(d); got.Set(); };
            Assert.True(cli.Init(21904));
            cli.Send(new IPEndPoint(IPAddress.Loopback, 21903), Encoding.ASCII.GetBytes("abc"));
            Assert.True(got.WaitOne(3000));
            Assert.Equal("abc", answer);
            cli.Stop();
            srv.Stop();
        }

        [Fact]
        public void UdpClientWithAddressReceivesWhatItSendsThere()
        {
            var cli = new UdpCli();
            var got = new ManualResetEvent(false);
            cli.ReceiveDataProc = (ep, d) => got.Set();
            Assert.True(cli.Init("127.0.0.1", 21907));
            Assert.Equal(3, cli.Send("abc"));
            Assert.True(got.WaitOne(3000));
            cli.Stop();
        }
    }

    public class DataParserTests
    {
        [Fact]
        public void XmlBytesRoundTrip()
        {
            var bytes = new Class2Bin<Sample>().Convert(new Sample { Name = "zażółć", Number = 7 });
            Assert.DoesNotContain("\n", Encoding.UTF8.GetString(bytes));
            var back = new Bin2Class<Sample>().Convert(bytes);
            Assert.Equal("zażółć", back.Name);
            Assert.Equal(7, back.Number);
        }

        [Fact]
        public void BrokenXmlGivesDefault()
        {
            Assert.Null(new Bin2Class<Sample>().Convert("<Sample><Name>"));
        }

        [Fact]
        public void XmlFileRoundTrip()
        {
            var path = Path.GetTempFileName();
            new XmlDateStorage().ToXML(path, new Sample { Name = "a", Number = 3 });
            Assert.Equal(3, new XmlDateStorage().FromXML<Sample>(path).Number);
            File.Delete(path);
        }
    }

    public class LogerTests
    {
        [Fact]
        public void FileLogerWritesDatedLinesOnlyWhenOn()
        {
            var path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            string other = null;
            var log = new FileLoger(path, (tx, typ) => other = tx);
            log.WriteToFile("first");
            log.LogAnyByCmd("second", DEBUG_SRC.INFO_LOG);
            log.Send(this, new InvalidOperationException("boom"));
            log.LogerOnOff = false;
            log.Debug("hidden");
            var lines = File.ReadAllLines(path);
            Assert.Equal(3, lines.Length);
            Assert.Matches(@"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d\.\d{3} first$", lines[0]);
            Assert.Equal("second", other);
            Assert.Contains("Tests.LogerTests", lines[2]);
            Assert.Contains("boom", lines[2]);
            File.Delete(path);
        }

        [Fact]
        public void BigLogIsRotatedInItsOwnFolder()
        {
            var dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            var path = Path.Combine(dir, "app.log");
            File.WriteAllText(path, new string('x', 10000001));
            File.WriteAllText(Path.Combine(dir, "app.0"), "older");
            new FileLoger(path).WriteToFile("new");
            Assert.Equal(10000001, new FileInfo(Path.Combine(dir, "app.0")).Length);
            Assert.Equal("older", File.ReadAllText(Path.Combine(dir, "app.1")));
            Assert.Single(File.ReadAllLines(path));
            Directory.Delete(dir, true);
        }

        [Fact]
        public void AppDirAndNameSplitAtTheSeparator()
        {
            var d = new NS_Katalogi.TMDir();
            Assert.Equal(Path.GetDirectoryName(typeof(NS_Katalogi.TMDir).Assembly.Location) + Path.DirectorySeparatorChar, d.GetAppDir());
            Assert.Equal("Loger.dll", d.GetAppliName());
        }
    }

    public class BinWrAndVersionTests
    {
        [Fact]
        public void ProgressWindowClosesFromTimeoutThread()
        {
            var p = new progbar.Progress();
            p.Init(new System.Drawing.Bitmap(200, 50), new System.Drawing.Bitmap(1, 50));
            p.SetInfo("Loading");
            bool finished = false;
            var at = System.Drawing.Point.Empty;
            var form = (System.Windows.Forms.Form)typeof(progbar.Progress).GetField("form", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(p);
            p.ProgressFinished_Proc = () => { at = form.Location; finished = true; p.Stop(); };
            p.SetTimeout(1500);
            p.Start();
            Assert.True(finished);
            var area = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea;
            Assert.Equal(new System.Drawing.Point((area.Width - 200) / 2, (area.Height - 50) / 2), at);
        }

        [Fact]
        public void BinWrWritesToItsFile()
        {
            var path = Path.GetTempFileName();
            var wr = new RTP.BinWr(path);
            wr.Write(new byte[] { 1, 2, 3 });
            wr.Flush();
            wr.Close();
            wr.Close();
            Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(path));
            File.Delete(path);
        }

        [Fact]
        public void ReadVersionsOfTheCallingAssembly()
        {
            new AssemblyAttributes().ReadVersions();
            Assert.Equal("9.8.7.6", AssemblyAttributes.NUM_VERSION_FULL);
            Assert.Equal("9.8.7", AssemblyAttributes.NUM_VERSION_SHORT);
            Assert.Equal("2026-12-18", AssemblyAttributes.DATE_TIME_VERSION);
            Assert.Equal("Tests", AssemblyAttributes.APP_NAME);
        }
    }
}
