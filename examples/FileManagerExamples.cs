using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using DataParser;
using FileManager;
using FileManager.CmndFileMngr;
using FileManager.FileMngrCli;

namespace Examples
{
    /// <summary>
    /// Menedżer plików: serwer (jak panel) i klient (jak PC) w dwóch procesach.
    /// </summary>
    static class FileManagerExamples
    {
        // fm-server PORT KEY
        public static int Server(string[] a)
        {
            FileMngrSRV srv = new FileMngrSRV();
            srv.Init(int.Parse(a[1]), a[2]);
            srv.ClientCount_Proc = cnt => Console.WriteLine("clients: " + cnt);
            srv.CmdFileMmngStanProcesu_Proc = (cmd, tx) => Console.WriteLine("{0} {1}", cmd, tx);
            srv.RemoteRESTART_Proc = () => Console.WriteLine("remote restart");
            srv.Start();
            Console.WriteLine("file manager server on port " + a[1]);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }

        // fm-client HOST PORT KEY COMMAND [ARGS]
        public static int Client(string[] a)
        {
            FileMngrCli cli = new FileMngrCli();
            List<MFileInfo> infos = new List<MFileInfo>();
            ManualResetEvent logged = new ManualResetEvent(false), done = new ManualResetEvent(false);
            CMD_FILE_MNGR waitFor = CMD_FILE_MNGR.NOP;
            string result = "TIMEOUT";
            cli.Init(a[1], int.Parse(a[2]), a[3]);
            cli.ReciveNew_Proc = (c, buf) =>
            {
                if (c == CMD_FILE_MNGR.SESSION_OK) logged.Set();
                else if (c == CMD_FILE_MNGR.LOGIN_ERR) { result = "LOGIN_ERR"; logged.Set(); }
                else if (c == CMD_FILE_MNGR.GET_SYS_FILES_INFOS || c == CMD_FILE_MNGR.CHECK_INFO_SYSTEM_FILE)
                    infos.Add(new Bin2Class<MFileInfo>().Convert(buf));
                else if (c == CMD_FILE_MNGR.CMD_ERROR || c == CMD_FILE_MNGR.CMD_NO_RIGHTS) { result = c + " " + (CMD_FILE_MNGR)buf[0]; done.Set(); }
                else if (c == CMD_FILE_MNGR.CMD_END_PROCESS && (CMD_FILE_MNGR)buf[0] == waitFor) { result = "OK"; done.Set(); }
            };
            if (!cli.Start()) { Console.WriteLine("no connection"); return 1; }
            if (!logged.WaitOne(15000) || result == "LOGIN_ERR") { Console.WriteLine(result); cli.Stop(); return 1; }
            switch (a[4])
            {
                case "ls": waitFor = CMD_FILE_MNGR.SEND_FILE_NAME; cli.SendGetDirsFiles(a[5]); break;
                case "infos": waitFor = CMD_FILE_MNGR.GET_SYS_FILES_INFOS; cli.SendGetSystemFilesInfos(a[5]); break;
                case "info": waitFor = CMD_FILE_MNGR.CHECK_INFO_SYSTEM_FILE; cli.ChechInfoSystemFile(a[5]); break;
                case "get": waitFor = CMD_FILE_MNGR.GET_FILE; cli.SendGetRemoteFile(a[5], a[6], int.Parse(a[7])); break;
                case "put": waitFor = CMD_FILE_MNGR.WRITE_FILE; cli.SendWriteFile(a[6], a[5], (int)new FileInfo(a[5]).Length); break;
                case "rm": waitFor = CMD_FILE_MNGR.DEL_FILE; cli.SendDelFile(a[5]); break;
                case "mkdir": waitFor = CMD_FILE_MNGR.MK_DIRECTORY; cli.SendMakeDirectory(a[5]); break;
                case "rmdir": waitFor = CMD_FILE_MNGR.DEL_DIRECTORY; cli.SendDelDirectory(a[5]); break;
                case "restart": waitFor = CMD_FILE_MNGR.RESTART_MAN; cli.SendResetCmd(); break;
                default: Console.WriteLine("unknown command " + a[4]); cli.Stop(); return 2;
            }
            done.WaitOne(30000);
            foreach (MFileInfo d in cli.Dirs.List) Print(d);
            foreach (MFileInfo f in cli.Files.List) Print(f);
            foreach (MFileInfo i in infos) Print(i);
            if (a[4] == "get" && result == "OK") result += " " + new FileInfo(a[6]).Length + " bytes in " + a[6];
            Console.WriteLine(result);
            cli.Stop();
            return result.StartsWith("OK") ? 0 : 1;
        }

        static void Print(MFileInfo i)
        {
            bool dir = (i.Attributes & (long)FileAttributes.Directory) != 0;
            Console.WriteLine("{0} {1,10} {2} {3} {4}", dir ? "D" : "F", i.Size, i.CreationTime, i.ModifedTime, dir ? i.fileName + "/" : i.fileName);
        }
    }
}
