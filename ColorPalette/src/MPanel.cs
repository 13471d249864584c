/*
 * Turns a panel into a touch button that paints itself and repeats its action while held. A press
 * calls NacisnietoKlawisz_Proc once and starts timerLongKey, whose ticks call it again at
 * shrinking intervals until release stops the timer and restores 500 ms. OnPaint builds the
 * background colour, an optional icon and a centred caption on an off-screen bitmap. Init sizes
 * the panel first, either from the icon or from explicit dimensions.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Microsoft.WindowsCE.Forms;
namespace ColorPalette
{
    public class MPanel : Panel
    {
        public string Caption { get; set; }
        public Color ForegroundColor = Color.White;
        public Color BackgroundColor = Color.White;
        Bitmap ikoBmp = null;
        public NacisnietoKlawisz_Delegate NacisnietoKlawisz_Proc;
        private readonly Timer timerLongKey;
        public MPanel()
        {
            //klawisz będzie się automatycznie powtarzał gdy nie puście 
            this.timerLongKey = new Timer();
            this.timerLongKey.Enabled = false;
            this.timerLongKey.Interval = 500;
            this.timerLongKey.Tick += new EventHandler(TimerLongKey_Tick);
            this.MouseDown += new MouseEventHandler(MMouseDown);
            this.MouseUp += new MouseEventHandler(MMouseUP);
        }

        /// <summary>
        /// Each tick cuts the next wait by 150 ms, with a floor of 50 ms: 500 becomes 350, then
        /// 200, then 50, and it stays there, so repeats speed up the longer the press lasts.
        /// </summary>
        void TimerLongKey_Tick(object sender, EventArgs e)
        {
            int i = this.timerLongKey.Interval;
            i -= 150;
            if (i < 50)
            {
                i = 50;
            }
            this.timerLongKey.Interval = i;
            if (NacisnietoKlawisz_Proc != null)
            {
                NacisnietoKlawisz_Proc();
            }
        }

        void MMouseDown(object sender, MouseEventArgs e)
        {
            if (this.NacisnietoKlawisz_Proc != null)
            {
                NacisnietoKlawisz_Proc();
            }
            // The first repeat comes only after the full 500 ms, so a short tap fires the callback
            // just once.
            this.timerLongKey.Enabled = true;
        }

        void MMouseUP(object sender, MouseEventArgs e)
        {
            this.timerLongKey.Enabled = false;
            // Restoring the interval makes the next press start at the slow rate again.
            this.timerLongKey.Interval = 500;
        }

        public void Init(Bitmap bmp)
        {
            this.ikoBmp = bmp;
            this.Visible = true;
            // bmp must not be null, because its dimensions set the panel's size.
            this.Width = this.ikoBmp.Width;
            this.Height = this.ikoBmp.Height;
        }
        public void Init(int width, int heigh)
        {
            this.Visible = true;
            this.Width = width;
            this.Height=heigh;
        }
        
        /// <summary>
        /// Left empty so nothing is erased before OnPaint, which covers every pixel by drawing the
        /// finished bitmap in one step.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
            return;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            using (var tb = new Bitmap(this.Width, this.Height))
            {
                using (var g2 = Graphics.FromImage(tb))
                {
                    using (var brush = new SolidBrush(this.BackgroundColor))
                    {
                        g2.FillRectangle(brush, 0, 0, this.Width, this.Height);
                    }
                    if (ikoBmp != null)
                    {
                        g2.DrawImage(this.ikoBmp, 0, 0);
                    }
                    if (!string.IsNullOrEmpty(this.Caption))
                    {
                        LogFont logFont = new LogFont();
                        logFont.FaceName = "Arial";
                        logFont.Height = 40;
                        logFont.Quality = LogFontQuality.AntiAliased;
                        var font = Common.FontTools.FromLogFont(logFont);
                        var txtSize = g2.MeasureString(this.Caption, font);
                        // Centres the caption: in a 100-pixel-wide panel, a 60-pixel-wide text
                        // starts at x = 20, and y is shifted 2 pixels lower.
                        int x = (int)(this.Width - txtSize.Width) / 2;
                        int y = (int)((this.Height - txtSize.Height) / 2.0f)+2;
                        using (var brush = new SolidBrush(this.ForegroundColor))
                        {
                            g2.DrawString(this.Caption, font, brush, x, y);
                        }
                        font.Dispose();
                    }
                    e.Graphics.DrawImage(tb, 0, 0);
                }
            }
        }
    }
}
