using DataParser;
using FileManager.CmdTxRx;
using FileManager.CmndFileMngr;
using FileManager.CmndFileMngr.SendFileAndDirName;

namespace FileManager.FileMngrCli
{
    public class BuffGetRemoteFile
    {
        private bool IsBusy { get; set; }

        private string remoteFile = null;
        private string localFile = null;

        private System.IO.FileStream wrFile;
        private int pozWr = 0; // miejsce zapisanych danych zródłowego pliku w bajtach
        private SenderCli cli;
        private int remoteSize;

        public BuffGetRemoteFile()
        {
            IsBusy = false;
        } // end

        /// <summary>
        ///     Inicjuj                    
        /// </summary>
        public bool Init(SenderCli _cli, string _remoteFile, string _localFile, int _rsize)
        {
            cli = _cli;
            pozWr = 0;
            localFile = _localFile;
            remoteFile = _remoteFile;

            if (System.IO.File.Exists(localFile))
            {
                System.IO.File.Delete(localFile);
            }

            remoteSize = _rsize;
            wrFile = new System.IO.FileStream(localFile, System.IO.FileMode.Create);

            IsBusy = true;
            return true;
        } // end Init


        private void OpenRcvRawDataSRV()
        {
        } //end OpenRcvRawDataSRV

        private void CloseRcvRawDataSRV()
        {
        } // end

        public void Add(byte[] buf, int len)
        {
            #region modułowy

            cli.SendBuf(new SendCmdOK().Do(CMD_FILE_MNGR.GET_FILE));

            IsBusy = true;

            wrFile.Write(buf, pozWr, len);
            
            #endregion

        } // end

        public void AddRaw(byte[] buf, int len)
        {
            #region full

            IsBusy = true;

            wrFile.Write(buf, pozWr, len);
            #endregion
        } // end

        /// <summary>
        /// odczytaj co postalo
        /// </summary>
        public int RcvLen
        {
            get { return pozWr; }
        }

        public void Close()
        {
            CloseRcvRawDataSRV();
            
                wrFile.Flush();
                wrFile.Close();
                wrFile.Dispose();
            IsBusy = false;
        } // end


    } // end
} // end
