/*
 * Runs one intercom panel session over UDP. A periodic Pool call drives a connection state machine
 * (preregister, register, keep-alive polling) and a call state machine, while DekodeRcvClassInVTO
 * feeds each received message into those same states. Frames are built by methods of the
 * PrepXMLSendBuf base and sent through send delegates set by the owner; while a delegate is null,
 * its frames are dropped. Init must run before Pool, because both machines read the VTO record
 * that Init stores. Call events reach registered routing handlers on background threads, and
 * SetCallState lets outside code answer, hang up or unlock.
 */
using System;
using OBNOTO_lib.UDP;
using OBNOTO_lib.UDP_Cli;
using System.Drawing;
using IntercomsXML;
using System.Threading;
using OBNOTO_lib.VT_Mngr;
using System.IO;using Const;

using OBNOTO_lib.ToolsVTO;
using System.Xml.Serialization;

using System.Diagnostics;

namespace OBNOTO_lib
{
    public class VTO_Client : PrepXMLSendBuf
    {
        /// <summary>
        /// Optional observer of the connection state. It is called on each StanConnect change and
        /// again from inside the version query callback when device info arrives.
        /// </summary>
        public delegate void DebugStateVTO_Delegate( STAN_CONNECT state );
        public DebugStateVTO_Delegate DebugStateVTO;

        /// <summary>
        /// Device info from the version query. It is reset to null at each preregister send and
        /// when a query starts, and is filled by the query callback.
        /// </summary>
        ToolsVTO.Classes.RootObject vtoInfo;
        public ToolsVTO.Classes.RootObject VtoInfo 
        {
            get { return vtoInfo; }
            set { vtoInfo = value; }
        }

        STAN_CONNECT stanConnect;
        /// <summary>
        /// Only a real change is logged and reported to DebugStateVTO; setting the same value does
        /// nothing visible. The setter is private, so outside code changes the state only through
        /// methods such as ChnTelnumOBNOTO.
        /// </summary>
        public STAN_CONNECT StanConnect
        {
            get { return stanConnect; }
            private set
            {
                if (stanConnect != value)
                {
                    SendDebugInfo( value );
                    Log.AddVTO( mRecVto.ipVTO, NumTelVTO, "StanConnect=" + value.ToString(), Color.MidnightBlue );
                }
                stanConnect = value;
            }
        }

        STAN_CALL stanCall;
        /// <summary>
        /// VtoWokeUpDoneProc fires on each real change, before the new value is stored. A handler
        /// that reads GetCallState at that moment still sees the old state.
        /// </summary>
        STAN_CALL StanCall
        {
            get { return stanCall; }
            set
            {
                if ( stanCall != value )
                {
                    VtoWokeUpDoneFunc();
                }
                stanCall = value;
            }
        }

        /// <summary>
        /// Sequence number of the last preregister sent. A processRequest reply is accepted only
        /// when its cseq equals this value, so replies to earlier resends are ignored.
        /// </summary>
        int CesqPreReg
        {
            get;
            set;
        }

        /// <summary>
        /// Sequence number of the last register sent. An attachFileControl reply must carry the
        /// same cseq to be accepted.
        /// </summary>
        int CesqReg
        {
            get;
            set;
        }


        /// <summary>
        /// Sequence number of the last keep-alive poll. Outside code can read it but not change it.
        /// </summary>
        public int CesqPool
        {
            get;
            private set;
        }

        /// <summary>
        /// Return code from the latest reply that carried one, parsed in WeryfikacjaRetCode.
        /// </summary>
        int RetCode
        {
            get;
            set;
        }
        public string DescriptionVTO 
        { 
            get;
            set;
        }

        public string IP_VTO
        {
            get { return mIP_VTO;  }
        }

        /// <summary>
        /// These fields are Environment.TickCount stamps in milliseconds, compared as unsigned
        /// differences, and all of them start at 0.
        /// </summary>
        long lastPreReg ;
        long lastReg;
        /// <summary>
        /// Time the last keep-alive poll was sent; it spaces the polls in SendFramePolling.
        /// </summary>
        long lastTestCntr;
        /// <summary>
        /// Time of the last accepted message. While it is 0, nothing has arrived yet and
        /// SendFramePolling does not start its silence timeout.
        /// </summary>
        long lastRcvPool;
        long lastCallResp;  //ostatni czas ramki wysyłanej przez VTO podczs komunikacji
        long callBegin;     //czas legniec najązania

        /// <summary>
        /// The cseq of the latest answerControl (taken only when positive) or control80211 message.
        /// Every outgoing call frame reuses it.
        /// </summary>
        int lastCSeq;
        string rcvTimeValue;
        /// <summary>
        /// Header bytes 12 to 19 of an answerControl received while ringing, written as 16 hex
        /// characters; for example, bytes 0A 00 … become "0A00…". It is sent back in the
        /// incoming-call poll response.
        /// </summary>
        string magicNum;

        /// <summary>
        /// Must run before Pool. It stores the panel record and both addresses, and also writes the
        /// OBNOTO address into the record passed in. It does not touch the state machines.
        /// </summary>
        public void Init( RecVTO recVto, int telnumOBNOTO, string ipTELDEVIA )
        {
            lastRcvPool = 0;
            mRecVto = recVto;
            mMacOBNOTO = recVto.macOBNOTO;
            mTelnumOBNOTO = telnumOBNOTO;

            mIP_VTO = recVto.ipVTO;
            mIP_OBNOTO = ipTELDEVIA;
            recVto.ipOBNOTO = mIP_OBNOTO;

        }

