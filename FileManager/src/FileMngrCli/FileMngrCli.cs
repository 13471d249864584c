using System;
using System.Text;

using FileManager.CmdTxRx;
using FileManager.ToolsCmd;
using DataParser;
using FileManager.CmndFileMngr;
using FileManager.CmndFileMngr.SendFileAndDirName;


namespace FileManager.FileMngrCli
    {
    public class FileMngrCli
        {
        private SenderCli SenderCli;
        public ReciveNewCmdDelegate ReciveNew_Proc;
        public ReciveCmdOKDelegate ReciveCmdOK_Proc;
        public void Init(string ip, int port, string _klkdw)
            {
            SenderCli = new SenderCli(ip, port);
            SenderCli.ReciveListFrames_Proc += ReciveListFrame;
            sessionID = "";
            klkdw = _klkdw;
            } // end

        public void Stop()
            {
            sessionID = "";
            SenderCli.Stop();

            if (SenderCli.ReciveListFrames_Proc != null)
                SenderCli.ReciveListFrames_Proc -= ReciveListFrame;
            }

        
        public bool Runnig()
            {
            if (SenderCli == null)
                return false;
            return SenderCli.Runnig();
            }

        public bool Start()
            {
            return SenderCli.Start();
            }

        private void PrepareRcvToken(FrameFileMngr oneFrame)
            {
            if (oneFrame.Session == null)
                return;

            bool st = new Mieszanka().OdMieszaj(oneFrame.Session.token, oneFrame.Session.sessionID, klkdw);
            #region if something false
            if (!st)
                {
                if (ReciveNew_Proc != null)
                    ReciveNew_Proc(CMD_FILE_MNGR.LOGIN_ERR, null);
                Stop();
                return;
                }
            #endregion // if somethings false

            sessionID = oneFrame.Session.sessionID;
            AnswerTokenToSRV();
            }

        private void AnswerTokenToSRV()
            {
            SenderCli.SendBuf(new LoginSession().Make(sessionID, klkdw));
            }

        public DirFileList Dirs = new DirFileList();
        public DirFileList Files = new DirFileList();

        private BuffGetRemoteFile BuffGetRemoteFile;
        private BuffWriteFile BuffWriteFile;
        #region Data - Dane używane wewatrz files

        #endregion // Dane używane wewatrz klasy
        private string sessionID = null;
        private string klkdw;

        private void ReciveListFrame(FrameFileMngr oneFrame, string txInfo)
            {
            if (oneFrame == null) return;

            switch (oneFrame.cmd)
                {
                    #region case
                case CMD_FILE_MNGR.LOGIN:
                    PrepareRcvToken(oneFrame);
                    break;
                case CMD_FILE_MNGR.SEND_DIR_FILES_COUNT:
                        new DekodeListCntr().Get(oneFrame.buf);
                    break;
                case CMD_FILE_MNGR.SEND_DIR_NAME:
                    {
                    MFileInfo dir = new Bin2Class<MFileInfo>().Convert(oneFrame.buf);
                    Dirs.Add(dir);
                    SenderCli.SendBuf(new SendCmdOK().Do(CMD_FILE_MNGR.SEND_DIR_NAME));
                    }
                    break;
                case CMD_FILE_MNGR.SEND_FILE_NAME:
                    {
                    MFileInfo file = new Bin2Class<MFileInfo>().Convert(oneFrame.buf);
                    Files.Add(file);
                    SenderCli.SendBuf(new SendCmdOK().Do(CMD_FILE_MNGR.SEND_FILE_NAME));
                    }
                    break;
                case CMD_FILE_MNGR.GET_FILE:
                    BuffGetRemoteFile.Add(oneFrame.buf, oneFrame.len);
                    break;
                case CMD_FILE_MNGR.CMD_OK:
                    CMD_FILE_MNGR resOk = (CMD_FILE_MNGR)oneFrame.buf[0];

                    switch(resOk)
                        {
                        case CMD_FILE_MNGR.WRITE_FILE:
                            ReciveCmdOK_Proc += BuffWriteFile.RcvSndOK;
                            BuffWriteFile.remoteSession = oneFrame;
                            BuffWriteFile.Send();
                            break;
                        }
                    if(ReciveCmdOK_Proc != null)
                        {
                        ReciveCmdOK_Proc(resOk);
                        }
                    break;
                case CMD_FILE_MNGR.CMD_END_PROCESS:
                    CMD_FILE_MNGR finalProcess = (CMD_FILE_MNGR)oneFrame.buf[0];
                    switch (finalProcess)
                        {
                        case CMD_FILE_MNGR.SEND_DIR_NAME:
                            Dirs.IsBusy = false;
                            break;
                        case CMD_FILE_MNGR.SEND_FILE_NAME:
                            Files.IsBusy = false;
                            break;
                        case CMD_FILE_MNGR.GET_FILE:
                            BuffGetRemoteFile.Close();
                            break;

                        case CMD_FILE_MNGR.WRITE_FILE:
                        case CMD_FILE_MNGR.WRITE_FILE_BLOK:
                            break;
                        }
                    break;

                   // wysłanie komendy nie dla remote !!!
                case CMD_FILE_MNGR.WRITE_FILE: // jeżeli wysyłam lokalie
                    break;
                // bufor lokalny
                case CMD_FILE_MNGR.WRITE_FILE_BLOK:
                    break;
                case CMD_FILE_MNGR.DEL_FILE:
                // wysłanie komendy nie dla remote !!!
                case CMD_FILE_MNGR.DEL_DIRECTORY:
                // wysłanie komendy nie dla remote !!!
                case CMD_FILE_MNGR.MK_DIRECTORY:
                // dla remote
                case CMD_FILE_MNGR.CMD_ERROR:
                // dla remote
                case CMD_FILE_MNGR.CMD_NO_RIGHTS:
                    break;
                    #endregion // case
                } // end switch

            if (ReciveNew_Proc != null)
                ReciveNew_Proc(oneFrame.cmd, oneFrame.buf);
            } // end 

        private void SendClass(FrameFileMngr frame)
            {
            Class2Bin<FrameFileMngr> class2Bin = new Class2Bin<FrameFileMngr>();
            byte[] buf = class2Bin.Convert(frame);

            SenderCli.SendBuf(buf);
            } // end SendClass

        private byte[] String2Byte(string tx)
            {
            return Encoding.UTF8.GetBytes(tx);
            } // end string

        private void DoCmdAndSend(CMD_FILE_MNGR cmd, byte[] buf)
            {
            SendClass(new DoCmdSnd().Do(cmd, buf));
            } // end

        public void SendGetDirsFiles(string dir)
            {
            DoCmdAndSend(CMD_FILE_MNGR.GET_DIR_LIST, String2Byte(dir)); // call
            } // end

        public void SendGetSystemFilesInfos(string dir)
            {
            DoCmdAndSend(CMD_FILE_MNGR.GET_SYS_FILES_INFOS, String2Byte(dir)); // call
            } // end



        public void ChechInfoSystemFile(string dir)
            {
            DoCmdAndSend(CMD_FILE_MNGR.CHECK_INFO_SYSTEM_FILE, String2Byte(dir)); // call
            } // end

        /// <summary>
        /// ściągnij plik z lotu
        /// </summary>
        public void SendGetRemoteFile(string _remoteFile, string localFile, int rsize)
            {
            if (_remoteFile == null) return;

            BuffGetRemoteFile = new BuffGetRemoteFile();
            if (!BuffGetRemoteFile.Init(SenderCli, _remoteFile, localFile, rsize)) return;

            DoCmdAndSend(CMD_FILE_MNGR.GET_FILE, String2Byte(_remoteFile)); // call
            } // end

        public void SendWriteFile(string _remoteFile, string localFile, int rsize)
            {
            if (_remoteFile == null) return;

            BuffWriteFile = new BuffWriteFile();
            if (!BuffWriteFile.Init(SenderCli, _remoteFile, localFile)) return;

            DoCmdAndSend(CMD_FILE_MNGR.WRITE_FILE, String2Byte(_remoteFile)); // call
            }
        public void SendDirFilesCount(int cntr)
            {
            byte[] ls = BitConverter.GetBytes(cntr);
            DoCmdAndSend(CMD_FILE_MNGR.SEND_DIR_FILES_COUNT, ls); // call
            }
        public void SendListFile(string dir_file)
            {
            DoCmdAndSend(CMD_FILE_MNGR.SEND_FILE_NAME, String2Byte(dir_file)); // call
            } // end

        public void SendDelFile(string dir)
            {
            DoCmdAndSend(CMD_FILE_MNGR.DEL_FILE, String2Byte(dir)); // call
            } // end

        /// <summary>
        /// po podaniu wyślij restart serwera
        /// </summary>
        public void SendResetCmd()
            {
            DoCmdAndSend(CMD_FILE_MNGR.RESTART_MAN, String2Byte("__REMOTE_RESTART__")); // call
            } // end

        public void SendDelDirectory(string dir)
            {
            DoCmdAndSend(CMD_FILE_MNGR.DEL_DIRECTORY, String2Byte(dir)); // call
            } // end

        public void SendMakeDirectory(string dir)
            {
            DoCmdAndSend(CMD_FILE_MNGR.MK_DIRECTORY, String2Byte(dir)); // call
            } // end
        }
    } // end
