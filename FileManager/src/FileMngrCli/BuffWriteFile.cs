using System.Threading;

using DataParser;
using FileManager.CmdTxRx;
using FileManager.CmndFileMngr;

namespace FileManager.FileMngrCli
    {
    internal class BuffWriteFile
        {
        private SenderCli cli;
        private string remotelFile;
        private string localFile;
        private bool sndOK;
        private bool stop;
        #region ConstructorDestructor

        public BuffWriteFile()
            {
            IsBusy = false;
            }

        #endregion

        #region Symbols

        #endregion

        #region Data


        internal void RcvSndOK(CMD_FILE_MNGR lcmd)
            {
            if (lcmd == CMD_FILE_MNGR.WRITE_FILE_BLOK)
                {
                 sndOK = true;
                }
            }
        internal FrameFileMngr remoteSession = null;
        private bool IsBusy { get; set; }

        #endregion

        #region Functions

        /// <summary>
        ///     Inicjuj
        /// </summary>
        public bool Init(SenderCli _cli, string _remoteFile, string _localFile)
            {
            if (!System.IO.File.Exists(_localFile))
                {return false;
                }
            cli = _cli;
            localFile = _localFile ;
            IsBusy = true;
            return true;

            }
        public void Send()
            {
            sndOK = true;
            new Thread(ThrSendFile)  
                {
                Name = string.Format("thrSndFile_")
                }.Start();
            }

        public void SendRaw()
            {
            sndOK = true;
            new Thread(ThrSendFileRawData)  
                {
                Name = string.Format("thrSndFileRaw_")
                }.Start();
            }
        private void ThrSendFileRawData()
            {
            stop = false;
            SenderCli TCPc = new SenderCli(cli.IP(), remoteSession.port);
            TCPc.Start();
            Thread.Sleep(10);
                    int len = 0;
                    using (System.IO.FileStream fs = new System.IO.FileStream(localFile, System.IO.FileMode.Open))
                        {
                        len = 0;
                        while (len < fs.Length)
                            {
                            Thread.Sleep(1);
                            int pozDane;
                            byte[] dtx = new byte[32768];
                            pozDane = fs.Read(dtx, 0, 32768);
                            len += pozDane;
                            if (dtx == null) break;
                            TCPc.SendBufRaw(dtx, pozDane) ;
                            }
                        } //end using

                    TCPc.Stop();
            cli.SendBuf( new SendCmdEndProcess().Do(CMD_FILE_MNGR.WRITE_FILE_BLOK));
            } // end

        private void ThrSendFile()
            {
            stop = false;
            using (System.IO.FileStream fs = new System.IO.FileStream(localFile, System.IO.FileMode.Open, System.IO.FileAccess.Read))
                {
                int len = 0;
                while (len < fs.Length)
                    {
                    Thread.Sleep(1);
                    int pozDane;
                    byte[] dtx = new byte[4096];
                    pozDane = fs.Read(dtx, 0, 4096);
                    len += pozDane;
                    if (dtx == null)
                        break;

                    int st = cli.SendBuf(
                        new Class2Bin<FrameFileMngr>()
                        .Convert(new ToolsCmd.DoCmdSnd()
                        .Do(CMD_FILE_MNGR.WRITE_FILE_BLOK, dtx, pozDane)));
                    if(st < 0)
                        {
                        break;
                        }
                    } // end while
                }// end using
            cli.SendBuf(new SendCmdEndProcess().Do(CMD_FILE_MNGR.WRITE_FILE_BLOK));
            } // end

        #endregion
        } // end
    } // end namespace