        /// <summary>
        /// A different number forces RECONNECT, which the next Pool turns into START, so
        /// registration begins again. Passing the same number does nothing.
        /// </summary>
        internal void ChnTelnumOBNOTO( int telnumOBNOTO )
        {
            if ( mTelnumOBNOTO != telnumOBNOTO )
            {
                mTelnumOBNOTO = telnumOBNOTO;
                StanConnect = STAN_CONNECT.RECONNECT;
            }
        }

        public RecVTO RecVTO()
        {
            return mRecVto;
        }

        void SendDebugInfo( STAN_CONNECT st )
        {
            if ( DebugStateVTO != null )
            {
                DebugStateVTO( st );
            }

        }

        /// <summary>
        /// Set by the owner. It is raised on every StanCall change and in the finally block of
        /// every SetCallState call, including calls that change nothing.
        /// </summary>
        internal VTOWokeUpDone_Delegate VtoWokeUpDoneProc;
        void VtoWokeUpDoneFunc()
        {
            if ( VtoWokeUpDoneProc != null )
            {
                VtoWokeUpDoneProc();
            }
        }


        /// <summary>
        /// Multicast list of panel handlers. Each event passes through IntercomServerState before
        /// these handlers see it.
        /// </summary>
        StateRouting_Delegate StateRoutingCli_Proc;

        /// <summary>
        /// Delegates combine without checks, so a handler registered twice runs twice for each
        /// event.
        /// </summary>
        public void RegisterIntercomPanelToVTOCli( StateRouting_Delegate callObnotoRoutFrDelegate )
        {
            StateRoutingCli_Proc += callObnotoRoutFrDelegate;
        }
        public void UnRegisterIntercomPanelFromVTOCli( StateRouting_Delegate callObnotoRoutFrDelegate )
        {
            if ( StateRoutingCli_Proc != null )
            {
                StateRoutingCli_Proc -= callObnotoRoutFrDelegate;
            }
        }

        /// <summary>
        /// A single server-side handler. It receives the same frame after the client handlers,
        /// without the count update.
        /// </summary>
        public StateRouting_Delegate StateRoutingSrv_Proc;

        /// <summary>
        /// PREREGISTER goes out through P16801. Every other frame in this class goes through
        /// P16803. All frames go to port 13801.
        /// </summary>
        public SendUDP_VTO_Delegate SendUDP_VTO_Proc_P16801;
        public SendUDP_VTO_Delegate SendUDP_VTO_Proc_P16802;
        public SendUDP_VTO_Delegate SendUDP_VTO_Proc_P16803;

        public RecVTO GetRecVto()
        {
          return mRecVto;  
        }
        internal void Stop()
        {
        }

        /// <summary>
        /// Each call runs one step of the connection machine, then one step of the call machine.
        /// The three counters belong to the caller and are passed by reference, so each increment
        /// made here stays in the caller's variables; it is also copied into the matching property
        /// for reply matching. A disabled record does nothing and leaves both states as they are.
        /// </summary>
        public void Pool( ref int cesqPreReg, ref int cesqReg, ref int cesqPool, int numVTOinCallNow )
        {
            if ( !mRecVto.enable )
            {
                return;
            }

            PoolVTOState( ref cesqPreReg, ref cesqReg, ref cesqPool );
            PoolVTOCallState( numVTOinCallNow );
        }

        /// <summary>
        /// Runs the version query on a new foreground thread, so Pool is not blocked by its waits.
        /// </summary>
        void StartGetVtoVer()
        {
            vtoInfo = null;
            if ( OBNOTO_lib.ToolsVTO.GetVtoVer.lockSend == null )
                OBNOTO_lib.ToolsVTO.GetVtoVer.lockSend = new object();
            new Thread( GetSwVer ).Start();   
        }

        private void GetSwVer()
        {
            // The lock object is static on GetVtoVer and shared by all clients, so only one
            // version query runs at a time.
            lock ( ToolsVTO.GetVtoVer.lockSend )
            {

                AutoResetEvent udpWait = new AutoResetEvent( false );
                // Stores the reply, even a null one, and wakes the waiting loop. A non-null reply
                // reports the current state again so the observer can show the new info.
                OBNOTO_lib.ToolsVTO.GetVtoVer.RcvObject_Delegate findVtoInParserClass = delegate(
                        OBNOTO_lib.ToolsVTO.Classes.RootObject o )
                {
                    vtoInfo = o;
                    if ( o != null )
                    {
                        SendDebugInfo( StanConnect );
                    }
                    udpWait.Set();
                };

                // Makes up to five tries with a one-second wait each, about 5 s at most, and stops
                // as soon as a reply has filled vtoInfo. Each try uses a new GetVtoVer object.
                for ( int ii = 0; ii < 5; ii++ )
                {
                    OBNOTO_lib.ToolsVTO.GetVtoVer find = new OBNOTO_lib.ToolsVTO.GetVtoVer( );
                    string ipVTO = mIP_VTO;
                    find.SendDeviceInfo( ipVTO, findVtoInParserClass );
                    udpWait.WaitOne( 1000, false );
                    if ( vtoInfo != null )
                    {
                        break;
                    }
                }
                udpWait.Close();
            }
        }

