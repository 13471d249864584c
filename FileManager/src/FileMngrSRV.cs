using System.Net.Sockets;
using System.Threading;

using ComNet;

using DataParser;
using FileManager.CmndFileMngr;
using FileManager.CmdTxRx;

namespace FileManager
    {
    public class FileMngrSRV
        {
        public bool Root { get; set; }

        private readonly TCP_Srv TCP_Srv = new TCP_Srv();
        private readonly ClientsList ClientsList = new ClientsList();

        private bool stop = false;

        public RemoteRESTARTdelegate RemoteRESTART_Proc;
        public FileManager.CmdFileMmngStanProcesu_Delegate CmdFileMmngStanProcesu_Proc;
        public ClientCountDelegate ClientCount_Proc;
        public InfoAutoLogUotFILE_MANAGER_delegate InfoAutoLogUotFILE_MANAGER_Proc;
        string key;

        public bool Init(int _port, string _key)
            {
            TCP_Srv.Port = _port;
            key = _key;
                return true;

            } // end

        /// <summary>
        /// Czy połączony
        /// </summary>
        public bool Connected
            {
            get
                {
                if (TCP_Srv == null) return false;
                return TCP_Srv.Connected; // ale zwracam tylko jeden klient a nie wszystkich
                }
            }

        public void Stop()
            {
            if (stop) return;

            TCP_Srv.Stop();

            TCP_Srv.NewClientTcpProc -= NewClientTELDEVIA_B;
            ClientsList.Clear();
            stop = true;
            } // end

        public void Start()
            {
            TCP_Srv.NewClientTcpProc += NewClientTELDEVIA_B;
            TCP_Srv.Start();
            new Thread(PoolTaskClient)
                {
                IsBackground=true, Name = string.Format("taskFileCli_{0}", TCP_Srv.Port)
                }.Start();

            } // end

        private void NewClientTELDEVIA_B(TCP_SrvCli client)
            {
            FileMngrRemoteCli filecli = new FileMngrRemoteCli(client);
            filecli.Root = Root;
            filecli.Klkdw = key;
            filecli.RemoteRESTART_Proc = RemoteRESTART_Proc;
            filecli.CmdFileMmngStanProcesu_Proc = CmdFileMmngStanProcesu_Proc;
            
            ClientsList.AddCli(filecli);
            ClientCount();
            } // end

        private void ClientCount()
            {
            if (ClientCount_Proc == null) return;
            if(ClientsList == null) return;
            ClientCount_Proc(ClientsList.Count());
            }


        private void PoolTaskClient()
            {
            while(!stop)
                {
                int cnt = ClientsList.Count();
                if (InfoAutoLogUotFILE_MANAGER_Proc != null)
                    {
                    InfoAutoLogUotFILE_MANAGER_Proc(cnt);
                    }
                for(int ii =0; ii < cnt; ii++)
                    {
                    Thread.Sleep(5);
                    FileMngrRemoteCli fileM = ClientsList.GetCli(ii);
                    if (fileM == null) continue;
                    bool st = false;
                    fileM.Pool();
                    switch(fileM.ClientState)
                        {
                            #region CASE
                        case ClientState.LOGIN_ERR:
                        case ClientState.SESSION_TIMEOUT:
                        case ClientState.SESSION_CLOSE:
                            ClientsList.RemoveCli(fileM);
                            ClientCount();
                            st = true ; 
                            break;
                        #endregion // CASE
                        }
                    if(st) break;

                    } // ene for
                Thread.Sleep(100);
                } //end while
            stop = false;
            }


        } // end
    } // end
