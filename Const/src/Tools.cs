using System;
using System.Drawing;
using Common;
using Microsoft.WindowsCE.Forms;
using System.Security.Cryptography;
using System.Text;

namespace Const
{
    public static class Tools
    {
        /// <summary>
        /// MD5 tekstu (UTF-8) jako 32 znaki szesnastkowe
        /// </summary>
        public static string GetMD5String(string tx)
        {
            using (MD5 md5 = MD5.Create())
            {
                StringBuilder sb = new StringBuilder();
                foreach (byte b in md5.ComputeHash(Encoding.UTF8.GetBytes(tx))) sb.Append(b.ToString("x2"));
                return sb.ToString();
            }
        }

        /// <summary>
        /// Milisekundy od startu systemu (GetTickCount).
        /// </summary>
        public static int Ticks()
        {
            return Environment.TickCount;
        }

        /// <summary>
        /// Czy w stanie jest ustawiony bit (maska) bit.
        /// </summary>
        public static bool IsBit(uint stan, uint bit)
        {
            return (stan & bit) != 0;
        }

        /// <summary>
        /// Pierwsze len bajtów jako tekst szesnastkowy (małe litery, bez odstępów).
        /// </summary>
        public static string ByteArrayToHexString(byte[] buf, int len)
        {
            StringBuilder sb = new StringBuilder(len * 2);
            for (int i = 0; i < len && i < buf.Length; i++)
                sb.Append(buf[i].ToString("x2"));
            return sb.ToString();
        }

        /// <summary>
        /// Kolor z liczby 0xRRGGBB (nieprzezroczysty).
        /// </summary>
        public static Color UInt2Color(uint color)
        {
            return Color.FromArgb((int)((color >> 16) & 0xFF), (int)((color >> 8) & 0xFF), (int)(color & 0xFF));
        }

        /// <summary>
        /// Czcionka przez LogFont (ClearType): krój font, wysokość w pikselach = rozmiar w punktach przy 96 dpi.
        /// </summary>
        public static Font DoLogFont(Font font)
        {
            LogFont lf = new LogFont();
            lf.Height = -(int)(font.SizeInPoints * 96 / 72);
            lf.FaceName = font.Name;
            lf.Quality = LogFontQuality.ClearType;
            return FontTools.FromLogFont(lf);
        }
    }
}