        /// <summary>
        /// Takes at most one step per call. The normal path is START, SEND_PREREGISTER (repeated),
        /// RCV_PREREGISTER_OK, SEND_REGISTER (repeated), RCV_REGISTER_OK, LOOKING_POOL_CNTR,
        /// POOL_CNTR_OK and WORKS. The RCV_ states and POOL_CNTR_OK are set by DekodeRcvClassInVTO
        /// when replies arrive.
        /// </summary>
        private void PoolVTOState( ref int cesqPreReg, ref int cesqReg, ref int cesqPool )
        {
            switch ( StanConnect )
            {
                case STAN_CONNECT.START:
                    {
                        StanConnect = STAN_CONNECT.SEND_PREREGISTER;
                        break;
                    }
                case STAN_CONNECT.SEND_PREREGISTER:
                    // Resends at most every 5 s until a reply arrives. The cast to uint makes a
                    // negative gap count as a large one. With lastPreReg still 0 and TickCount at
                    // 123456, the gap of 123456 passes, so the first preregister goes out at once.
                    if ( (uint)( Environment.TickCount - lastPreReg ) < 5000 )
                    {
                        break;
                    }
                    vtoInfo = null;
                    cesqPreReg++;
                    CesqPreReg = cesqPreReg;
                    SendUDP2VTO( SendUDP_VTO_Proc_P16801, mIP_VTO, PREREGISTER( CesqPreReg ), 13801 );
                    lastPreReg = Environment.TickCount;
                    break;
                case STAN_CONNECT.RCV_PREREGISTER_OK:
                    // The version query starts once per accepted preregister and runs while
                    // registration goes on.
                    StartGetVtoVer();
                    StanConnect = STAN_CONNECT.SEND_REGISTER;
                    break;
                case STAN_CONNECT.SEND_REGISTER:
                    // The register frame is resent at most every 5 s, like the preregister.
                    if ( (uint)( Environment.TickCount - lastReg ) < 5000 )
                    {
                        break;
                    }
                    cesqReg++;
                    CesqReg = cesqReg;
                    SendUDP2VTO( SendUDP_VTO_Proc_P16803, mIP_VTO, Register( CesqReg ), 13801 );
                    lastReg = Environment.TickCount;
                    break;
                case STAN_CONNECT.RCV_REGISTER_OK:
                    StanConnect = STAN_CONNECT.LOOKING_POOL_CNTR;
                    break;
                case STAN_CONNECT.LOOKING_POOL_CNTR:
                    SendFramePolling( ref cesqPool );
                    break;
                case STAN_CONNECT.POOL_CNTR_OK:
                    // Passes the session id taken from the register reply, together with the
                    // panel's last id and number, to RegOBNOTO_VTO before entering WORKS.
                    new RegOBNOTO_VTO().WriteSessionID( mRecVto.lastID, NumTelVTO, mRecVto.sessionID );
                    StanConnect = STAN_CONNECT.WORKS;
                    break;
                case STAN_CONNECT.WORKS:
                    // Keep-alive polling. SendFramePolling may switch the state to RECONNECT after
                    // long silence.
                    SendFramePolling( ref cesqPool );
                    break;
                case STAN_CONNECT.RVC_ERR:
                    // The 10 s are counted from the last preregister send. For example, an error
                    // reply 3 s after that send leaves about 7 s of waiting before START.
                    if ( (uint)( Environment.TickCount - lastPreReg ) < 10000 )
                    {
                        break;
                    }
                    StanConnect = STAN_CONNECT.START;
                    break;
                case STAN_CONNECT.RECONNECT:
                    StanConnect = STAN_CONNECT.START;
                    break;
                case STAN_CONNECT.LOST_FRAME:
                    // Pool takes no step here. The state changes only through message handling or
                    // ChnTelnumOBNOTO.
                    break;
            }

        }


        /// <summary>
        /// Builds the routing frame from the record, the outgoing call id and the last received
        /// call message, as they are when this thread runs. IntercomServerState.UpdateIntercomState
        /// is called only when at least one client handler is registered. The server handler then
        /// receives the same frame object.
        /// </summary>
        private void SendByThreadProc( IntercomCmd intercomCmd )
        {
            OBNOTORoutFR obnoToRoutFR = new OBNOTORoutFR( )
                                    {
                                        numVTO = mRecVto.telNumVTO,
                                        macVTO = mRecVto.macVTO,
                                        vtoName = mRecVto.name,
                                        callID = CallIdAnswerTx,
                                        cmd = intercomCmd,
                                        obj = vtsLast
                                    };
            if ( StateRoutingCli_Proc != null )
            {
                obnoToRoutFR.count = IntercomServerState.UpdateIntercomState( obnoToRoutFR );
                StateRoutingCli_Proc( obnoToRoutFR );
            }

            if ( StateRoutingSrv_Proc != null )
            {
                StateRoutingSrv_Proc( obnoToRoutFR );
            }
        }


