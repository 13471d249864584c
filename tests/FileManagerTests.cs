using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using DataParser;
using FileManager;
using FileManager.CmdTxRx;
using FileManager.CmndFileMngr;
using FileManager.FileMngrCli;
using Xunit;

namespace Tests
{
    /// <summary>FileMngrSRV (Root false) on a free port 21100-21199, with a folder of its own in /Storage Card/.</summary>
    public class FileManagerServer : IDisposable
    {
        public const string Key = "klucz-panelu";
        public const string Card = "/Storage Card";
        public readonly FileMngrSRV Srv = new FileMngrSRV();
        public readonly int Port;
        public readonly string Dir = Card + "/fmtest_" + Guid.NewGuid().ToString("N");
        public int Restarts, Clients = -1;
        private readonly bool cardMade = !Directory.Exists(Card);

        public FileManagerServer()
        {
            Directory.CreateDirectory(Dir);
            Port = Enumerable.Range(21100, 100).First(p =>
            {
                try { var l = new TcpListener(IPAddress.Any, p); l.Start(); l.Stop(); return true; }
                catch (SocketException) { return false; }
            });
            Srv.Init(Port, Key);
            Srv.RemoteRESTART_Proc = () => Interlocked.Increment(ref Restarts);
            Srv.ClientCount_Proc = n => Clients = n;
            Srv.Start();
            for (int i = 0; i < 100; i++) // the listener starts on its own thread
            {
                try { new TcpClient("127.0.0.1", Port).Close(); break; } catch (SocketException) { Thread.Sleep(50); }
            }
        }

        public void Dispose()
        {
            Srv.Stop();
            Directory.Delete(Dir, true);
            if (cardMade && !Directory.EnumerateFileSystemEntries(Card).Any()) Directory.Delete(Card);
        }
    }

    /// <summary>One FileMngrCli over loopback; records every frame it reports.</summary>
    sealed class FmSession : IDisposable
    {
        public readonly FileMngrCli Cli = new FileMngrCli();
        private readonly List<KeyValuePair<CMD_FILE_MNGR, byte[]>> frames = new List<KeyValuePair<CMD_FILE_MNGR, byte[]>>();

        public FmSession(int port, string key)
        {
            Cli.Init("127.0.0.1", port, key);
            Cli.ReciveNew_Proc = (c, b) => { lock (frames) frames.Add(new KeyValuePair<CMD_FILE_MNGR, byte[]>(c, b)); };
            Assert.True(Cli.Start());
        }

        public bool WaitFor(CMD_FILE_MNGR cmd, CMD_FILE_MNGR? about = null)
        {
            for (int i = 0; i < 200; i++)
            {
                lock (frames)
                    if (frames.Any(f => f.Key == cmd && (about == null || f.Value[0] == (byte)about))) return true;
                Thread.Sleep(50);
            }
            return false;
        }

        public List<MFileInfo> Infos(CMD_FILE_MNGR cmd)
        {
            lock (frames) return frames.Where(f => f.Key == cmd).Select(f => new Bin2Class<MFileInfo>().Convert(f.Value)).ToList();
        }

        public void Dispose() { Cli.Stop(); }
    }

    public class FileManagerTests : IClassFixture<FileManagerServer>
    {
        private readonly FileManagerServer s;
        public FileManagerTests(FileManagerServer server) { s = server; }

        private FmSession Login()
        {
            var c = new FmSession(s.Port, FileManagerServer.Key);
            Assert.True(c.WaitFor(CMD_FILE_MNGR.SESSION_OK));
            return c;
        }

        private string MakeFile(string name, int size)
        {
            var path = s.Dir + "/" + name;
            File.WriteAllBytes(path, Enumerable.Range(0, size).Select(i => (byte)(i * 7)).ToArray());
            return path;
        }

        [Fact]
        public void LoginOpensSessionAndLostLinkRemovesClient()
        {
            using (Login()) Assert.True(s.Clients >= 1);
            for (int i = 0; i < 100 && s.Clients != 0; i++) Thread.Sleep(50);
            Assert.Equal(0, s.Clients);
        }

        [Fact]
        public void WrongKeyGivesLoginErr()
        {
            using (var c = new FmSession(s.Port, "zly klucz"))
                Assert.True(c.WaitFor(CMD_FILE_MNGR.LOGIN_ERR));
        }

