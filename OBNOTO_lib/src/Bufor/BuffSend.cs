using System;
using System.Text;

namespace Bufor
{
    public class BuffSend
    {
        /// <summary>
        /// Składa ramkę: nagłówek podany szesnastkowo (64 cyfry = 32 bajty), potem treść (XML/JSON) jako tekst.
        /// </summary>
        public static byte[] PrepareBuffSend(string hexHeader, string body)
        {
            int hdrLen = hexHeader.Length / 2;
            byte[] txt = body == null ? new byte[0] : Encoding.UTF8.GetBytes(body);
            byte[] buf = new byte[hdrLen + txt.Length];
            for (int i = 0; i < hdrLen; i++)
                buf[i] = Convert.ToByte(hexHeader.Substring(i * 2, 2), 16);
            Array.Copy(txt, 0, buf, hdrLen, txt.Length);
            return buf;
        }
    }
}