        /// <summary>
        /// Each event runs on its own background thread. The caller never waits on handlers, events
        /// from consecutive calls may reach handlers in any order, and these threads do not keep
        /// the process alive.
        /// </summary>
        public void StateRoutingSender( IntercomCmd intercomCmd )
        {
            Thread thTh = new Thread( ( ) => SendByThreadProc( intercomCmd ) ) { Name = "SendByThreadProc", IsBackground = true };
            thTh.Start();
        }

        /// <summary>
        /// Takes one step of the call machine per Pool tick. Any frame chosen into bb is sent once
        /// at the end through P16803. States driven by replies come from DekodeRcvClassInVTO;
        /// states driven by user actions come from SetCallState.
        /// </summary>
        private void PoolVTOCallState( int numVTOinCallNow )
        {
            byte[] bb = null;

            switch ( StanCall )
            {
                // An incoming call was accepted. The line is marked busy so a second call gets a
                // busy reply in the WAIT handling, the ring is answered and handlers are told
                // about the call.
                case STAN_CALL.IN_CALL_RCV:
                    StanCall = STAN_CALL.IN_CALL_RESPONSE;
                    CallLineBusy.SetBusyLine( NumTelVTO );
                    bb = CallResponse( lastCSeq, mRecVto.sessionID );
                    StateRoutingSender( IntercomCmd.InCall );

                    break;

                case STAN_CALL.IN_CALL_INCOMMING_POOLING:
                    // Replies with the magic number from the latest answerControl. The state then
                    // waits one tick in the _ANSW state before returning to IN_CALL_RESPONSE.
                    bb = InCommingCallResponsePooling( lastCSeq, mRecVto.sessionID, magicNum );
                    StanCall = STAN_CALL.IN_CALL_INCOMMING_POOLING_ANSW;
                    break;
                case STAN_CALL.IN_CALL_INCOMMING_POOLING_ANSW:
                    StanCall = STAN_CALL.IN_CALL_RESPONSE;
                    break;

                // Answers an answerControl that carried this call's id during the conversation,
                // then returns to CONVERSATION.
                case STAN_CALL.CONVERSATION_RESPONSE:
                    bb = CallResponsePooling( lastCSeq, mRecVto.sessionID );
                    StanCall = STAN_CALL.CONVERSATION;
                    break;

                // The VTO ended the call with control80211. The call is confirmed with a cancel
                // frame, handlers are notified, audio stops and the state goes idle.
                case STAN_CALL.END_COLL_A:
                    bb = CallCancel( lastCSeq, mRecVto.sessionID );
                    StateRoutingSender( IntercomCmd.CancelA );
                    StopRtsp();
                    StanCall = STAN_CALL.WAIT;
                    break;

                // Reached when the VTO confirms a hang-up or unlock with this call's id. Only
                // local cleanup happens here; no frame is sent.
                case STAN_CALL.CALL_CANCEL:
                    StateRoutingSender( IntercomCmd.HangUp );
                    ClearCallParams();
                    StanCall = STAN_CALL.WAIT;
                    break;

                case STAN_CALL.WAIT:
                    break;

                case STAN_CALL.HANGUP_RCV_WAIT:
                    StanCall = STAN_CALL.WAIT;
                    break;

                case STAN_CALL.IN_CALL_RESPONSE:
                case STAN_CALL.CONVERSATION:
                    // Every answerControl addressed to this OBNOTO refreshes lastCallResp, so more
                    // than 10 s of silence while ringing or talking ends the call. In CONVERSATION
                    // a talk-time limit also applies. MaxTalkTime is in seconds; for example, 120
                    // gives a 120000 ms cut-off counted from callBegin, which is set at answer.
                    if ( (uint)( Environment.TickCount - lastCallResp ) > 10000 )
                    {
                        // brak ramki we wspólpracy VTO ->> OBNOTO przez 10 sek czyści połącznie
                        bb = CallCancel( lastCSeq, mRecVto.sessionID );
                        // SetCallState runs the timeout cleanup at once: a TTL event, audio stop
                        // and WAIT. The cancel frame in bb is still sent below.
                        SetCallState( STAN_CALL.CALL_CANCEL_TIMEOUT );
                    }
                    else if ( StanCall != STAN_CALL.IN_CALL_RESPONSE )
                    {
                        // jeżeli trwa rozmowa aktywna to co przyjęty czas czyszczenia czyści lnię
                        if ( (uint)( Environment.TickCount - callBegin ) < TimersCalls.MaxTalkTime * 1000 )
                        {
                            break;
                        }
                        bb = CallCancel( lastCSeq, mRecVto.sessionID );
                        SetCallState( STAN_CALL.CALL_CANCEL_TIMEOUT );
                    }
                    break;


                case STAN_CALL.END_COLL_B:
                    break;

                case STAN_CALL.TIME_OUT:
                    break;

                default:
                    break;
            }

            if ( bb != null )
            {
                SendUDP2VTO( SendUDP_VTO_Proc_P16803, mIP_VTO, bb, 13801 );
            }
        }

