// Stand-in for the main panel program that feeds the screensavers (AnalogClock, PhotoFrame, WeatherClock):
//   alert FILE   sends FILE (a BuffMessagesSaver XML) on the P2P queue "ScreensaverMessage"
//   status FILE  sends FILE (a BufStatus XML, the alarm central's status) on "MSG_CA_STATUS"
//   serve FILE   answers each request on "Reguest_STATUS" with FILE on "MSG_CA_STATUS", until killed
using System;
using System.IO;
using System.Threading;
using OpenNETCF.WindowsCE.Messaging;

static class Program
{
    static int Main(string[] args)
    {
        if (args.Length < 2)
        {
            Console.WriteLine("usage: PanelStandIn.exe alert|status|serve FILE");
            return 2;
        }
        string file = args[1];
        switch (args[0])
        {
            case "alert": return Send("ScreensaverMessage", file);
            case "status": return Send("MSG_CA_STATUS", file);
            case "serve":
                P2PMessageQueue req = new P2PMessageQueue(true, "Reguest_STATUS");
                req.DataOnQueueChanged += delegate
                {
                    req.Receive(new Message());
                    Console.WriteLine("Reguest_STATUS -> " + Send("MSG_CA_STATUS", file));
                };
                Console.WriteLine("serving " + file);
                Thread.Sleep(Timeout.Infinite);
                return 0;
        }
        Console.WriteLine("unknown command: " + args[0]);
        return 2;
    }

    static int Send(string queue, string file)
    {
        P2PMessageQueue q = new P2PMessageQueue(false, queue);
        ReadWriteResult r = q.Send(new Message(File.ReadAllBytes(file)));
        q.Close();
        Console.WriteLine(queue + ": " + r);
        return r == ReadWriteResult.OK ? 0 : 1;
    }
}
