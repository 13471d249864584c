using System;
using System.Drawing;
using System.Reflection;
using System.Threading;
using Common;
using DataParser;
using Iko_StatusCA;
using OpenNETCF.WindowsCE.Messaging;
using WidgetCommon;
using XMLSchema;
using Xunit;

namespace Tests
{
    [Collection("Screensavers")]
    public class WidgetCommonTests
    {
        class Named : IImage
        {
            internal string Name;
            public uint GetImageInfo(out ImageInfo info) { info = new ImageInfo(); return 0; }
            public uint Draw(Graphics g, Rectangle dstRect) { return 0; }
        }

        // każde pole IImage dostaje obraz nazwany jak pole
        static T WithNames<T>() where T : new()
        {
            T o = new T();
            foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (f.FieldType == typeof(IImage)) f.SetValue(o, new Named { Name = f.Name });
            return o;
        }

        static string N(IImage i) { return i == null ? null : ((Named)i).Name; }

        [Fact]
        public void SystemStateIconFollowsArmedState()
        {
            var g = WithNames<GetIkoStanStrefy>();
            Assert.Equal("PicUnknown", N(g.Get(null, true)));
            Assert.Equal("PicDisarm", N(g.Get(new BufStatus { statStref = 0 }, true)));
            Assert.Equal("Arm0", N(g.Get(new BufStatus { statStref = 1 }, true)));
            Assert.Equal("Arm2", N(g.Get(new BufStatus { statStref = 32 }, true)));
            Assert.Equal("PicExitDelay", N(g.Get(new BufStatus { statStref = 8 }, true)));
            Assert.Equal("PicEntryDelay", N(g.Get(new BufStatus { statStref = 2 }, true)));
            if (Const.Tools.Ticks() > 1000)
            {
                var stale = new BufStatus { statStref = 1, termWygasStrCzu = Const.Tools.Ticks() - 500 };
                Assert.Equal("PicUnknown", N(g.Get(stale, true)));
                Assert.Equal("Arm0", N(g.Get(stale, false)));
            }
        }

        [Fact]
        public void ZoneIconShowsArmingAlarmsAndFire()
        {
            var g = WithNames<GetIkoStanStref>();
            Assert.Equal("arm0n", N(g.Get(MEM_CYKL.BIT_ARM_0)));
            Assert.Equal("arm1n", N(g.Get(MEM_CYKL.BIT_ARM_0 | MEM_CYKL.BIT_ARM_1)));
            Assert.Equal("armOUT_10", N(g.Get(MEM_CYKL.BIT_CZAS_WYJ10)));
            Assert.Equal("armOUT_10n", N(g.Get(MEM_CYKL.BIT_CZAS_WYJ)));
            Assert.Equal("entryDelay", N(g.Get(MEM_CYKL.BIT_ARM_0 | MEM_CYKL.BIT_CZAS_NA_WEJ)));
            Assert.Equal("alarm_20", N(g.Get(MEM_CYKL.BIT_ARM_0 | MEM_CYKL.BIT_STREFY_AL)));
            Assert.Equal("pam_alarm_20", N(g.Get(MEM_CYKL.BIT_STREFY_PAM_AL)));
            Assert.Equal("strefyZpamAlOstrzegowczego", N(g.Get(MEM_CYKL.BIT_STREFY_AL | MEM_CYKL.BIT_STREFY_PAM_ALARMU_OSTRZEGAWCZEGO)));
            Assert.Equal("fire_alarm_20", N(g.Get(MEM_CYKL.BIT_STREFY_AL | MEM_CYKL.BIT_STREFY_FIRE)));
            Assert.Equal("pam_fire_alarm_20", N(g.Get(MEM_CYKL.BIT_STREFY_PAM_FIRE)));

            var st = new BufStatus { adrStref = new[] { 1, 2 }, stanStref = new uint[] { 0, MEM_CYKL.BIT_ARM_0 } };
            Assert.Equal("arm0n", N(g.Get(st, 2)));
            Assert.Equal("armDisarmn", N(g.Get(st, 7)));
        }

        [Fact]
        public void TroubleIconHiddenWhileArmed()
        {
            var g = WithNames<GetIkoAwarie>();
            Assert.Equal("PicTroubleOff", N(g.Get(new BufStatus())));
            Assert.Equal("PicTroubleOn", N(g.Get(new BufStatus { statAwarie = true })));
            Assert.Equal("PicTroubleOff", N(g.Get(new BufStatus { statAwarie = true, flCzyCzuwaWszystko = true })));
            Assert.Equal("PicTroubleOff", N(g.Get(new BufStatus { statAwarie = true, flCzyCosCzuwa = true })));
            Assert.Equal("PicTroubleOn", N(g.Get(new BufStatus { statAwarie = true, flCzyCosCzuwa = true, sygIkoAlramWCzuCzesc = true })));
            var s = WithNames<GetIkoSerwis>();
            Assert.Equal("PicServiceON", N(s.Get(new BufStatus { statSerwis = true })));
            Assert.Equal("PicServiceOff", N(s.Get(null)));
        }

