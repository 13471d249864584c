using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using PhotoFrame;
using Xunit;

namespace Tests
{
    // Form1 ma własny DrawStatus: nie równolegle z WidgetCommonTests (XmlDateStorage otwiera układ do zapisu, z FileShare.Read)
    [Collection("Screensavers")]
    public class PhotoFrameTests
    {
        const BindingFlags Priv = BindingFlags.Instance | BindingFlags.NonPublic;

        static object Call(object o, string name, params object[] args)
        {
            return o.GetType().GetMethod(name, Priv).Invoke(o, args);
        }

        // czeka, aż DrawStatus formularza wczyta układ, żeby jego wątek nie trzymał pliku w następnym teście
        static Form1 NewForm()
        {
            var form = new Form1(new string[0]);
            Assert.True(System.Threading.SpinWait.SpinUntil(() => WidgetCommonTests.Loaded((WidgetCommon.DrawStatus)Get(form, "DrawStatus")), 10000));
            return form;
        }

        static object Get(object o, string name) { return o.GetType().GetField(name, Priv).GetValue(o); }
        static void Set(object o, string name, object v) { o.GetType().GetField(name, Priv).SetValue(o, v); }

        [Fact]
        public void SlideshowSkipsOtherFilesReportsBadOnesAndLoops()
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            try
            {
                File.WriteAllText(Path.Combine(dir, "a.txt"), "tekst");
                using (var b = new Bitmap(30, 20)) b.Save(Path.Combine(dir, "b.jpg"), ImageFormat.Jpeg);
                File.WriteAllText(Path.Combine(dir, "c.png"), "not a picture");
                using (var b = new Bitmap(40, 10)) b.Save(Path.Combine(dir, "d.PNG"), ImageFormat.Png);
                var pliki = new[] { "a.txt", "b.jpg", "c.png", "d.PNG" };
                using (var form = NewForm())
                {
                    Set(form, "pliki", Array.ConvertAll(pliki, f => new FileInfo(Path.Combine(dir, f))));
                    using (var bmp = (Bitmap)Call(form, "LoadPicByIndex")) Assert.Equal(30, bmp.Width);
                    Assert.Equal(2, Get(form, "numPic"));
                    Assert.Equal("", Get(form, "msgInfo"));

                    Assert.Null(Call(form, "LoadPicByIndex"));
                    Assert.Equal("I can not load file:\n" + Path.Combine(dir, "c.png"), Get(form, "msgInfo"));

                    using (var bmp = (Bitmap)Call(form, "LoadPicByIndex")) Assert.Equal(40, bmp.Width);
                    Assert.Equal(4, Get(form, "numPic"));
                    // koniec listy: od początku
                    using (var bmp = (Bitmap)Call(form, "LoadPicByIndex")) Assert.Equal(30, bmp.Width);
                }
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void SlideshowWrapsOntoAShorterFolder()
        {
            // koniec listy czterech plików, a w katalogu karty został tylko plik tekstowy
            string dir = "Storage Card/Pictures";
            Assert.False(Directory.Exists("Storage Card"));
            Directory.CreateDirectory(dir);
            try
            {
                File.WriteAllText(Path.Combine(dir, "a.txt"), "tekst");
                using (var form = NewForm())
                {
                    Set(form, "pliki", new FileInfo[4]);
                    Set(form, "numPic", 4);
                    // w osobnym wątku: wyjątek kończy się oknem MessageBox i 10 s przerwy
                    var load = System.Threading.Tasks.Task.Run(() => Call(form, "LoadPicByIndex"));
                    Assert.True(load.Wait(5000));
                    Assert.Null(load.Result);
                    Assert.Equal(1, Get(form, "numPic"));
                }
            }
            finally
            {
                Directory.Delete("Storage Card", true);
            }
        }

        [Fact]
        public void SliderThumbStandsWhereTheMouseReadsTheSamePercent()
        {
            using (var s = new SuwakCntr { Width = 65, Height = 400 })
            {
                s.Init();
                s.Val = 50;
                var guzik = (Button)Get(s, "ButGuzik");
                Call(s, "SuwakCntr_MouseMove", s, new MouseEventArgs(MouseButtons.None, 0, 30, guzik.Top, 0));
                Assert.Equal(50, s.Val);
            }
        }

        [Fact]
        public void SpeedPercentIsClampedToIntervalLimits()
        {
            using (var form = NewForm())
            {
                Assert.Equal(45000, Call(form, "procent2val", 50));
                Assert.Equal(1000, Call(form, "procent2val", 1));
                Assert.Equal(90000, Call(form, "procent2val", 150));
                Assert.Equal("40", Call(form, "procent2txt", 45));
                Assert.Equal("1", Call(form, "procent2txt", 0));
                Assert.Equal(0, ((ClassCFG)Get(form, "cfg")).speed);
            }
        }

        [Fact]
        public void ConfigWrittenIsReadBack()
        {
            string pth = typeof(Config).Assembly.Location + ".cfg";
            byte[] saved = File.Exists(pth) ? File.ReadAllBytes(pth) : null;
            try
            {
                new Config().WriteCFG(new ClassCFG { speed = 7 });
                var cfg = new ClassCFG();
                new Config().ReadCFG(ref cfg);
                Assert.Equal(7, cfg.speed);
                File.Delete(pth);
                cfg = new ClassCFG { speed = 9 };
                new Config().ReadCFG(ref cfg); // brak pliku: zapisuje bieżące
                Assert.Equal(9, cfg.speed);
                Assert.True(File.Exists(pth));
            }
            finally
            {
                if (saved != null) File.WriteAllBytes(pth, saved);
                else File.Delete(pth);
            }
        }
    }
}
