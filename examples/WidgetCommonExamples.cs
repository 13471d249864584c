using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Threading;
using DataParser;
using WidgetCommon;

namespace Examples
{
    static class WidgetCommonExamples
    {
        /// <summary>
        /// overlay STATUS.xml ALERT.xml OUT.png: pasek stanu (DrawStatus) i alerty (DrawAlert) wygaszacza, na czarnym tle 800×480.
        /// </summary>
        public static int Overlay(string[] a)
        {
            if (a.Length < 4) { Console.WriteLine("usage: overlay STATUS.xml ALERT.xml OUT.png"); return 2; }
            var loaded = new ManualResetEvent(false);
            var ds = new DrawStatus(800, 480) { BufStatus = new BufStatus() };
            ds.XmlLoadEndedProc += () => loaded.Set();
            loaded.WaitOne(3000);
            ds.BufStatus.SetStus(new Bin2Class<BufStatus>().Convert(File.ReadAllBytes(a[1])));
            var alert = new Bin2Class<BuffMessagesSaver>().Convert(File.ReadAllBytes(a[2]));
            using (var bmp = new Bitmap(800, 480))
            {
                using (var g = Graphics.FromImage(bmp))
                {
                    g.Clear(Color.Black);
                    DrawAlert.Print(alert, g, Color.White, 800, 480);
                    ds.Print(g);
                }
                bmp.Save(a[3], ImageFormat.Png);
            }
            Console.WriteLine("status bar and " + (alert == null || alert.messages == null ? 0 : alert.messages.Length) + " alert lines -> " + a[3]);
            return 0;
        }
    }
}