        [Fact]
        public void OutputIconShowsOnOffAndRollerShutters()
        {
            var g = WithNames<GetIkoWyjscia>();
            var st = new BufStatus { adrWyjsc = new[] { 1, 2, 3, 4 }, stanWyjsc = new uint[] { 1, 0, 0x8000, 0x4000 } };
            Assert.Equal("OuputOn", N(g.Get(st, 1)));
            Assert.Equal("OuputOff", N(g.Get(st, 2)));
            Assert.Equal("RoletaUp", N(g.Get(st, 3)));
            Assert.Equal("RoletaDown", N(g.Get(st, 4)));
            Assert.Equal("OuputOff", N(g.Get(st, 9)));
        }

        [Fact]
        public void ThermometerTextFromReading()
        {
            var g = new GetThermometer();
            var st = new BufStatus { adrThermo = new[] { 1, 2 }, stanThermo = new uint[] { 1542, 4095 } };
            var t = new Thermometer { zone = 1, format = "0.0" };
            Assert.Equal("22.1°C", g.Get(st, t));
            t.view = ViewType.Widget;
            Assert.Equal("22.1°C", g.Get(st, t));
            Assert.Equal("71.8°F", g.Get(st, new Thermometer { zone = 1, format = "0.0", scale = TemperatureUnit.Fahrenheit }));
            Assert.Equal(" --.-°C", g.Get(st, new Thermometer { zone = 2 }));
            Assert.Equal(" --.-°F", g.Get(st, new Thermometer { zone = 5, scale = TemperatureUnit.Fahrenheit }));
            Assert.Equal("t   --.-cC", g.Get(null, new Thermometer { zone = 1, view = ViewType.Widget }));
        }

        [Fact]
        public void StatusAndAlertsArriveThroughMessage2P2()
        {
            Environment.SetEnvironmentVariable("P2P_QUEUE_SPACE", "tests" + System.Diagnostics.Process.GetCurrentProcess().Id);
            var m = new Message2P2();
            BufStatus status = null;
            BuffMessagesSaver alert = null;
            var got = new CountdownEvent(2);
            m.RcvMessBytesStatusProc = o => { status = (BufStatus)o; got.Signal(); };
            m.RcvMessBytesAlertProc = o => { alert = (BuffMessagesSaver)o; got.Signal(); };
            try
            {
                var sent = new BufStatus { statStref = 16, statAwarie = true, adrStref = new[] { 3 }, stanStref = new uint[] { 0x81 } };
                Assert.Equal(ReadWriteResult.OK, new P2PMessageQueue(false, MsgSendConst.MSG_CA_STATUS).Send(new Message(new Class2Bin<BufStatus>().Convert(sent))));
                var msgs = new BuffMessagesSaver { messages = new[] { "Alarm", "Strefa 3" } };
                Assert.Equal(ReadWriteResult.OK, new P2PMessageQueue(false, MsgSendConst.ScreensaverMessage).Send(new Message(new Class2Bin<BuffMessagesSaver>().Convert(msgs))));
                Assert.True(got.Wait(10000));
            }
            finally
            {
                m.Close();
            }
            var shown = new BufStatus();
            shown.SetStus(status);
            Assert.Equal(16u, shown.statStref);
            Assert.True(shown.statAwarie);
            Assert.Equal(new[] { 3 }, shown.adrStref);
            Assert.Equal(new uint[] { 0x81 }, shown.stanStref);
            Assert.Equal(new[] { "Alarm", "Strefa 3" }, alert.messages);
            Assert.Null(new Bin2Class<BufStatus>().Convert("<BufStatus><statStref>x</statStref></BufStatus>"));
        }

        [Fact]
        public void DrawStatusPlacesLayoutWidgets()
        {
            var ds = new DrawStatus(800, 480) { BufStatus = new BufStatus() };
            Assert.True(SpinWait.SpinUntil(() => Loaded(ds), 10000));
            Func<Bitmap> print = () =>
            {
                var bmp = new Bitmap(800, 480);
                using (var g = Graphics.FromImage(bmp)) { g.Clear(Color.Black); ds.Print(g); }
                return bmp;
            };
            // StatusBar.xml: strefa 1 przy location="40", pasek 32 px od dołu
            Color disarmed, armed;
            using (var b = print())
            {
                disarmed = b.GetPixel(52, 460);
                Assert.Equal(Color.Black.ToArgb(), b.GetPixel(36, 460).ToArgb());
                Assert.Equal(Color.Black.ToArgb(), b.GetPixel(52, 440).ToArgb());
            }
            ds.BufStatus.SetStus(new BufStatus { adrStref = new[] { 1 }, stanStref = new uint[] { MEM_CYKL.BIT_ARM_0 } });
            using (var b = print()) armed = b.GetPixel(52, 460);
            Assert.NotEqual(Color.Black.ToArgb(), disarmed.ToArgb());
            Assert.NotEqual(disarmed.ToArgb(), armed.ToArgb());
        }

        internal static bool Loaded(DrawStatus ds)
        {
            return typeof(DrawStatus).GetField("widgets", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(ds) != null;
        }
    }
}