        [Fact]
        public void ListsFoldersAndFilesOrErrorForMissingFolder()
        {
            Directory.CreateDirectory(s.Dir + "/ls/sub");
            File.WriteAllText(s.Dir + "/ls/a.txt", "12345");
            using (var c = Login())
            {
                c.Cli.SendGetDirsFiles(s.Dir + "/ls");
                Assert.True(c.WaitFor(CMD_FILE_MNGR.CMD_END_PROCESS, CMD_FILE_MNGR.SEND_FILE_NAME));
                Assert.Equal("sub", c.Cli.Dirs.List.Single().fileName);
                Assert.Equal(5, c.Cli.Files.List.Single().Size);
                c.Cli.SendGetDirsFiles(s.Dir + "/none");
                Assert.True(c.WaitFor(CMD_FILE_MNGR.CMD_ERROR, CMD_FILE_MNGR.GET_DIR_LIST));
            }
        }

        [Fact]
        public void SystemFilesInfosListFolder()
        {
            Directory.CreateDirectory(s.Dir + "/infos/sub");
            File.WriteAllText(s.Dir + "/infos/b.bin", "abc");
            using (var c = Login())
            {
                c.Cli.SendGetSystemFilesInfos(s.Dir + "/infos");
                Assert.True(c.WaitFor(CMD_FILE_MNGR.CMD_END_PROCESS, CMD_FILE_MNGR.GET_SYS_FILES_INFOS));
                var l = c.Infos(CMD_FILE_MNGR.GET_SYS_FILES_INFOS).OrderBy(i => i.fileName).ToList();
                Assert.Equal(new[] { "b.bin", "sub" }, l.Select(i => i.fileName));
                Assert.Equal(3, l[0].Size);
                Assert.True((l[1].Attributes & (long)FileAttributes.Directory) != 0);
            }
        }

        [Fact]
        public void InfoOfOneFile()
        {
            var path = MakeFile("info.dat", 10);
            using (var c = Login())
            {
                c.Cli.ChechInfoSystemFile(path);
                Assert.True(c.WaitFor(CMD_FILE_MNGR.CMD_END_PROCESS, CMD_FILE_MNGR.CHECK_INFO_SYSTEM_FILE));
                var i = c.Infos(CMD_FILE_MNGR.CHECK_INFO_SYSTEM_FILE).Single();
                Assert.Equal(path, i.fileFullName);
                Assert.Equal(10, i.Size);
            }
        }

        [Fact]
        public void DownloadsFile()
        {
            var path = MakeFile("down.bin", 10000);
            var local = Path.GetTempFileName();
            using (var c = Login())
            {
                c.Cli.SendGetRemoteFile(path, local, 10000);
                Assert.True(c.WaitFor(CMD_FILE_MNGR.CMD_END_PROCESS, CMD_FILE_MNGR.GET_FILE));
            }
            Assert.Equal(File.ReadAllBytes(path), File.ReadAllBytes(local));
            File.Delete(local);
        }

        [Fact]
        public void UploadsFile()
        {
            var local = Path.GetTempFileName();
            File.WriteAllBytes(local, Enumerable.Range(0, 9000).Select(i => (byte)i).ToArray());
            var remote = s.Dir + "/up.bin";
            using (var c = Login())
            {
                c.Cli.SendWriteFile(remote, local, 9000);
                Assert.True(c.WaitFor(CMD_FILE_MNGR.CMD_END_PROCESS, CMD_FILE_MNGR.WRITE_FILE));
                Assert.Equal(9000, c.Infos(CMD_FILE_MNGR.CHECK_INFO_SYSTEM_FILE).Single().Size);
            }
            Assert.Equal(File.ReadAllBytes(local), File.ReadAllBytes(remote));
            File.Delete(local);
        }

        [Fact]
        public void DeletesFile()
        {
            var path = MakeFile("del.txt", 1);
            using (var c = Login())
            {
                c.Cli.SendDelFile(path);
                Assert.True(c.WaitFor(CMD_FILE_MNGR.CMD_END_PROCESS, CMD_FILE_MNGR.DEL_FILE));
            }
            Assert.False(File.Exists(path));
        }

        [Fact]
        public void MakesDirectory()
        {
            using (var c = Login())
            {
                c.Cli.SendMakeDirectory(s.Dir + "/new/deep");
                Assert.True(c.WaitFor(CMD_FILE_MNGR.CMD_END_PROCESS, CMD_FILE_MNGR.MK_DIRECTORY));
            }
            Assert.True(Directory.Exists(s.Dir + "/new/deep"));
        }

        [Fact]
        public void RemovesDirectoryWithContent()
        {
            Directory.CreateDirectory(s.Dir + "/old/x");
            File.WriteAllText(s.Dir + "/old/x/f", "f");
            using (var c = Login())
            {
                c.Cli.SendDelDirectory(s.Dir + "/old");
                Assert.True(c.WaitFor(CMD_FILE_MNGR.CMD_END_PROCESS, CMD_FILE_MNGR.DEL_DIRECTORY));
            }
            Assert.False(Directory.Exists(s.Dir + "/old"));
        }

