using System;
using System.Drawing;
using System.Windows.Forms;
using WeatherClock.Weather;

namespace WeatherClock
{
    public partial class Form1 : Form
    {
        private readonly WeatherView weatherView = new WeatherView();
        private readonly int scrw, scrh;
        private bool flClose;

        public Form1()
        {
            scrw = Screen.PrimaryScreen.Bounds.Width;
            scrh = Screen.PrimaryScreen.Bounds.Height;
            InitializeComponent();
            weatherView.Init("pl", new Rectangle(0, 0, scrw, scrh - WeatherView.Bottom), this);
        }

        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
        }

        protected override void OnPaint(PaintEventArgs pe)
        {
            if (flClose) return;
            using (var doubleBufImage = new Bitmap(ClientRectangle.Width, ClientRectangle.Height))
            using (var graph = Graphics.FromImage(doubleBufImage))
            {
                using (var background = new SolidBrush(WeatherView.ColorBackGround))
                    graph.FillRectangle(background, ClientRectangle);
                weatherView.GetWeatherBitMap(graph, 0, 0);

                var brush = new SolidBrush(WeatherView.ColorFont);
                int top = ClientRectangle.Height - WeatherView.Bottom + WeatherView.LabelMarg;
                graph.DrawString(weatherView.GetTxtSerwisWeatherName(), weatherView.FontAbout, brush, WeatherView.LabelMarg, top);
                string update = weatherView.GetTxtLasTWeatherUpdate();
                SizeF size = graph.MeasureString(update, weatherView.FontAbout);
                graph.DrawString(update, weatherView.FontAbout, brush, ClientRectangle.Width - size.Width - WeatherView.LabelMarg, top);
                brush.Dispose();
                pe.Graphics.DrawImage(doubleBufImage, 0, 0);
            }
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            Refresh();
        }

        private void Form1_Load(object sender, EventArgs e)
        {
            Bounds = Screen.PrimaryScreen.Bounds; // Maximized bez menedżera okien (X11) nie zajmuje całego ekranu
        }

        private void Form1_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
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
            weatherView.Stop();
        }
    }
}
