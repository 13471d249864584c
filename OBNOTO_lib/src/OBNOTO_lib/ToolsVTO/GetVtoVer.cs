/*
 * Sends a JSON DHDiscover.search request with an empty mac to port 37810 of the given address. The
 * first reply is deserialized to RootObject and handed to the caller's delegate. Each call creates
 * a new UDP_Srv initialised with that port. Its receive callback splits the reply into header and
 * JSON, calls the delegate held in the RcvObject field, then detaches itself and closes the
 * socket. The field is shared, so a second call made before a reply arrives replaces the callback
 * used by both.
 */
using System;
using OBNOTO_lib.UDP;
//--------------------
using OBNOTO_lib.JSON;
using OBNOTO_lib.ToolsVTO.Classes;

namespace OBNOTO_lib.ToolsVTO
{
    public class GetVtoVer : JSON_Prepare
    {
        const int SearchDstPort = 37810;
        internal static object lockSend;

        private RcvObject_Delegate RcvObject;
        void Send(UDP.UdpSrvBase udpSrv, string ip, byte[] buff, int port)
        {
            if (udpSrv != null)
                udpSrv.Send(ip, buff, port);
        }
        public void SendDeviceInfo(string ip, RcvObject_Delegate rcvObject)
        {
            RcvObject = rcvObject;
            OBNOTO_lib.ToolsVTO.Classes.RootObject obj = new RootObject();
            obj.method = "DHDiscover.search";
            obj.id = null;
            obj.session = null;
            obj.@params = new OBNOTO_lib.ToolsVTO.Classes.Params();
            obj.@params.mac = string.Empty;
            var jsonBuf = this.Serialize(obj);    
            int len = jsonBuf.Length;

            // Argument 0 fills the eight-digit and two-digit groups with zeros, and the JSON
            // length appears twice as four hex digits, e.g. a length of 100 gives 0064.
            string hdr = string.Format(
            "20000000" +
            "44484950" +
            "{0:x8}" +
            "{0:d2}" +
            "0000" +
            "{1:x4}" +
            "000000000000" +
            "{1:x4}" +
            "00000000000000",
            0, len);
            byte[] bufferSend = Bufor.BuffSend.PrepareBuffSend(hdr, jsonBuf);
            OBNOTO_lib.UDP.UDP_Srv UdpSrv = new OBNOTO_lib.UDP.UDP_Srv();
            UdpSrv.Init(SearchDstPort);

            #region DeviceSearchParse
            UdpSrv.ReceiveDataProc = (System.Net.IPEndPoint ep, int i, byte[] data) =>
            {
                byte[] hdrRcv;
                string jsonRcv;
                RcvBuf.Parse2Hdr_and_Data(0, data, out hdrRcv, out jsonRcv);
                if (RcvObject != null)
                {
                    OBNOTO_lib.ToolsVTO.Classes.RootObject rcvObj = CodeBetter.Json.Converter.Deserialize<RootObject>(jsonRcv);
                    RcvObject(rcvObj);
                }
                // Clearing the callback and closing after the first datagram means only one reply
                // is read per call.
                UdpSrv.ReceiveDataProc = null;
                UdpSrv.Close();
            };
            #endregion

            Send(UdpSrv, ip, bufferSend, SearchDstPort);
        }
        public delegate void RcvObject_Delegate(OBNOTO_lib.ToolsVTO.Classes.RootObject obj);
    }
}
