using System;
using System.IO;
using System.Text.RegularExpressions;
using FileManager.CmdTxRx;
using FileManager.ToolsCmd;
using DataParser;
using FileManager.CmndFileMngr.SendFileAndDirName;

namespace FileManager.CmndFileMngr.WriteFile
    {
    class RcvDataAndWriteFile
        {
        private const long tmpBuffSzie = 2000000;

        private bool IsBusy { get; set; }

        private DateTime dtStart;
        private long dtLastFr;

        private readonly byte[] tmpBuff = new byte[tmpBuffSzie];
        private int size = 0;// miejsce zapisanych danych w tmpBuff

        private string localFile;

        private FileStream wrFile;
        private string destFile;
        private string tempFile;
        private SenderSRV srv;
        private int numBlock = 0;
        public RcvDataAndWriteFile()
            {
            IsBusy = false;
            } // end constructor

        public bool Init(SenderSRV _srv, string _localFile)
            {
            try
                {
                if (IsBusy)
                    {
                    srv.SendBuf( new SendCmdError().Do(CMD_FILE_MNGR.WRITE_FILE));
                    return false;
                    }

                IsBusy = true;
                dtStart = DateTime.UtcNow;
                size = 0;
                numBlock = 0;
                localFile = _localFile;
                srv = _srv;

                string fixlocalFile = _localFile.Replace('/', Path.DirectorySeparatorChar);
                destFile = localFile;
                tempFile = Path.Combine(Path.GetDirectoryName(fixlocalFile), Const.Tools.GetMD5String(localFile) + ".tmp");


                // utwórz nazwe pliku dla nowo nadchodzących danych
                wrFile = new FileStream(tempFile, FileMode.Create);

                    // zgłoś gotowość do odbioru danych
                srv.SendBuf(new SendCmdOK().Do(CMD_FILE_MNGR.WRITE_FILE));

                return true;
                }
            catch(Exception)
                {
                srv.SendBuf(new SendCmdError().Do(CMD_FILE_MNGR.WRITE_FILE));
                }
            IsBusy = false;
            return false;
            } // end


        private void OpenRcvRawDataSRV()
            {
            } //end OpenRcvRawDataSRV

        private void PodlaczenieKlienta(bool st)
            {
            bool ST = true;

            if(st == false)
                {
                } // end stop
            else if(st == ST)
                {
                }
            } //end podlaczenieKlienta

        private void CloseRcvRawDataSRV()
            {
            } // end

        /// <summary>
        /// Dodaj do bufora obranych danych
        /// </summary>
        /// <param name="buf"></param>
        /// <param name="len"></param>
        private void AddToBuff(byte[] buf, int len)
            {
            dtLastFr = Environment.TickCount ;
            IsBusy = true;

            if(size + len > tmpBuffSzie)
                {
                wrFile.Write(tmpBuff, 0, size);

                numBlock ++;

                size = 0;
                } //end if


            Array.Copy(buf, 0, tmpBuff, size, len);
            size += len;
            } // ge

        private void  FlushTempBuff()
            {
            //zapisz pozostałe dane
            wrFile.Write(tmpBuff, 0, size);
            wrFile.Flush();
            wrFile.Close();
            wrFile.Dispose();
            } // end

        /// <param name="buf"></param>
        /// <param name="len"></param>
        public void Add(byte[] buf, int len)
            {
            AddToBuff(buf, len);
            } // end 

        public void Close()
            {
            try
                {
                // zapisz co zostało
                FlushTempBuff();

                // jeżeli istnieje poprzednia wersja pliku skasuj go
                if(File.Exists(localFile))
                    {
                    File.Delete(localFile);
                    } //end

                // zastep obecny plik nowym
                File.Move(tempFile, destFile);
                FileSystemInfo fsInfo = new CmndFileMngr.GetRemoteFile.GetFileSystemInfosList().Check(localFile);
                MFileInfo info = new SendFileSystemInfosList().FileSysInfo2Class(fsInfo);
                byte[] buf = new Class2Bin<MFileInfo>().Convert(info);
                int st = srv.SendBuf( new Class2Bin<FrameFileMngr>().Convert(new DoCmdSnd().Do(CMD_FILE_MNGR.CHECK_INFO_SYSTEM_FILE, buf)));
                if(st < 0)
                    {
                    return;
                    }

                //wyślij informacje o zakończeniu procesu
                srv.SendBuf(new SendCmdEndProcess().Do(CMD_FILE_MNGR.WRITE_FILE));

                }
            catch(Exception)
                {
                } // end catch
            IsBusy = false;
            } // end

        }


    } // end namespace
