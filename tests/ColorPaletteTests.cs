using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using ColorPalette;
using Xunit;

namespace Tests
{
    public class ColorPaletteTests
    {
        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

        static T Field<T>(object o, string name) { return (T)o.GetType().GetField(name, Any).GetValue(o); }
        static void Raise(Control c, string on, EventArgs e) { typeof(Control).GetMethod(on, Any).Invoke(c, new object[] { e }); }
        static MouseEventArgs At(int x, int y) { return new MouseEventArgs(MouseButtons.Left, 1, x, y, 0); }
        static int[] Cel(Rainbow r) { return new[] { Field<int>(r, "celX"), Field<int>(r, "celY") }; }

        [Fact]
        public void KontrolaZakresuClampsToPictureInterior()
        {
            using (var r = new Rainbow(Color.Red, 0, 0))
            {
                var pb = Field<PictureBox>(r, "pictureBox1");
                int px = Field<int>(r, "px"), py = Field<int>(r, "py"), w = pb.Image.Width, h = pb.Image.Height;
                Assert.Equal(new[] { pb.Width / 2, pb.Height / 2 }, Cel(r));
                Action<int, int> clamp = (x, y) => typeof(Rainbow).GetMethod("KontrolaZakresu", Any).Invoke(r, new object[] { x, y });
                clamp(-5, -5);
                Assert.Equal(new[] { px + 1, py + 1 }, Cel(r));
                clamp(px + 2, py + 2);
                Assert.Equal(new[] { px + 2, py + 2 }, Cel(r));
                clamp(1000, 1000);
                Assert.Equal(new[] { w + px - 2, h + py - 2 }, Cel(r));
                clamp(w + px - 3, h + py - 3);
                Assert.Equal(new[] { w + px - 3, h + py - 3 }, Cel(r));
            }
        }

        [Fact]
        public void WindowStandsAtScreenOrigin()
        {
            using (var r = new Rainbow(Color.Red, 0, 0))
            {
                r.Show();
                Application.DoEvents();
                Assert.Equal(Point.Empty, r.Location);
            }
        }

        [Fact]
        public void ArrowsMoveOnePixel()
        {
            using (var r = new Rainbow(Color.Red, 100, 120))
            {
                foreach (var step in new[] { Tuple.Create("buttonUp", 0, -1), Tuple.Create("buttonRight", 1, 0), Tuple.Create("buttonDown", 0, 1), Tuple.Create("buttonLeft", -1, 0) })
                {
                    var before = Cel(r);
                    var b = Field<MPanel>(r, step.Item1);
                    Raise(b, "OnMouseDown", At(5, 5));
                    Raise(b, "OnMouseUp", At(5, 5));
                    Assert.Equal(new[] { before[0] + step.Item2, before[1] + step.Item3 }, Cel(r));
                }
            }
        }

        [Fact]
        public void OkHandsOverSwatchColourAndPosition()
        {
            using (var r = new Rainbow(Color.Red, 0, 0))
            {
                var pb = Field<PictureBox>(r, "pictureBox1");
                var bmp = new Bitmap(pb.Image.Width, pb.Image.Height);
                for (int x = 0; x < bmp.Width; x++)
                    for (int y = 0; y < bmp.Height; y++)
                        bmp.SetPixel(x, y, Color.FromArgb(x % 256, y % 256, 7));
                pb.Image = bmp;
                Color got = Color.Empty;
                int gx = 0, gy = 0;
                r.Wybrano_Color_Proc = c => got = c;
                r.ReturnXYpos_Proc = (x, y) => { gx = x; gy = y; };
                Raise(pb, "OnMouseMove", At(120, 150));
                Raise(Field<MPanel>(r, "buttonOk"), "OnMouseDown", At(5, 5));
                Assert.Equal(new[] { 100, 130 }, new[] { gx, gy });
                Assert.Equal(bmp.GetPixel(100 - Field<int>(r, "px"), 130 - Field<int>(r, "py")).ToArgb(), got.ToArgb());
                Assert.Null(r.Wybrano_Color_Proc);
            }
        }

        [Fact]
        public void HeldPanelRepeatsFaster()
        {
            using (var p = new MPanel())
            {
                int calls = 0;
                p.NacisnietoKlawisz_Proc = () => calls++;
                var timer = Field<Timer>(p, "timerLongKey");
                Raise(p, "OnMouseDown", At(1, 1));
                Assert.True(timer.Enabled);
                var intervals = new[] { timer.Interval, 0, 0, 0, 0 };
                for (int i = 1; i < 5; i++)
                {
                    typeof(MPanel).GetMethod("TimerLongKey_Tick", Any).Invoke(p, new object[] { timer, EventArgs.Empty });
                    intervals[i] = timer.Interval;
                }
                Assert.Equal(new[] { 500, 350, 200, 50, 50 }, intervals);
                Assert.Equal(5, calls);
                Raise(p, "OnMouseUp", At(1, 1));
                Assert.False(timer.Enabled);
                Assert.Equal(500, timer.Interval);
            }
        }
    }
}
