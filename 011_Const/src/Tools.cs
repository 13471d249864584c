using System.Text;

namespace Const
{
    public static class Tools
    {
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
    }
}