        /// <summary>
        /// Releases the line marked busy at IN_CALL_RCV and resets the stored call identifiers and
        /// header value.
        /// </summary>
        private void ClearCallParams()
        {
            CallLineBusy.ClearBusyLine( NumTelVTO );
            callIdAnswer        = 0;
            call_Hdr = 0;
            CallIdAnswerTx      = string.Empty;
        }
        /// <summary>
        /// Sends a poll every 30 s normally. Once a message has arrived and more than 60 s pass
        /// without another, polls speed up to every 5 s. Past 70 s the state drops to RECONNECT and
        /// false is returned. For example, with the last message 65 s ago and the last poll 6 s
        /// ago, a poll goes out now; at 71 s no poll is sent.
        /// </summary>
        private bool SendFramePolling(ref int cesqPool)
        {
            int delyTime = 30000;
            if ( lastRcvPool != 0 && (uint)( Environment.TickCount - lastRcvPool ) > ( 60000 ) )
            {

                if ( (uint)( Environment.TickCount - lastRcvPool ) > ( 70000 ) )
                {
                    StanConnect = OBNOTO_lib.STAN_CONNECT.RECONNECT;
                    return false;
                }
                delyTime = 5000;

            }
            if ((uint)(Environment.TickCount - lastTestCntr) < delyTime)
            {
                return true;
            }
            cesqPool++;
            CesqPool = cesqPool;
            byte[] ph = PoolHDR74( CesqPool, mRecVto.sessionID );
            SendUDP2VTO( SendUDP_VTO_Proc_P16803, mIP_VTO, ph, 13801 );
            lastTestCntr = Environment.TickCount;
            return true;
        }

        /// <summary>
        /// Returns the delegate's result. When no sender is set, it returns -1 and the frame is not
        /// sent.
        /// </summary>
        private int SendUDP2VTO(SendUDP_VTO_Delegate SendUDP_VTO_Metod, string ipDst, byte[] buf, int portDst)
        {
          if ( SendUDP_VTO_Metod != null )
          {
              return SendUDP_VTO_Metod(ipDst, buf, portDst);
          }
          return -1;
        }
        #region Utils VTO

        /// <summary>
        /// Reads a big-endian 16-bit value from header bytes 26 and 27; for example, bytes 0x01 and
        /// 0x2C give 1*256 + 44 = 300. The header must be at least 28 bytes long.
        /// </summary>
        private int DekodeSessionID( byte[] hdr )
        {
            int sessionID = hdr[27];
            sessionID += hdr[26] * 256;
            return sessionID;
        }

        /// <summary>
        /// Uses the same decoding as DekodeSessionID, but stores the result in the record for later
        /// frames and logs it. It is called on the register reply.
        /// </summary>
        private void SetSessionID( byte[] hdr )
        {
            int sessionID = hdr[27];
            sessionID += hdr[26] * 256;

            mRecVto.sessionID = sessionID;
            Log.AddOBNOTO( "\r\n sessionID=" + mRecVto.sessionID.ToString() + "\r\n", Color.Black );
        }


