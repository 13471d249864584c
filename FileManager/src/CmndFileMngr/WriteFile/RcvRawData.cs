using System.Net.Sockets;
using ComNet;
using DataParser;

namespace FileManager.CmndFileMngr.WriteFile
    {
    class RcvRawData
        {

        internal bool Init(int mport, string mremoteIP)
            {
            TCP_Srv = new TCP_Srv();
            if(TCP_Srv == null)
                {
                return false;
                }
            TCP_Srv.Port = mport;
            remoteIP = mremoteIP;
            return true;
            }
        internal void Start()
            {
            TCP_Srv.NewClientTcpProc += NewClientRawData;
            TCP_Srv.Start();
            }
        private TCP_Srv TCP_Srv;

        internal int Send(byte[] buf, int len)
            {
            return client.Send(buf, len);
            }

        internal void Stop()
            {
            if(TCP_Srv == null)
                {
                return;
                }
            TCP_Srv.MaxCli = 1;
            TCP_Srv.NewClientTcpProc -= NewClientRawData;
            TCP_Srv.Stop();
            }


        private string remoteIP;
        private ReciveBufDelegate ReciveBuf_Proc;
        private ClientStatusDelegate ClientStatus_Proc;
        private TCP_SrvCli client;


        private void NewClientRawData(TCP_SrvCli mclient)
            {
            client = mclient;
            client.ReciveBufProc += ReciveBuf_Proc;
            if(ClientStatus_Proc != null)
                ClientStatus_Proc(true);
            }
        }
    }
