using System;
using System.Drawing;
using Microsoft.WindowsCE.Forms;

namespace Common
{
    public static class FontTools
    {
        /// <summary>
        /// Font z LogFont: nazwa kroju i |Height| w pikselach (Font.FromLogFont w Mono przyjmuje tylko własną strukturę).
        /// </summary>
        public static Font FromLogFont(LogFont lf)
        {
            return new Font(lf.FaceName, Math.Abs(lf.Height), GraphicsUnit.Pixel);
        }
    }
}