        /// <summary>
        /// Accepts the message when it has no sender, or when the VTO device id is still unknown
        /// before the first preregister reply. Otherwise the sender's deviceid must contain the
        /// stored id as a substring.
        /// </summary>
        public bool CmprNumTel_VTO_2_OBNOTO( vt_msg vts )
        {
            if ( vts == null ) return (true);
            if ( vts.header.from == null ) return (true);
            if (device_idVTO == null) return (true);

            bool cmp = vts.header.from.deviceid.Contains(device_idVTO);
            return (cmp);
        }

       
        /// <summary>
        /// Entry point for each received frame. hdr is the raw header and vts the parsed message,
        /// or null for a header-only frame. It updates both state machines but sends only immediate
        /// replies (the control ack and the busy reply); other replies wait for Pool. It returns
        /// the message's method, or rcvControl for header-only frames and frames from other
        /// devices.
        /// </summary>
        internal METOHOD DekodeRcvClassInVTO( vt_msg vts, byte[] hdr )
        {
            int sessionID = DekodeSessionID( hdr );
            // A session id newer than the stored one is only logged, and the frame is still
            // processed. A zero on either side skips this check.
            if ( (sessionID > 0) && (mRecVto.sessionID > 0) && (sessionID > mRecVto.sessionID) )
            {
                Log.AddVTO(mRecVto.ipVTO, NumTelVTO, string.Format("----Incorec sessionID set={0} rcv={1}", mRecVto.sessionID, sessionID), Color.MidnightBlue);
            }
            string callIDrx = string.Empty;



            // A header-only frame counts as a poll reply. It completes the search in
            // LOOKING_POOL_CNTR, refreshes the timer in WORKS and is ignored in other states.
            if ( vts == null )
            {
                Log.AddVTO(mRecVto.ipVTO, NumTelVTO, "----Rcv Hdr", Color.MidnightBlue);
                switch ( StanConnect )
                {
                    case STAN_CONNECT.LOOKING_POOL_CNTR:
                        lastRcvPool = Environment.TickCount;
                        StanConnect = STAN_CONNECT.POOL_CNTR_OK;
                        break;
                    case STAN_CONNECT.WORKS:
                        lastRcvPool = Environment.TickCount;
                        break;
                    default:
                        break;
                }
                return METOHOD.rcvControl;
            }

            Log.AddVTO(mRecVto.ipVTO, NumTelVTO, "----Rcv Method=" + vts.header.method.ToString(), Color.MidnightBlue);


            // This runs before the sender check, so a message from another device can still update
            // retdescription.
            if ((vts.content != null) && (vts.content.retdescription != null))
            {
                retdescription = vts.content.retdescription;
            }

            if ( !CmprNumTel_VTO_2_OBNOTO( vts ) ) return METOHOD.rcvControl;


            // Any accepted message counts as a sign of life for SendFramePolling, not only poll
            // replies.
            lastRcvPool = Environment.TickCount;
            switch ( vts.header.method )
            {
                case METOHOD.processRequest:
                    {
                        // Only the reply to the latest preregister counts. A code other than 200
                        // switches the state to RVC_ERR inside WeryfikacjaRetCode.
                        if ( vts.header.cseq != CesqPreReg )
                        {
                            return vts.header.method;
                        }
                        if ( !WeryfikacjaRetCode( vts.content.retcode ) )
                        {
                            return vts.header.method;
                        }
                        // Learned here and used from then on: device_idVTO filters senders in
                        // CmprNumTel_VTO_2_OBNOTO, and device_idOBNOTO filters the recipients of
                        // control, answerControl and control80211 messages.
                        this.device_idOBNOTO = vts.content.deviceid;
                        this.device_idVTO = vts.content.vtoinfo.vto.deviceid;
                        NumTelVTO = vts.content.vtoinfo.vto.telnum;
                        if ( vts.content.telnum != null )
                        {
                            mTelnumOBNOTO_Reg = vts.content.telnum.Value;
                        }
                        StanConnect = STAN_CONNECT.RCV_PREREGISTER_OK;

                        break;
                    }
                case METOHOD.configGet:
                    {
                        rcvTimeValue = vts.content.TimeValue;
                        break;
                    }


                case METOHOD.attachFileControl:
                    if ( vts.header.cseq != CesqReg )
                    {
                        return vts.header.method;
                    }
                    if ( !WeryfikacjaRetCode( vts.content.retcode ) )
                    {
                        return vts.header.method;
                    }
                    // The port and the session id from the register reply are kept for later
                    // frames.
                    port     = int.Parse( vts.content.port );

                    SetSessionID( hdr );
                    // When the matched register cseq is above 1, the state goes straight to
                    // POOL_CNTR_OK and skips the poll search. At exactly 1 it goes through
                    // RCV_REGISTER_OK and LOOKING_POOL_CNTR.
                    if ( CesqReg > 1 )
                    {
                        StanConnect = STAN_CONNECT.POOL_CNTR_OK;
                    }
                    else
                    {
                        StanConnect = STAN_CONNECT.RCV_REGISTER_OK;
                    }
                    break;

                case METOHOD.control:
                    {
                        if ( vts.header.to.deviceid != device_idOBNOTO )
                            break;

                        // Control messages for this OBNOTO are acknowledged at once rather than on
                        // the next Pool tick.
                        byte[] ack = SendControl( vts, hdr );
                        SendUDP2VTO( SendUDP_VTO_Proc_P16803, mIP_VTO, ack, 13801 );
                        break;
                    }


                case METOHOD.answerControl:
                    {

                        if ( vts.header.to.deviceid != device_idOBNOTO )
                            break;
                        // Any answerControl for this OBNOTO refreshes the silence timer, even when
                        // the current state ignores it.
                        lastCallResp = Environment.TickCount;
                        // Any exception in this block, such as from ulong.Parse, is caught and
                        // ignored, and the method still returns the message's method.
                        try
                        {
                            if ( vts.header.cseq > 0 )
                            {
                                lastCSeq = (int)vts.header.cseq;
                            }

                            callIDrx = vts.header.callid;
                            byte[] mBuf = new byte[8];
                                    // Each branch either sets a state for Pool to act on or
                                    // returns. Several branches continue into the WAIT handling
                                    // through goto.
                                    switch ( StanCall )
                                    {
                                        case STAN_CALL.IN_CALL_RESPONSE:
                                            Array.Copy( hdr, 12, mBuf, 0, 8 );
                                            magicNum = BitConverter.ToString( mBuf ).Replace("-", "");
                                            StanCall = STAN_CALL.IN_CALL_INCOMMING_POOLING;
                                            return vts.header.method;
                                        case STAN_CALL.CONVERSATION:
                                            // Only a message carrying this call's id moves the
                                            // conversation on.
                                            if ( callIDrx == CallIdAnswerTx )
                                            {
                                                StanCall = STAN_CALL.CONVERSATION_RESPONSE;
                                            }
                                            return vts.header.method;

                                        case STAN_CALL.HANGUP_SEND_IN_CONVERSATION_RESPONSE_WAIT:
                                            // The action text must match exactly to end the wait.
                                            // Whatever the text, handling then continues with the
                                            // WAIT branch.
                                            if ( vts.header.action == "vto to obnoto Bye response" )
                                            {
                                                StanCall = STAN_CALL.WAIT;
                                            }
                                            goto case STAN_CALL.WAIT;

                                        case STAN_CALL.HANGUP_RCV_WAIT:
                                        case STAN_CALL.UNLOCK_DOOR:
                                            // A matching call id confirms the hang-up or unlock.
                                            // Any other id is treated like a new call in the WAIT
                                            // branch.
                                            if ( callIDrx == CallIdAnswerTx )
                                            {
                                                StanCall = STAN_CALL.CALL_CANCEL;
                                                return vts.header.method;
                                            }
                                            goto case STAN_CALL.WAIT;

                                        // Nothing is done until Pool has finished the VTO-side
                                        // cancel.
                                        case STAN_CALL.END_COLL_A:
                                            {
                                                return vts.header.method;
                                            }

                                        case STAN_CALL.IN_CALL_INCOMMING_POOLING:
                                            {
                                                Array.Copy( hdr, 12, mBuf, 0, 8 );
                                                magicNum = BitConverter.ToString( mBuf ).Replace( "-", "" );
                                            }
                                            goto case STAN_CALL.WAIT;
                                        default:
                                            return vts.header.method;

                                        case STAN_CALL.WAIT:

                                            {
                                                // For example, the 12-character id "991234567890"
                                                // becomes 1234567890, and shorter ids are parsed
                                                // whole. A non-numeric tail throws and ends up in
                                                // the catch below.
                                                string ss = callIDrx;                               //   wziecie ostatnich 10 znaków  z numeru dzownionego pod adresem vlocal
                                                int s0 = callIDrx.Length;
                                                if ( s0 > 10 )
                                                {
                                                    ss = callIDrx.Substring( s0 - 10, 10 );
                                                }

                                                ulong callIdInComing = ulong.Parse( ss );     //   wziecie ostatnich 10 znaków  z numeru dzownionego pod adresem vlocal
                                                // While the line is busy, a busy reply with the
                                                // incoming cseq goes out at once and the state stays
                                                // WAIT.
                                                if ( CallLineBusy.IsBusyLine( NumTelVTO ) )
                                                {
                                                    byte[] send = SendBusyControl( (int)vts.header.cseq, mRecVto.sessionID,
                                                        callIdInComing );
                                                    SendUDP2VTO( SendUDP_VTO_Proc_P16803, mIP_VTO, send, 13801 );
                                                    StanCall = STAN_CALL.WAIT;
                                                    break;
                                                }

                                                // The field is set through the type name, so it is
                                                // static and shared by all clients.
                                                PrepXMLSendBuf.callIdInComming = callIdInComing;            //  stan incomming call wymiana ramek tel numbers vlocal, filelocal, ports
                                                // Header bytes 6 and 7 are read as a big-endian
                                                // value; for example, 0x00 and 0x05 give 5.
                                                call_Hdr = hdr[6] * 256 + hdr[7];
                                                if ( vts.content != null )
                                                {
                                                    vtsLast = vts;
                                                }
                                                // A message without content does not start a call.
                                                if ( vts.content == null )
                                                    return vts.header.method;


                                                // Audio parameters are read only when audiosend is
                                                // present; otherwise the earlier values stay.
                                                if ( vts.content != null && vts.content.audiosend != null )
                                                {
                                                    audioEncoding = vts.content.audiosend.encoding;
                                                    audioSendPort = vts.content.audiosend.port;
                                                    audioRcvPort = vts.content.audioreceive.port;
                                                }

                                                // Pool answers the ring on its next tick.
                                                StanCall = STAN_CALL.IN_CALL_RCV;
                                            }
                                            break;
                                    }
                        }
                        catch ( Exception )
                        {
                        }
                        break;
                    }

                case METOHOD.control80211:
                    // This is the VTO ending the call. It takes effect only for this OBNOTO and
                    // this call's id.
                    if ( vts.header.to.deviceid == device_idOBNOTO )
                    {
                        callIDrx = vts.header.callid;

                        if ( callIDrx == CallIdAnswerTx )
                        {
                            lastCSeq = (int)vts.header.cseq;
                            StanCall = STAN_CALL.END_COLL_A;
                        }
                    }
                    break;

                default:
                    break;
            }
            return vts.header.method;
        }


