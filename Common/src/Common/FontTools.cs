using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;

namespace Common
{
    public class FontTools
    {
        /// <summary>
        /// Font z LogFont: nazwa kroju i |Height| w pikselach (Font.FromLogFont w Mono przyjmuje tylko własną strukturę).
        /// </summary>
        public static Font FromLogFont(LogFont lf)
        {
            return new Font(lf.FaceName, Math.Abs(lf.Height), GraphicsUnit.Pixel);
        }

        /// <summary>
        /// Największy rozmiar (od rozmiaru font w dół, najmniej 1), w którym txt mieści się w width pikselach kontrolki ctrl.
        /// </summary>
        public float GetSizeFont(Control ctrl, Font font, int width, string txt)
        {
            using (Graphics g = ctrl.CreateGraphics())
            {
                FontAdapter fd = new FontAdapter();
                fd.Calculate(g, font, width, txt, 1);
                return fd.SizeFont;
            }
        }
    }
}
