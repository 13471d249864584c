/*
 * Declares the shared types of the OBNOTO library: names for the UDP send paths, the two state
 * machines that VTO_Client steps through (STAN_CONNECT for registration and keep-alive, STAN_CALL
 * for calls), and the delegate types used for logging, sending UDP frames and passing routed
 * commands.
 */
using System.Drawing;
using System.Net.NetworkInformation;
using TCP_Cli_Intercom;
using Const;
using OBNOTO_lib.VT_Mngr;
using System.Xml.Schema;
using CodeBetter.Json;
using OBNOTO_lib.UDP;


using IntercomsXML;



namespace OBNOTO_lib
{
    /// <summary>
    /// VTO_Client holds one SendUDP_VTO_Delegate for each of these names.
    /// </summary>
    public enum SRC_PORTS_UDP      // cammon
    {
        P16801,     //output ! 13801
        P16803,     //output ! 13801
        P16802     //in
    }


    /// <summary>
    /// The order follows the registration path in VTO_Client.PoolVTOState. START is 0, so a new
    /// client begins there.
    /// </summary>
    public enum STAN_CONNECT            // cammon      
    {
        START,
        SEND_PREREGISTER,
        RCV_PREREGISTER_OK,
        SEND_REGISTER,
        RCV_REGISTER_OK,
        LOOKING_POOL_CNTR,
        POOL_CNTR_OK,
        WORKS,
        LOST_FRAME,
        RECONNECT,
        /// <summary>
        /// Set when a reply carries a return code other than 200. PoolVTOState then waits 10 s from
        /// the last preregister before going back to START.
        /// </summary>
        RVC_ERR
    }

    public enum STAN_CALL           // cammon    
    {
        /// <summary>
        /// WAIT is 0, so an unset STAN_CALL field means there is no call.
        /// </summary>
        WAIT = 0,                                       //StanCall
        IN_CALL_RCV,                                    //StanCall
        IN_CALL_INCOMMING_POOLING,                      //StanCall
        IN_CALL_INCOMMING_POOLING_ANSW,   //StanCall incomming calls
        IN_CALL_RESPONSE,                               //StanCall
        ANSWER,                                         //StanCall
        CONVERSATION,                                   //StanCall
        CONVERSATION_RESPONSE,                          //StanCall
        HANGUP_SEND,                                    //StanCall
        HANGUP_RCV_WAIT,                                //StanCall
        BUSY_NOW,
        HANGUP_SEND_IN_CONVERSATION,
        HANGUP_SEND_IN_CONVERSATION_RESPONSE_WAIT,
        CALL_CANCEL,
        CALL_CANCEL_TIMEOUT,
        END_COLL_A,                                     //StanCall
        END_COLL_B,                                     //StanCall
        TIME_OUT,
        UNLOCK_DOOR,
        NON,
        BREAK
    }

    /// <summary>
    /// VTO_Client raises this on every real change of its call state and after every SetCallState
    /// request.
    /// </summary>
    public delegate void VTOWokeUpDone_Delegate();

    public struct NoOBNOTOType
    {
        public int NoOBNOTO;
        public string NoOBNOTOStr;
        public IntercomPanelType IntercomPanelType;
    }


    public delegate void LogOBNOTO_Delegate( string tx, Color color );
    public delegate void LogVTO_Delegate( string ipVTO, int numTelVTO, string tx, Color color );

    /// <summary>
    /// The int result is passed back to the caller. VTO_Client uses -1 in its place when no
    /// delegate is set.
    /// </summary>
    public delegate int SendUDP_VTO_Delegate(string ipDst, byte[] buf, int portDst);

    public delegate void Rcv_ProxyCmd_Delegate( OBNOTORoutFR cmd );

}
