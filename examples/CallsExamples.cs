using System;
using Calls;
using DataParser;
using OBNOTO_lib;
using XMLSchema;

namespace Examples
{
    static class CallsExamples
    {
        /// <summary>calls DBFILE "URI": the call list rows CallManager.Query gives for the URI's query keys.</summary>
        public static int Calls(string[] a)
        {
            if (a.Length < 3)
            {
                Console.WriteLine("usage: calls DBFILE \"URI\"");
                return 2;
            }
            foreach (var c in new CallManager(a[1]).Query(new Uri(a[2]).DecodeQueryParameters()))
                Console.WriteLine("{0} {1} VTO {2} ({3}) {4} callid {5} {6}", c.id, c.time, c.numVTO, c.vtoName, c.cmd, c.callID, c.description);
            return 0;
        }

        /// <summary>relay listen: prints each frame PacketRouter receives on UDP 6097 (until quit or end of input).
        /// relay send NUMVTO CMD: one frame through SendDataToVTO (broadcast to 255.255.255.255:6097).</summary>
        public static int Relay(string[] a)
        {
            var router = new PacketRouter();
            if (a.Length == 2 && a[1] == "listen")
            {
                router.Rcv_ProxyCmd_Proc = f => Console.WriteLine(f == null ? "broken frame"
                    : string.Format("frame VTO {0} {1} panel {2}", f.numVTO, f.cmd, f.numOBNOTO));
                router.Init();
                Console.WriteLine("listening");
                string line;
                while ((line = Console.ReadLine()) != null && line != "quit") { }
            }
            else if (a.Length == 4 && a[1] == "send")
            {
                router.Init();
                router.SendDataToVTO(new OBNOTORoutFR
                    {
                        numVTO = int.Parse(a[2]),
                        cmd = (IntercomCmd) Enum.Parse(typeof(IntercomCmd), a[3]),
                        numOBNOTO = 6001
                    });
            }
            else
            {
                Console.WriteLine("usage: relay listen | relay send NUMVTO CMD");
                return 2;
            }
            router.Stop();
            return 0;
        }

        /// <summary>lastvto [N]: writes N as the last selected door station, then prints the stored one.</summary>
        public static int LastVto(string[] a)
        {
            var reg = new RegOBNOTO_VTO();
            if (a.Length > 1)
                reg.WriteVTO_LastSelectedNUm(int.Parse(a[1]));
            Console.WriteLine(reg.ReadVTO_LastSelectedNUm());
            return 0;
        }

        /// <summary>widgets CONFIG.xml ID: intercom panel widgets in the config's default template.</summary>
        public static int Widgets(string[] a)
        {
            if (a.Length < 3)
            {
                Console.WriteLine("usage: widgets CONFIG.xml ID");
                return 2;
            }
            var device = new XmlDateStorage().FromXML<Device>(a[1]);
            var s = new SearchIntercom();
            Console.WriteLine("any intercom widget: " + s.FindAnyWidget(device));
            Console.WriteLine("widget for intercom {0}: {1}", a[2], s.FindThisWidgetById(device, int.Parse(a[2])));
            return 0;
        }
    }
}
