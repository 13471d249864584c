/*
 * Wraps a ProgressForm that callers show, update with text and font, and close. Init must run
 * first, because every other method uses the form it creates. SetTimeout starts a background
 * watcher that calls ProgressFinished_Proc unless Stop runs before the timeout ends.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace progbar
{
    public delegate void ProgressFinished_Delegate();

    public class Progress
    {
        private ProgressForm form;
        public ProgressFinished_Delegate ProgressFinished_Proc = null;
        /// <summary>
        /// Set by Stop and polled by the watcher thread, so Stop cancels a pending timeout
        /// callback.
        /// </summary>
        private bool _stop;
        
        public void Refresh()
        {
            form.Refresh();
        }
 
        public void SetFont(Font font)//przekazuje czcionkę.
        {
            form.Font = font;
        }
        
        public void SetInfo(string tx)
        {
            form.Info = tx;
        }

        public void Init(Bitmap tlo, Bitmap bmp1pix)
        {
            _stop = false;
            form = new ProgressForm(tlo, bmp1pix);
        }
        public void Start()
        {
            form.OpenForm();
        }
        public void Stop()
        {
            _stop = true;
            form.CloseFunc();
        }
        
        public void SetTimeout(int timeout)//Ustawienie komunikatu o czasie przekroczenia wykonania causky.
        {
            if (timeout <= 0) return;
            Thread thread = new Thread(()=>StartTimerProgress(timeout))
                                                           {Name = "StartTimerProgressFormThread", IsBackground = true};
            thread.Start();
        }
        
        private void StartTimerProgress(int timeout)
        {
            int start = Environment.TickCount;
            // Subtracting tick counts keeps elapsed time right even when Environment.TickCount
            // wraps.
            while ((Environment.TickCount - start) < timeout)
            {
                if (_stop) return;
                // Polling every 100 ms means a Stop can take up to about that long to be noticed.
                Thread.Sleep(100);
            }
            // Runs on the watcher thread, not the thread that owns the form.
            if (ProgressFinished_Proc != null) ProgressFinished_Proc();
        }
        
    }
}
