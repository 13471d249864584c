using System;

namespace Examples
{
    /// <summary>
    /// Jeden krótki program z podkomendą na każde zadanie biblioteki: mono out/Examples.exe &lt;podkomenda&gt; ...
    /// </summary>
    static class Program
    {
        static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.WriteLine("usage: Examples.exe <subcommand> ...");
                return 2;
            }
            switch (args[0])
            {
                case "log": return BaseExamples.Log(args);
                case "version": return args.Length > 1 ? CoreExamples.NativeVersion(args) : BaseExamples.Version(args);
                case "binwr": return BaseExamples.BinWrite(args);
                case "progress": return BaseExamples.Progress(args);
                case "udp": return BaseExamples.Udp(args);
                case "udplog": return BaseExamples.UdpLog(args);
                case "backlight": return CoreExamples.Backlight(args);
                case "sound": return SoundExamples.Sound(args);
                case "fm-server": return FileManagerExamples.Server(args);
                case "fm-client": return FileManagerExamples.Client(args);
                case "network": return NetworkExamples.Network(args);
                case "colour": return ColourExamples.Colour(args);
                case "overlay": return WidgetCommonExamples.Overlay(args);
                case "intercom": return IntercomExamples.Intercom(args);
            }
            Console.WriteLine("unknown subcommand: " + args[0]);
            return 2;
        }
    }
}
