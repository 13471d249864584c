/*
 * Shows a borderless, topmost progress window sized to a background bitmap and centred on the
 * primary screen's working area. A one-shot timer opens it modally. Each paint composes three
 * layers in an off-screen bitmap before copying it to the window: the background, a fill of
 * repeated narrow tiles sized from a fixed step over Max, and centred Info text. Refresh and
 * CloseFunc can be called from other threads and are marshalled to the form's thread with Invoke.
 */
using System.Drawing;
using System.Windows.Forms;

namespace progbar
{
    /// <summary>
    /// Progress Form
    /// </summary>
    public class ProgressForm : Form
    {
        /// <summary>
        /// Поле для хранения изображения фона, для показа прогресса операции
        /// </summary>
        private readonly Bitmap bmpBackgroundProgress;
        /// <summary>
        /// Поле для хранения изображения блока прогресса (шириной 1 px)
        /// </summary>
        private readonly Bitmap bmp1pixPase;
        /// <summary>
        /// Переменная для хранения прогресса
        /// </summary>
        private const int step = 0;//индикатор, что выполняется некая операция
        /// <summary>
        /// Информационное сообщение прогресса
        /// </summary>
        public string Info { get; set; }
        /// <summary>
        /// Maximum value
        /// </summary>
        public long Max { get; set; }
        /// <summary>
        /// Progress form constructor
        /// </summary>
        /// <param name="background">Background for progress bar</param>
        /// <param name="bmp1pix">Background progress block (by 1 pix)</param>
        public ProgressForm(Bitmap background, Bitmap bmp1pix)
        {
            InitializeComponent();

            // The window takes the background's size, so with no border the image painted in
            // OnPaint covers the whole window.
            Height = background.Height;
            Width = background.Width;

            bmpBackgroundProgress = background;
            bmp1pixPase = bmp1pix;

            StartPosition = FormStartPosition.Manual; // the desktop default placement would override Left/Top (the device has none)

            // Centres the window on the working area; for example, a width of 1920 and a 500-pixel
            // form give Left = 710, and integer division drops any half pixel.
            Left = (Screen.PrimaryScreen.WorkingArea.Width - Width) / 2;
            Top = (Screen.PrimaryScreen.WorkingArea.Height - Height) / 2;
        }

        private delegate void RefreshDelegate();
        /// <summary>
        /// If form painting using Graphics
        /// </summary>
        public new void Refresh()
        {
            // Invoke blocks the calling thread until base.Refresh has run on the thread that owns
            // the window handle.
            if (InvokeRequired)
            {
                Invoke(new RefreshDelegate(base.Refresh));
            }
            else
            {
                base.Refresh();
            }
        }
        /// <summary>
        /// Overrides Form.PaintBackground method and skips background painting
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
            // Skipping the erase avoids a flash of BackColor before OnPaint covers the window with
            // its composed bitmap.
            return;
        }
        /// <summary>
        /// Overrides Form.Paint method and draws necessary information
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            // Drawing everything into this bitmap and copying it once keeps partly drawn frames
            // off the screen.
            using (Bitmap bmp = new Bitmap(bmpBackgroundProgress.Width, bmpBackgroundProgress.Height))
            {
                using (var graph = Graphics.FromImage(bmp))
                {
                    graph.DrawImage(bmpBackgroundProgress, 0, 0);

                    // Skips the fill when Max is zero or negative, so the ratio never has a zero
                    // divisor.
                    if (Max > 0)
                    {
                        float percent = (float)step / this.Max;

                        int percProgress = (int)percent;
                        int fill = 0;
                        // Tiles the narrow block rightward from x = 0 by its own width until fill
                        // reaches percProgress; for percProgress 5 and a 2-pixel tile it draws at
                        // 0, 2 and 4, so the fill can overrun by up to one tile.
                        while (fill < percProgress)
                        {
                            graph.DrawImage(this.bmp1pixPase, fill, 0);
                            fill += this.bmp1pixPase.Width;
                        }
                    }

                    if (!string.IsNullOrEmpty(Info))
                    {
                        var strSize = graph.MeasureString(Info, Font);
                        // Centres the text from its measured size, truncating to whole pixels like
                        // the window position.
                        var x = (int)((Width - strSize.Width) / 2);
                        var y = (int)((Height - strSize.Height) / 2);
                        using (var brush = new SolidBrush(Color.White))
                        {
                            graph.DrawString(Info, Font, brush, x, y);
                        }
                    }
                    e.Graphics.DrawImage(bmp, 0, 0);
                }
            }
        }
        /// <summary>
        /// Timer tick event
        /// </summary>
        private void timer1_Tick(object sender, System.EventArgs e)
        {
            // Disabling the 10 ms timer first makes it fire only once; ShowDialog blocks inside
            // this handler while the modal loop still dispatches timer ticks.
            timer1.Enabled = false;
            OpenForm();
        }
        /// <summary>
        /// Open form and show progress
        /// </summary>
        public void OpenForm()
        {
            ShowDialog();
        }
        /// <summary>
        /// Закрыть окно
        /// </summary>
        private void CloseForm()
        {
            // Setting DialogResult ends the modal loop that ShowDialog started in OpenForm.
            DialogResult = DialogResult.OK;
            Close();
        }

        private delegate void CloseDelegate();
        /// <summary>
        /// If form closing using from other thread
        /// </summary>
        public void CloseFunc()
        {
            if (InvokeRequired)
            {
                // Runs CloseForm on the form's thread and waits for it to finish.
                Invoke(new CloseDelegate(CloseForm));
            }
            else
            {
                CloseForm();
                base.Dispose();
            }
        }
        /// <summary>
        /// Dispose this form
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private System.ComponentModel.IContainer components;
        internal System.Windows.Forms.Timer timer1;
        private void InitializeComponent()
        {
            this.timer1 = new System.Windows.Forms.Timer();
            this.SuspendLayout();
            // 
            // timer1
            // 
            this.timer1.Interval = 10;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // ProgressForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.BackColor = System.Drawing.SystemColors.ControlDark;
            this.ClientSize = new System.Drawing.Size(502, 67);
            this.ControlBox = false;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "ProgressForm";
            this.Text = "ProgressForm";
            this.TopMost = true;
            this.ResumeLayout(false);
        }
    }
}
