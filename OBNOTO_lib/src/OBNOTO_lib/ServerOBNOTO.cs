/*
 * Holds the VTO client list and the UDP listeners, and runs one polling thread that steps each
 * client in turn. Received datagrams are split into header and XML. XML messages go to every
 * client, while header-only frames go only to the client whose CesqPool equals the frame's
 * sequence number. Each datagram, client wake-up and Answer, HangUP or Unlock call sets
 * waitPooling, so the poll loop runs at once instead of after its 100 ms timeout. Clients must be
 * added after InitByTELDEVIA, because AddVTO wires them to the aggregator's senders.
 */
using System.Collections.Generic;
using System.Net;
using System.Threading;
using Calls;
using IntercomsXML;
using OBNOTO_lib.UDP;
using OBNOTO_lib.VT_Mngr;

namespace OBNOTO_lib
{
    public class ServerOBNOTO
    {
        /// <summary>
        /// These three counters, with cesqPool starting at 8, are passed by ref to every client's
        /// Pool, so all clients share one running sequence of each kind.
        /// </summary>
        private int cesqPreReg = 0;
        private int cesqReg = 0;
        public readonly List<VTO_Client> cliVTOList = new List<VTO_Client>();
        public CallManager CallManager;

        /// <summary>
        /// While true, each polling pass returns without touching any client. StartNetwork and
        /// Close set it, and the manager's Start clears it.
        /// </summary>
        public bool SleepProess { get; set; }

        private UdpSrvAgregator UdpSrvAgregator;

        private int TelNumOBNOTO { get; set; }

        private string TELDEVIA_MAC = string.Empty;
        private string TELDEVIA_IP = string.Empty;
        private bool mStop;
        private int lastID;
        public bool Enabled { get; private set; }
        private int cesqPool = 8;
        private readonly AutoResetEvent waitPooling;

        public ServerOBNOTO()
        {
            TelNumOBNOTO = -1;
            waitPooling = new AutoResetEvent(false);
        }

        public void InitByTELDEVIA(string thisIpOBNOTO, string macOBNOTO, int numTelOBNOTO, IntercomPanelType intercomPanelType)
        {
            UdpSrvAgregator =new UdpSrvAgregator();

            TELDEVIA_MAC = macOBNOTO;
            TELDEVIA_IP = thisIpOBNOTO;
            TelNumOBNOTO = numTelOBNOTO;
            
            Enabled = false;
        }

        internal void ChnTelnumOBNOTO(int numTelOBNOTO)
        {
            foreach (var cli in cliVTOList)
            {
                cli.ChnTelnumOBNOTO(numTelOBNOTO);
            }
        }

        public void AddRecVTO(RecVTO recVto)
        {
            // Records without an IP, or with a number of 0 or less, are dropped silently.
            if ((recVto == null) || (string.IsNullOrEmpty(recVto.ipVTO)) || (recVto.telNumVTO <= 0))
                return;
            recVto.macOBNOTO = TELDEVIA_MAC;
                       recVto.lastID = lastID;

            AddVTO(recVto);
        }

        public List<CallUnit> Query(Dictionary<string,string> dict)
        {
            if (CallManager != null)
                return CallManager.Query(dict);
            return null;
        }

        public void StartNetwork()
        {
            if (cliVTOList == null) return;
            // With no clients, no listener is opened and no thread is started.
            if (cliVTOList.Count == 0) return;
            SleepProess = true;

            UdpSrvAgregator.Init(UdpReceiveData);
            Enabled = false;
            mStop = false;

            var ts = new ThreadStart(Thr_VTO_Pooling);
            // The thread is not a background thread, so it keeps the process alive until Close
            // sets mStop.
            var th = new Thread(ts)
                {
                    Name = "Thr_VTO_Pooling"
                };
            th.Start();
        }

        private VTO_Client AddVTO(RecVTO recVto)
        {
            // A disabled record gives no client and is not added to the list.
            if (!recVto.enable) return null;
            var vcl = new VTO_Client();
            vcl.SendUDP_VTO_Proc_P16801 += UdpSrvAgregator.UdpCli16801.Send;
            vcl.SendUDP_VTO_Proc_P16802 += UdpSrvAgregator.UdpCli16802.Send;
            vcl.SendUDP_VTO_Proc_P16803 += UdpSrvAgregator.UdpCli16803.Send;
            vcl.VtoWokeUpDoneProc += () =>
                                     {
                                         if (waitPooling != null) waitPooling.Set();
                                     };

            vcl.Init(recVto, TelNumOBNOTO, TELDEVIA_IP);
            vcl.StateRoutingSrv_Proc += StateRoutingOBNOTO;
            cliVTOList.Add(vcl);

            return vcl;
        }

