/*
 * Shows a borderless, topmost, full-screen analog clock that redraws on every one-second timer
 * tick and closes on any mouse click. Each paint renders the black fill, background image, three
 * hands through ClockHands, then the alert and status overlays into an off-screen bitmap, and
 * copies it to the window in one call. Message2P2 callbacks, wired in Load, replace the alert
 * buffer and update the status buffer that the next paint reads. flClose stops painting once
 * closing starts.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using AnalogClock.Properties;
using WidgetCommon;

namespace AnalogClock
{
    public partial class Form1 : Form
    {
        private readonly Color frColor = Color.White;

        private Message2P2 Message2P2;
        private readonly DrawStatus DrawStatus;
        private BuffMessagesSaver messagesSaver = null;

        private readonly int scrw, scrh, xCenter, yCenter;
        private readonly ClockHands ClockHands;//рисует минутную и секунд.стрелки.
        private bool flClose;

        public Form1()
        {
            scrw = Screen.PrimaryScreen.WorkingArea.Width;
            scrh = Screen.PrimaryScreen.WorkingArea.Height;
            InitializeComponent();
            DrawStatus = new DrawStatus(Screen.PrimaryScreen.Bounds.Width, Screen.PrimaryScreen.Bounds.Height)
            {
                BufStatus = new BufStatus()
            };
            // The hand centre is half the clock image's size, e.g. a 400 by 300 image gives (200,
            // 150).
            xCenter = (Resources.analogClock.Width / 2);
            yCenter = (Resources.analogClock.Height / 2);
            ClockHands = new ClockHands(new DrawTrapeze());//Выбор какие рисовать стрелки
            ClockHands.SetCenter(xCenter, yCenter, Height);
        }

        /// <summary>
        /// Left empty so the background is never erased separately; OnPaint covers the whole client
        /// area itself, which avoids flicker.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
        }

        protected override void OnPaint(PaintEventArgs pe)
        {
            if (flClose) return;
            using (var doubleBufImage = new Bitmap(ClientRectangle.Width, ClientRectangle.Height))
            using (var graph = Graphics.FromImage(doubleBufImage))
            {
                using (var brush = new SolidBrush(Color.Black))
                    graph.FillRectangle(brush, ClientRectangle);
                using (var bckgrnd = Resources.clock_bckgrnd_03_1)
                    graph.DrawImage(bckgrnd, 0, 0);
                DateTime dt = DateTime.Now;
                // Hour angle in radians: 30 degrees per hour plus the minute fraction, so 3:30
                // gives (3 + 0.5) * 30 = 105 degrees.
                float fDHour = (float)((((dt.Hour % 12) + (dt.Minute / 60f)) * 30f) * Math.PI / 180);
                ClockHands.Paint(5f, 0.45d, Color.Silver, fDHour, graph, 0);

                // Six degrees per minute plus the second fraction, so 15 min 30 s gives 93
                // degrees.
                float fMinute = (float)(((dt.Minute % 60) + (dt.Second / 60f)) * 6 * Math.PI / 180);
                ClockHands.Paint(4f, 0.55d, Color.Silver, fMinute, graph, 1);

                // Uses whole seconds only, so the hand jumps once per tick.
                float fSeconds = (float)(dt.Second * 6 * Math.PI / 180);
                ClockHands.Paint(3f, 0.6d, Color.Silver, fSeconds, graph, 2);

                DrawAlert.Print(messagesSaver, graph, frColor, scrw, scrh);
                DrawStatus.Print(graph);
                pe.Graphics.DrawImage(doubleBufImage, 0, 0);
            }
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            Refresh();
            DrawStatus?.PollStatus();
        }

        private void Form1_Load(object sender, EventArgs e)
        {
            Bounds = Screen.PrimaryScreen.Bounds;//Maximized без оконного менеджера (X11) не занимает весь экран
            Message2P2 = new Message2P2();
            Message2P2.RcvMessBytesAlertProc += RvcAlert;
            Message2P2.RcvMessBytesStatusProc += RvcStatus;
        }

        private void RvcAlert(object obj)
        {
            // Replaces the buffer outright; a null value is passed on to DrawAlert.Print as is.
            messagesSaver = (BuffMessagesSaver)obj;
        }

        private void RvcStatus(object obj)
        {
            // A null status is ignored and the previous status stays on screen.
            if (obj != null)
                DrawStatus.BufStatus.SetStus((BufStatus)obj);
        }

        private void Form1_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                // Set before the timer stops so any paint still arriving returns at once.
                flClose = true;
                timer1.Enabled = false;
                System.Threading.Thread.Sleep(10);
                Close();
            }
            catch { }
        }

        private void Form1_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            timer1.Enabled = false;
        }
    }
}
