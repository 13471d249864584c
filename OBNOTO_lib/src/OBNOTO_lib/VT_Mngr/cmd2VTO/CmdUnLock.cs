/*
 * Runs a door-unlock exchange with the VTO over a TCP client on port 5000 as a state machine.
 * StarUnLock sets the first step and starts the client and a polling thread. Each poll sends the
 * request that follows the current reply state and switches to Wait. The receive handler parses
 * the JSON reply, stores realm, random and session, and advances the state by the reply id. It
 * also sets unLockWait, so the next poll runs at once rather than after five seconds.
 */
using System;
using System.Drawing;
using System.Threading;
using OBNOTO_lib.ToolsVTO.Classes;
using OBNOTO_lib.JSON;

namespace OBNOTO_lib.VT_Mngr.cmd2VTO
{
    public class CmdUnLock : JSON_UnLock_Parser
    {
        readonly TCP_Cli_Intercom.ClientSocket IPA_Cli_5000 = new TCP_Cli_Intercom.ClientSocket();
        const int PortUnLock = 5000;
        private VTOWokeUpDone_Delegate VtoWokeUpDoneProc;
        public void Init(RecVTO recVto) { Init(recVto.ipVTO, recVto.ipOBNOTO); }
        public void Init(string ipVTO, string ipOBNOTO)
        {
            this.ipVTO = ipVTO;
            this.ipOBNOTO = ipOBNOTO;
        }
        private UNLOCK_STATE UnlockState { get; set; }
        private long lastSend;
        AutoResetEvent unLockWait;
        void Start()
        {

            // Init must already have set ipVTO and ipOBNOTO; resetting lastSend here makes the
            // ten-second timeout count from the start.
            unLockWait = new AutoResetEvent(false);
            lastSend = Environment.TickCount;
            IPA_Cli_5000.ReciveBufProc += IPA_Cli_ReciveBuf;
            IPA_Cli_5000.Start(this.ipOBNOTO, this.ipVTO, PortUnLock);
            Thread thr = new Thread(ThrPoll);
            thr.Start();

        }
        internal void Stop()
        {
            if (!IPA_Cli_5000.Running)
                return;
            IPA_Cli_5000.Stop();
            IPA_Cli_5000.ReciveBufProc -= IPA_Cli_ReciveBuf;
        }
        void ThrPoll()
        {
            // Once the loop ends, the event is closed and cleared, and the receive handler checks
            // for null before signalling it.
            while (IPA_Cli_5000.Running)
            {
                this.Pool();
                unLockWait.WaitOne(5000);
            }
            if(unLockWait != null)
                unLockWait.Close();
            unLockWait = null;
        }
        void Pool()
        {
            // Ten seconds without a successful send ends the exchange: the state goes to Wait and
            // the client stops, so this pass sends nothing.
            if (Environment.TickCount - lastSend > 10000)
            {
                this.UnlockState = UNLOCK_STATE.Wait;
                this.Stop();
            }
            byte[] buffSend = null;
            Log.AddOBNOTO("UnlockState", this.UnlockState.ToString(), Color.DarkRed);
            // Each Rcv state means the previous reply has arrived, so the next request is built;
            // RcvLogOutResult ends the exchange and Wait sends nothing.
            switch (this.UnlockState)
            {
                case UNLOCK_STATE.SndHandShake:
                    {
                        buffSend = SndHandShake();
                        break;
                    }
                case UNLOCK_STATE.RcvHandShake:
                    buffSend = SndLoginToVTO();
                    break;
                case UNLOCK_STATE.RcvLogin:
                    buffSend = SndInfoAccesControl();
                    break;
                case UNLOCK_STATE.RcvInfoAccesControl:
                    buffSend = SndOpenDoorID4();
                    break;
                case UNLOCK_STATE.Rcv_OpenDoor_Result_ID_4:
                    buffSend = SndOpenDoorDestroy();
                    break;
                case UNLOCK_STATE.Rcv_OpenDoor_Destroy:
                    buffSend = SndLogOutToVTO();
                    break;
                case UNLOCK_STATE.RcvLogOutResult:
                    this.Stop();
                    break;
                case UNLOCK_STATE.Wait:
                    break;
            }
            if (buffSend == null)
                return;
            // Wait przed wysłaniem: odpowiedź może przyjść, zanim Send wróci
            UNLOCK_STATE sent = this.UnlockState;
            this.UnlockState = UNLOCK_STATE.Wait;
            if (!IPA_Cli_5000.Send(buffSend))
            {
                // A failed send restores the state, so the next poll tries the same request again;
                // lastSend is not updated, so repeated failures end in the timeout.
                this.UnlockState = sent;
                return;
            }
            this.lastSend = Environment.TickCount;
        }
        public void StarUnLock()
        {
            // A call made while the client is running is ignored.
            if (IPA_Cli_5000.Running)
                return;
            this.UnlockState = UNLOCK_STATE.SndHandShake;
            this.Start();
        }

