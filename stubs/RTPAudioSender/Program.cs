/*
 * Stands in for the panel's RTP audio sender program (NANDFlash/TELDEVIA/RTPAudioSender.exe):
 * RTPAudioSender rtp://IP:PORT SECONDS sends RTP packets (PCMU silence, 20 ms each) to IP:PORT
 * for SECONDS seconds, then ends.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace RTPAudioSender
{
    static class Program
    {
        static int Main(string[] args)
        {
            Uri uri;
            int seconds;
            if (args.Length < 2 || !Uri.TryCreate(args[0], UriKind.Absolute, out uri) || uri.Scheme != "rtp"
                || !int.TryParse(args[1], out seconds))
            {
                Console.WriteLine("usage: RTPAudioSender rtp://IP:PORT SECONDS");
                return 2;
            }
            var dst = new IPEndPoint(IPAddress.Parse(uri.Host), uri.Port);
            var pkt = new byte[12 + 160];
            pkt[0] = 0x80;                       // RTP version 2
            pkt[1] = 0;                          // payload type 0: PCMU
            for (int i = 12; i < pkt.Length; i++)
                pkt[i] = 0xff;                   // PCMU silence
            var ssrc = BitConverter.GetBytes(new Random().Next());
            Array.Copy(ssrc, 0, pkt, 8, 4);
            ushort seq = 0;
            uint ts = 0;
            var sw = Stopwatch.StartNew();
            using (var udp = new UdpClient())
            {
                while (sw.ElapsedMilliseconds < seconds * 1000L)
                {
                    pkt[2] = (byte)(seq >> 8); pkt[3] = (byte)seq;
                    pkt[4] = (byte)(ts >> 24); pkt[5] = (byte)(ts >> 16); pkt[6] = (byte)(ts >> 8); pkt[7] = (byte)ts;
                    udp.Send(pkt, pkt.Length, dst);
                    seq++;
                    ts += 160;
                    Thread.Sleep(20);
                }
            }
            return 0;
        }
    }
}