        /// <summary>
        /// A missing retcode counts as success. Any code other than 200 sets RVC_ERR, which makes
        /// PoolVTOState wait 10 s and then restart registration.
        /// </summary>
        bool WeryfikacjaRetCode( string retCodeTx )
        {
            if ( retCodeTx == null )
            {
                return true;
            }
            RetCode = int.Parse( retCodeTx );
            if (RetCode == 200)
            {
                return true;
            }
            StanConnect = STAN_CONNECT.RVC_ERR;
            return false;
        }
        #endregion

        /// <summary>
        /// A request for another panel number returns false without calling VtoWokeUpDoneProc.
        /// Otherwise the request is passed to the overload below.
        /// </summary>
        public bool SetCallState( int numTelVTO, STAN_CALL stan )
        {
            if ( NumTelVTO != numTelVTO )
                return false;

            return SetCallState( stan );
        }

        /// <summary>
        /// Applies a requested transition. A request that does not fit the current state returns
        /// true with nothing changed. The finally block notifies VtoWokeUpDoneProc on every path.
        /// Values not handled in the switch, such as WAIT, are stored as given.
        /// </summary>
        public bool SetCallState( STAN_CALL stan )
        {
            byte[] ttt = null;
		
            try
            { 
            switch ( stan )
            {
                case STAN_CALL.ANSWER:
                    {
                        // An answer is possible only while ringing, in IN_CALL_RESPONSE.
                        switch (StanCall)
                        {
                            case STAN_CALL.IN_CALL_RESPONSE:
                                ttt = CallAnswer(lastCSeq, mRecVto.sessionID);
                                // callBegin starts the talk-time limit checked in
                                // PoolVTOCallState.
                                callBegin = Environment.TickCount;
                                StateRoutingSender(IntercomCmd.Answer);
                                stan = STAN_CALL.CONVERSATION;
                                StartRTPAudioSender();
                                break;

                            default:
                                return true;
                        }
                    }
                    break;

                case STAN_CALL.HANGUP_SEND:
                    {
                        switch ( StanCall )
                        {
                            // Hang-up while ringing. ttt stays set, so the same hang-up frame is
                            // sent here and again after the state change below, two sends in all.
                            case STAN_CALL.IN_CALL_INCOMMING_POOLING:
                            case STAN_CALL.IN_CALL_INCOMMING_POOLING_ANSW:
                            case STAN_CALL.IN_CALL_RESPONSE:
                                ttt = CallHangUp( lastCSeq, mRecVto.sessionID );
                                SendUDP2VTO( SendUDP_VTO_Proc_P16803, mIP_VTO, ttt, 13801 );         // rezygnacja (kilka razy)
                                StateRoutingSender( IntercomCmd.CancelB );
                                ClearCallParams();
                                stan = STAN_CALL.HANGUP_RCV_WAIT;
                                break;

                            // Hang-up during a conversation. A bye request is sent, and the state
                            // then waits for the bye response in the answerControl handling.
                            case STAN_CALL.CONVERSATION:
                            case STAN_CALL.HANGUP_SEND_IN_CONVERSATION:
                            case STAN_CALL.HANGUP_SEND_IN_CONVERSATION_RESPONSE_WAIT:
                            case STAN_CALL.CALL_CANCEL_TIMEOUT:
                                ttt = CallBeyRequest( lastCSeq, mRecVto.sessionID );
                                StateRoutingSender( IntercomCmd.TTL );
                                StopRtsp();
                                stan = STAN_CALL.HANGUP_SEND_IN_CONVERSATION_RESPONSE_WAIT;
                                break;

                            default:
                                return true;
                        }
                    }
                    break;

                case STAN_CALL.HANGUP_RCV_WAIT:
                    {
                        break;
                    }

                 // A hang-up frame is sent and the state becomes BUSY_NOW, for which
                 // PoolVTOCallState takes no step.
                 case STAN_CALL.BUSY_NOW:
                    {
                        ttt = CallHangUp(lastCSeq, mRecVto.sessionID);
                        break;
                    }

                // Ends the call locally after the silence or talk-time limit, and the state
                // settles in WAIT.
                case STAN_CALL.CALL_CANCEL_TIMEOUT:
                    {
                        StateRoutingSender( IntercomCmd.TTL );
                        StopRtsp();
                        stan = STAN_CALL.WAIT;
                        break;
                    }

                // Starts an external program on its own thread, with the VTO address first and the
                // OBNOTO address second as arguments. Handlers are notified and StanCall stays as
                // it was.
                case STAN_CALL.UNLOCK_DOOR:
                    {
                        new Thread( delegate( )
                        {
                            Process aa = new Process();
                            string para = string.Format("{1} {0}",  mRecVto.ipOBNOTO, mRecVto.ipVTO);
                            aa.StartInfo = new ProcessStartInfo("NANDFlash\\TELDEVIA\\ulckdr.exe", para);
                            aa.Start();
                            aa.Dispose();
                        } ).Start();

                        StateRoutingSender( IntercomCmd.UnLock );
                        return true;
                    }
            }

            // The state is stored before the frame is sent.
            StanCall = stan;

            if ( ttt != null )
            {
                SendUDP2VTO( SendUDP_VTO_Proc_P16803, mIP_VTO, ttt, 13801 );
                Thread.Sleep(5);        // poczekaj na send bufor 
            }

            return true;
            }
            finally
            {
                VtoWokeUpDoneFunc();
            }
        }



        /// <summary>
        /// Clears the call identifiers and stops the audio sender.
        /// </summary>
        private void StopRtsp()
        {
            ClearCallParams();
            StopRTPAudioSender();
        }

        internal STAN_CALL GetCallState()
        {
            return StanCall;
        }

        /// <summary>
        /// At most one audio sender exists per client; it is null when idle.
        /// </summary>
        RTPAudioSender RTPAudioSender  = null;
        /// <summary>
        /// An answer while a sender already exists does nothing. Start receives the VTO address,
        /// 20000 and the talk-time limit.
        /// </summary>
        void StartRTPAudioSender()
        {
            if ( RTPAudioSender != null )
            {
                return;
            }
            RTPAudioSender = new RTPAudioSender();
            RTPAudioSender.Start( IP_VTO, 20000, TimersCalls.MaxTalkTime );
        }
        /// <summary>
        /// Setting the field to null after Stop lets the next answer create a new sender.
        /// </summary>
        void StopRTPAudioSender()
        {
            if ( RTPAudioSender == null )
            {
                return;
            }
            RTPAudioSender.Stop();
            RTPAudioSender = null;
        }

    }
}