        void IPA_Cli_ReciveBuf(byte[] buf, int l)
        {
            try
            {
                byte[] hdrRcv;
                string json;
                RcvBuf.Parse2Hdr_and_Data(
                PortUnLock, buf, l,
                out hdrRcv, out json);
                string s3 = Const.Tools.ByteArrayToHexString(hdrRcv, hdrRcv.Length);
                OBNOTO_lib.Log.AddOBNOTO("VTO rcv hdr", s3, System.Drawing.Color.DarkRed);
                // Frames without a JSON body are only logged; the finally block still wakes the
                // poll thread.
                if (string.IsNullOrEmpty(json))
                    return;
                OBNOTO_lib.JSON.JSON_UnLock_Parser jsonUnLockPars = new JSON.JSON_UnLock_Parser();
                OBNOTO_lib.Log.AddOBNOTO("VTO rcv jsn", json, System.Drawing.Color.Red);
                var rcvObj = jsonUnLockPars.Deserialize(json);
                if (rcvObj == null)
                    return;

                // Empty realm or random values do not overwrite values stored from earlier
                // replies.
                if (rcvObj.@params != null)
                {
                    if (!string.IsNullOrEmpty(rcvObj.@params.realm))
                        realm = rcvObj.@params.realm;
                    if (!string.IsNullOrEmpty(rcvObj.@params.random))
                        random = rcvObj.@params.random;
                }

                if (rcvObj.session != null)
                    rcvSession = rcvObj.session.Value;

                // An unknown id leaves the state unchanged, which is Wait after a send, so only
                // the timeout ends that case.
                switch (rcvObj.id)
                {
                    case (int)STEP.HANDSHAKE_ID1:
                        this.UnlockState = UNLOCK_STATE.RcvHandShake;
                        break;
                    case (int)STEP.LogToVTO_ID2:
                        this.UnlockState = UNLOCK_STATE.RcvLogin;
                        break;
                    case (int)STEP.InfoAccesControl_ID3:
                        this.UnlockState = UNLOCK_STATE.RcvInfoAccesControl;
                        if (rcvObj.result != null)
                        {
                            int v = 0;
                            string rStr = (string)rcvObj.result;
                            // result is cast straight to string; a value that BigEndian.TryParse
                            // rejects leaves rcvObject as it was.
                            if (BigEndian.TryParse(rStr, out v))
                                rcvObject = v;
                        }
                        break;
                    case (int)STEP.OpenDoor_Result_ID4:
                        this.UnlockState = UNLOCK_STATE.Rcv_OpenDoor_Result_ID_4;
                        break;
                    case (int)STEP.OpenDoor_Destory_ID5:
                        this.UnlockState = UNLOCK_STATE.Rcv_OpenDoor_Destroy;
                        break;
                    case (int)STEP.LogOutToVTO_ID6:
                        this.UnlockState = UNLOCK_STATE.RcvLogOutResult;
                        break;
                }

            }
            finally
            {
                // Signalled whatever the outcome, exceptions included, so the poll thread rechecks
                // the state without waiting out the five seconds.
                if (unLockWait != null)
                    unLockWait.Set();
                if (VtoWokeUpDoneProc != null)
                    VtoWokeUpDoneProc();
            }
        }

    }
}
