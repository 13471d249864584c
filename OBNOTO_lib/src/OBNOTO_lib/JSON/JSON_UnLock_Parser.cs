using System;
using System.Security.Cryptography;
using System.Text;
using OBNOTO_lib.ToolsVTO.Classes;

namespace OBNOTO_lib.JSON
{
    /// <summary>
    /// Kroki otwarcia drzwi (TCP 5000 stacji drzwiowej); id zapytania = numer kroku, odpowiedź niesie to samo id.
    /// </summary>
    public enum STEP
    {
        HANDSHAKE_ID1 = 1,
        LogToVTO_ID2 = 2,
        InfoAccesControl_ID3 = 3,
        OpenDoor_Result_ID4 = 4,
        OpenDoor_Destory_ID5 = 5,
        LogOutToVTO_ID6 = 6
    }

    /// <summary>
    /// Zapytania JSON kolejnych kroków otwarcia drzwi (32 bajty nagłówka + JSON) i odczyt odpowiedzi.
    /// </summary>
    public class JSON_UnLock_Parser : JSON_Prepare
    {
        const string userName = "admin";
        const string password = "admin";
        const string clientType = "Web3.0";

        protected string ipVTO;
        protected string ipOBNOTO;
        protected string realm;
        protected string random;
        protected int rcvSession;
        protected int rcvObject;

        public RootObject Deserialize(string json)
        {
            try
            {
                return CodeBetter.Json.Converter.Deserialize<RootObject>(json);
            }
            catch (Exception)
            {
                return null;
            }
        }

        byte[] Request(STEP step, string method, Params prm, object obj)
        {
            RootObject o = new RootObject();
            o.id = (int)step;
            o.method = method;
            o.@params = prm;
            o.@object = obj;
            o.session = step == STEP.HANDSHAKE_ID1 ? (int?)null : rcvSession;
            string json = Serialize(o);
            string hdr = string.Format(
            "20000000" +
            "44484950" +
            "{0:x8}" +
            "{1:x8}" +
            "{2:x8}" +
            "00000000" +
            "{2:x8}" +
            "00000000",
            rcvSession, (int)step, json.Length);
            return Bufor.BuffSend.PrepareBuffSend(hdr, json);
        }

        static string MD5Hex(string s)
        {
            using (MD5 md5 = MD5.Create())
            {
                byte[] h = md5.ComputeHash(Encoding.UTF8.GetBytes(s));
                return BitConverter.ToString(h).Replace("-", "");
            }
        }

        /// <summary>
        /// Odpowiedź na wyzwanie realm/random: MD5(user:random:MD5(user:realm:hasło)).
        /// </summary>
        protected string LoginHash()
        {
            string h = MD5Hex(string.Format("{0}:{1}:{2}", userName, realm, password));
            return MD5Hex(string.Format("{0}:{1}:{2}", userName, random, h));
        }

        protected byte[] SndHandShake()
        {
            rcvSession = 0;
            return Request(STEP.HANDSHAKE_ID1, "global.login",
                new Params { userName = userName, password = string.Empty, clientType = clientType }, null);
        }

        protected byte[] SndLoginToVTO()
        {
            return Request(STEP.LogToVTO_ID2, "global.login",
                new Params { userName = userName, password = LoginHash(), clientType = clientType }, null);
        }

        protected byte[] SndInfoAccesControl()
        {
            return Request(STEP.InfoAccesControl_ID3, "accessControl.factory.instance", new Params(), null);
        }

        protected byte[] SndOpenDoorID4()
        {
            return Request(STEP.OpenDoor_Result_ID4, "accessControl.openDoor", new Params(), rcvObject);
        }

        protected byte[] SndOpenDoorDestroy()
        {
            return Request(STEP.OpenDoor_Destory_ID5, "accessControl.destroy", null, rcvObject);
        }

        protected byte[] SndLogOutToVTO()
        {
            return Request(STEP.LogOutToVTO_ID6, "global.logout", null, null);
        }
    }
}