        private void StateRoutingOBNOTO(OBNOTORoutFR obnotoRoutFr)
        {
            if (CallManager != null)
            {
                CallManager.IntercomEventToDb(obnotoRoutFr);
            }
        }

        public void Close()
        {
            // Order matters: stop the loop, suspend polling, stop and clear the clients, wait 100
            // ms, then detach the handler and close the sockets.
            mStop = true;
            SleepProess = true;
            CloseClientsVTO();
            Thread.Sleep(100);
            UdpSrvAgregator.Close(UdpReceiveData);
            Enabled = false;
        }

        private void Thr_VTO_Pooling()
        {
            // Enabled is true only while this loop is running.
            Enabled = true;
            while (!mStop)
            {
                ThrVTOPoolingDo(null);
                waitPooling.WaitOne(100, false);
            }
            Enabled = false;
        }


        private void ThrVTOPoolingDo(object StateObj)
        {
            if (SleepProess)
                return;
            // Once a client is found in a call state between IN_CALL_RCV and CONVERSATION_RESPONSE
            // (by enum order), its number is passed to it and to every client after it in this
            // pass. Example: with clients A, B and C and B in a call, A gets -1 while B and C get
            // B's number.
            var mvIntercomNumVTO=-1;
            // Iterates a copy, so clients added or removed on another thread don't change the
            // enumeration under way.
            foreach (var vto in cliVTOList.ToArray())
            {
                var st = vto.GetCallState();
                if (st>= STAN_CALL.IN_CALL_RCV && st<= STAN_CALL.CONVERSATION_RESPONSE)
                {
                    mvIntercomNumVTO = vto.NumTelVTO;
                }
                vto.Pool(ref cesqPreReg, ref cesqReg, ref cesqPool, mvIntercomNumVTO);
            }
        }

        private void UdpReceiveData(IPEndPoint localEp, int len, byte[] data)
        {
            ParseRcvBuf(data, len, localEp.Port);
            // Wakes the poll loop so the client can react to the data at once.
            waitPooling.Set();
        }

        private void CloseClientsVTO()
        {
            foreach (var cli in cliVTOList)
            {
                cli.Stop();
            }
            cliVTOList.Clear();
        }


        private void ParseRcvBuf(byte[] buf, int len, int port)
        {
            byte[] HdrExport;
            string strXML;
            RcvBuf.Parse2Hdr_and_Data(port, buf, len, out HdrExport, out strXML);
            // A null XML part marks a header-only frame, which is routed by its sequence number
            // instead of being offered to all clients.
            if (strXML == null)
            {
                DekodeRcvHDR(HdrExport);
                return;
            }
            var prs = new XML_Parser();
            var vts = prs.Parse(strXML);
            DekodeRcvClass(vts, HdrExport);
        }

        private void DekodeRcvHDR(byte[] hdr)
        {
            // Only headers starting with 0xee are routed. Bytes 22 and 23 form the sequence number
            // high byte first: 0x01, 0x02 gives 258.
            if (hdr[0] != 0xee) return;
            int iCESQ_POOL = hdr[23];
            iCESQ_POOL += hdr[22]*256;
            ReRcvToVTOBy_CSEQ_Pool(iCESQ_POOL, hdr);
        }

        private void DekodeRcvClass(vt_msg vts, byte[] hdr)
        {
            if (vts == null) return;
            foreach (var vto in cliVTOList.ToArray())
            {
                vto.DekodeRcvClassInVTO(vts, hdr);
            }
        }

        private void ReRcvToVTOBy_CSEQ_Pool(int cseqPool, byte[] hdr)
        {
            foreach (var vto in cliVTOList.ToArray())
            {
                if (vto.CesqPool == cseqPool)
                {
                    vto.DekodeRcvClassInVTO(null, hdr);
                    // Only the first client with a matching CesqPool receives the frame.
                    break;
                }
            }
        }
        public void Answer(int numVTO)
        {
            // numVTO and the new state are passed to every client in the list, then polling is
            // woken to act on it.
            foreach (var vto in cliVTOList)
                vto.SetCallState(numVTO, STAN_CALL.ANSWER);
            waitPooling.Set();
        }

        public void HangUP(int numVTO)
        {
            foreach (var vto in cliVTOList)
                vto.SetCallState(numVTO, STAN_CALL.HANGUP_SEND);
            waitPooling.Set();
        }

        public void Unlock(int numVTO)
        {
            foreach (var vto in cliVTOList)
                vto.SetCallState(numVTO, STAN_CALL.UNLOCK_DOOR);
            waitPooling.Set();
        }
    }
}
