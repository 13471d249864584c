/*
 * Works out this unit's intercom numbers from the configuration and drives a ServerOBNOTO through
 * init, VTO registration, start and stop. Init finds the configured entry whose MAC matches,
 * parses its room number into a number and panel type, applies the call timers, then creates and
 * initialises the server. AddModulesVTO has to run before Start, because Start does nothing until
 * a main, second or third VTO has been passed on. The matched entry, parsed number and net number
 * are static, so every instance shares them, and they are also copied into IntercomServerState.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Calls;
using Const;
using OBNOTO_lib.VT_Mngr;
using XMLSchema;

namespace OBNOTO_lib
{
    public class OBNOTO_Manager
    {

        #region  Static params

        /// <summary>
        /// Replaced on every CalcObnotoNumbers call, and left null when no entry matches the MAC.
        /// </summary>
        public static OBNOTO Obnoto;
        public static NoOBNOTOType NoOBNOTOType;

        public static string IntercomOBNOTONetNo
        {
            get; private set;
        }
        #endregion

        public ServerOBNOTO ServerOBNOTO;
        private bool initOK = false;
        private bool enabled=false;

        #region Init

        public bool Init(string mac, string ip, IntercomsServ intercoms)
        {
            if (string.IsNullOrEmpty(mac)) return false;
            if (string.IsNullOrEmpty(ip)) return false;

            // Fails when no entry matches the MAC, or when the parsed number is not itself a
            // roomNumber in the list.
            if (!CalcObnotoNumbers(mac, intercoms))
                return false;
            TimersCalls.SetTimers(Obnoto);
            ServerOBNOTO = new ServerOBNOTO();
            ServerOBNOTO.InitByTELDEVIA(ip, mac, NoOBNOTOType.NoOBNOTO, NoOBNOTOType.IntercomPanelType);
            enabled = true;
            return true;
        }

        public void ReIndexNumbers(string mac, string ip, IntercomsServ intercoms)
        {
            // Returns without touching the clients if the numbers can't be resolved or Init never
            // created the server. The static fields are still overwritten by the attempt.
            if (!CalcObnotoNumbers(mac, intercoms) || ServerOBNOTO == null)
                return;
            ServerOBNOTO.ChnTelnumOBNOTO(NoOBNOTOType.NoOBNOTO);
        }

        private bool CalcObnotoNumbers(string mac, IntercomsServ intercoms)
        {
            Obnoto = FindOBNOTOByNoMac(intercoms, mac);
            if (Obnoto == null) return false;
            NoOBNOTOType = ParseVTORoomNumber(Obnoto.roomNumber, false);
            // NoOBNOTOStr stays the first digit run of the room number, so for a Dahua10 panel the
            // lookup uses that run and not the recomputed NoOBNOTO.
            var vthrNo = intercoms.Dahua.OBNOTO.FirstOrDefault(i => i.roomNumber == NoOBNOTOType.NoOBNOTOStr);
            if (vthrNo == null) return false;
            IntercomOBNOTONetNo = vthrNo.roomNumber;
            IntercomServerState.IntercomOBNOTONetNo = IntercomOBNOTONetNo;
            IntercomServerState.IntercomPanelType = NoOBNOTOType.IntercomPanelType;
            return true;
        }

        public void ChangeOBNOTONumber(string mac, IntercomsServ intercoms)
        {
            // Closes the server, recomputes the numbers from the MAC and starts again. The result
            // of CalcObnotoNumbers is not checked before Start.
            enabled = false;
            Stop();
            CalcObnotoNumbers(mac, intercoms);
            Start();
            enabled = true;
        }

        /// <summary>
        /// Reads the digit runs of the room number. The first run becomes the number, with type
        /// Dahua720. If a second run exists and the first is at least 9901, the number becomes 9900
        /// + (100 - (first - 9901)*5 - second), with type Dahua10. Example: "9903-2" gives 9900 +
        /// (100 - 2*5 - 2) = 9988. "101/1" stays 101 because 101 - 9901 is negative. With find true
        /// it returns after the first run. No digits gives 0, Unknown and a null NoOBNOTOStr. A
        /// first run of "0" leaves the number at 0, so the next run is treated as the first.
        /// </summary>
        private static NoOBNOTOType ParseVTORoomNumber(string txRoomNo, bool find)
        {
            var res = new NoOBNOTOType
                {
                    NoOBNOTO = 0,
                    IntercomPanelType = IntercomPanelType.Unknown
                };
            // Each regex Match converts to the matched text through ToString, so q yields the
            // digit strings in order. A run too long for int makes int.Parse throw.
            var q = Regex.Matches(txRoomNo, @"(\d+)").Cast<object>().Select(m => m.ToString());
            foreach (var sNo in q)
            {
                if (res.NoOBNOTO == 0)
                {
                    res.NoOBNOTO = int.Parse(sNo);
                    res.NoOBNOTOStr = sNo;
                    res.IntercomPanelType = IntercomPanelType.Dahua720;
                    if (!find) continue;
                    return res;
                }
                int no9XX = int.Parse(sNo);
                int no9XXI = res.NoOBNOTO - 9900 - 1;
                if (no9XXI < 0) break;
                var no10 = 100 - no9XXI*5 - no9XX;
                res.NoOBNOTO = 9900 + no10;
                res.IntercomPanelType = IntercomPanelType.Dahua10;
                break;
            }
            return res;
        }

        private static OBNOTO FindOBNOTOByNoMac(IntercomsServ intercoms, string mac)
        {
            try
            {
                if ((intercoms == null) || (intercoms.Dahua == null))
                    return null;
                // Colons are stripped and both sides upper-cased, so "aa:bb:cc" matches a stored
                // "AABBCC". Any exception, such as a null mac or a null teldeviaMac, is caught and
                // gives null.
                string tmpMac = mac.Replace(":", string.Empty).ToUpper();
                return intercoms.Dahua.OBNOTO.FirstOrDefault(i => i.teldeviaMac.ToUpper() == tmpMac);
            }
            catch
            {
                return null;
            }
        }

        public VTO_Client FindVtoClientByXmlId(int xmlId)
        {
            if (ServerOBNOTO == null) return null;
            // Returns the first client whose record carries xmlId, or null when there is no server
            // or no match.
            return ServerOBNOTO.cliVTOList.FirstOrDefault(s => s.GetRecVto().xmlID == xmlId);
        }

        public IEnumerable<VTO_Client> VTOclients()
        {
            // Hands out the server's live list rather than a copy.
            return ServerOBNOTO == null ? null : ServerOBNOTO.cliVTOList;
        }

        #endregion

        public bool Enabled()
        {
            return enabled;
        }

        #region IntercomList
        
        private void AddIntercom(VTO vtoWidget)
        {
            // int.Parse throws on a non-numeric vtoNumber, and nothing here catches it. AddRecVTO
            // later drops records with an empty host, a number of 0 or less, or enabled false.
            var recVto = new RecVTO
            {
                xmlID = vtoWidget.id,
                ipVTO = vtoWidget.host,
                name = vtoWidget.name,
                telNumVTO = int.Parse(vtoWidget.vtoNumber),
                enable = vtoWidget.enabled
            };
            ServerOBNOTO.AddRecVTO(recVto);
        }

        public bool AddModulesVTO(Device XMLStructDevice)
        {
            if (ServerOBNOTO==null)
                return false;
            
            // initOK becomes true once any VTO of the three accepted types is handed on, even if
            // the server then drops it. The method returns true even when nothing was added.
            initOK = false;
            foreach (var vtoWidget in XMLStructDevice.Intercoms.Dahua.VTO)
            {
                switch (vtoWidget.type)
                {
                    case VTOType.VTO_MEIN:
                        break;
                    case VTOType.VTO_2ND:
                        break;
                    case VTOType.VTO_3RD:
                        break;
                    default:
                        continue;
                }
                AddIntercom(vtoWidget);
                initOK = true;
            }
            return true;
        }
        #endregion

        public void Start()
        {
            // StartNetwork leaves polling suspended, and clearing SleepProess afterwards is what
            // lets the polling thread start working on the clients.
            if (!initOK) return;
            ServerOBNOTO.StartNetwork();
            ServerOBNOTO.SleepProess = false;
        }

        public void Stop()
        {
            if (ServerOBNOTO == null) return;
            ServerOBNOTO.Close();
        }
        public List<CallUnit> Query(Dictionary<string, string> dict)
        {
            return ServerOBNOTO == null ? null : ServerOBNOTO.Query(dict);
        }
    }
}