        [Fact]
        public void RemoteRestartCallsServer()
        {
            int before = s.Restarts;
            using (var c = Login())
            {
                c.Cli.SendResetCmd();
                Assert.True(c.WaitFor(CMD_FILE_MNGR.CMD_END_PROCESS, CMD_FILE_MNGR.RESTART_MAN));
            }
            Assert.Equal(before + 1, s.Restarts);
        }

        [Fact]
        public void NoRightsOutsideStorageCard()
        {
            var outside = Path.Combine(Path.GetTempPath(), "fm_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(outside);
            File.WriteAllText(outside + "/f", "f");
            try
            {
                using (var c = Login())
                {
                    c.Cli.SendGetRemoteFile(outside + "/f", outside + "/copy", 1);
                    Assert.True(c.WaitFor(CMD_FILE_MNGR.CMD_NO_RIGHTS, CMD_FILE_MNGR.GET_FILE));
                    c.Cli.SendWriteFile(outside + "/g", outside + "/f", 1);
                    Assert.True(c.WaitFor(CMD_FILE_MNGR.CMD_NO_RIGHTS, CMD_FILE_MNGR.WRITE_FILE));
                    c.Cli.SendDelFile(outside + "/f");
                    Assert.True(c.WaitFor(CMD_FILE_MNGR.CMD_NO_RIGHTS, CMD_FILE_MNGR.DEL_FILE));
                    c.Cli.SendMakeDirectory(outside + "/d");
                    Assert.True(c.WaitFor(CMD_FILE_MNGR.CMD_NO_RIGHTS, CMD_FILE_MNGR.MK_DIRECTORY));
                    c.Cli.SendDelDirectory(outside);
                    Assert.True(c.WaitFor(CMD_FILE_MNGR.CMD_NO_RIGHTS, CMD_FILE_MNGR.DEL_DIRECTORY));
                    c.Cli.SendDelFile(s.Dir + "/../../etc/x");
                    Assert.True(c.WaitFor(CMD_FILE_MNGR.CMD_NO_RIGHTS, CMD_FILE_MNGR.DEL_FILE));
                }
                Assert.True(File.Exists(outside + "/f"));
                Assert.False(File.Exists(outside + "/g") || Directory.Exists(outside + "/d"));
            }
            finally { Directory.Delete(outside, true); }
        }
    }

    public class MakeHDRTests
    {
        private static byte[] Frame(CMD_FILE_MNGR cmd)
        {
            return new MakeHDR().Do(new Class2Bin<FrameFileMngr>().Convert(new FrameFileMngr { cmd = cmd }));
        }

        private static CMD_FILE_MNGR[] Decode(MemoryStream ms, params byte[][] parts)
        {
            var got = new List<CMD_FILE_MNGR>();
            var t = new Thread(() =>
            {
                foreach (var p in parts)
                {
                    ms.Position = ms.Length;
                    ms.Write(p, 0, p.Length);
                    new MakeHDR().FrameDecoder(ref ms, (f, tx) => got.Add(f.cmd), "");
                }
            }) { IsBackground = true };
            t.Start();
            Assert.True(t.Join(5000), "decoder does not return");
            return got.ToArray();
        }

        [Fact]
        public void SplitAndJoinedFramesAreDecoded()
        {
            var a = Frame(CMD_FILE_MNGR.LOGOUT);
            var b = Frame(CMD_FILE_MNGR.SESSION_OK);
            var ms = new MemoryStream();
            Assert.Equal(new[] { CMD_FILE_MNGR.LOGOUT }, Decode(ms, a.Take(5).ToArray(), a.Skip(5).Take(20).ToArray(), a.Skip(25).ToArray()));
            Assert.Equal(new[] { CMD_FILE_MNGR.SESSION_OK, CMD_FILE_MNGR.LOGOUT }, Decode(ms, new byte[] { 7, 7 }.Concat(b).Concat(a).ToArray()));
            Assert.Equal(0, ms.Length);
        }

        [Fact]
        public void BadFrameIsDroppedAndNextOneDecoded()
        {
            var bad = new MakeHDR().Do(new byte[] { (byte)'<', (byte)'x', 0, 1 });
            var ms = new MemoryStream();
            Assert.Equal(new[] { CMD_FILE_MNGR.LOGOUT }, Decode(ms, bad.Concat(Frame(CMD_FILE_MNGR.LOGOUT)).ToArray()));
            Assert.Equal(0, ms.Length);
        }
    }
}
