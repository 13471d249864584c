using System;
using System.Linq;
using Calls;
using DataParser;
using OBNOTO_lib;
using XMLSchema;

namespace Examples
{
    static class IntercomExamples
    {
        /// <summary>
        /// intercom CONFIG.xml MAC IP [DBFILE]: the panel registers with the door stations of CONFIG.xml and handles calls.
        /// Lines: answer N, hangup N, unlock N, log (door-station log on/off), quit.
        /// </summary>
        public static int Intercom(string[] a)
        {
            if (a.Length < 4)
            {
                Console.WriteLine("usage: intercom CONFIG.xml MAC IP [DBFILE]");
                return 2;
            }
            var device = new XmlDateStorage().FromXML<Device>(a[1]);
            var man = new OBNOTO_Manager();
            bool init = man.Init(a[2], a[3], device.Intercoms);
            Console.WriteLine("Init: " + init);
            if (!init) return 1;
            if (a.Length > 4) man.ServerOBNOTO.CallManager = new CallManager(a[4]);
            man.AddModulesVTO(device);
            Console.WriteLine("panel number {0} ({1})", OBNOTO_Manager.NoOBNOTOType.NoOBNOTO, OBNOTO_Manager.NoOBNOTOType.IntercomPanelType);
            foreach (var cli in man.VTOclients())
            {
                var c = cli;
                c.DebugStateVTO += st => Console.WriteLine("VTO {0}: {1}", c.IP_VTO, IntercomStateDescription.Get(st));
                OBNOTO_lib.ToolsVTO.Classes.RootObject shown = null;
                c.DebugStateVTO += st =>
                {
                    var info = c.VtoInfo;
                    if (info != null && info != shown)
                        Console.WriteLine("VTO {0} info: {1}", c.IP_VTO, new OBNOTO_lib.JSON.JSON_Prepare().Serialize(shown = info));
                };
                c.RegisterIntercomPanelToVTOCli(f => Console.WriteLine("event {0} VTO {1} ({2}) callid {3} #{4}",
                    f.cmd, f.numVTO, f.vtoName, f.callID, f.count));
            }
            man.Start();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                var w = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (w.Length == 0) continue;
                int n = w.Length > 1 ? int.Parse(w[1]) : 0;
                if (w[0] == "quit") break;
                switch (w[0])
                {
                    case "answer": man.ServerOBNOTO.Answer(n); break;
                    case "hangup": man.ServerOBNOTO.HangUP(n); break;
                    case "unlock": man.ServerOBNOTO.Unlock(n); break;
                    case "log":
                        Log.LogVTO_Proc = Log.LogVTO_Proc == null
                            ? (ip, num, tx, col) => Console.WriteLine("log {0} {1}: {2}", ip, num, tx)
                            : (LogVTO_Delegate)null;
                        Log.LogOBNOTO_Proc = Log.LogOBNOTO_Proc == null
                            ? (tx, col) => Console.WriteLine("log panel: " + tx.Trim())
                            : (LogOBNOTO_Delegate)null;
                        break;
                }
            }
            man.Stop();
            return 0;
        }
    }
}
