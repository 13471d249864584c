/*
 * Declares two callback delegate types: one taking a Bitmap, one taking an int.
 */
using System.Drawing;
using System.Windows.Forms;

   namespace PhotoFrame
   {
        public delegate void FormRefreshDelegate(Bitmap bmp);
        public delegate void ZmianaSuwakaDelegate(int procent);
}
