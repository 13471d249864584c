/*
 * Stands in for the door station (VTO) device: VtoStandIn IP NUMBER DEVICEID
 * (e.g. 127.0.0.2 6091 VTO6091A). Lines on standard input: call, end, rtp, quit.
 * Besides UDP 13801 it serves the unlock steps (TCP 5000) and the discovery answer (UDP 37810).
 */
using System;

namespace VtoStandIn
{
    static class Program
    {
        static int Main(string[] args)
        {
            int number;
            if (args.Length < 3 || !int.TryParse(args[1], out number))
            {
                Console.WriteLine("usage: VtoStandIn IP NUMBER DEVICEID");
                return 2;
            }
            var vto = new DoorStation(args[0], number, args[2]);
            vto.Start();
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                switch (line.Trim())
                {
                    case "call":
                        if (!vto.StartCall()) Console.WriteLine("VTO: no panel registered or a call is on");
                        break;
                    case "end":
                        if (!vto.EndCall()) Console.WriteLine("VTO: no call");
                        break;
                    case "rtp":
                        Console.WriteLine("VTO: RTP packets received: " + vto.RtpPackets);
                        break;
                }
            }
            Console.WriteLine("VTO: RTP packets received: " + vto.RtpPackets);
            vto.Stop();
            return 0;
        }
    }
}
