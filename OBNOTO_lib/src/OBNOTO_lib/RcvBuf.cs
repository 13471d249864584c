/*
 * Splits a received buffer into a fixed 32-byte header and a UTF-8 text body. Both overloads
 * return the length they were given.
 */
using System;


namespace OBNOTO_lib
{
    public static class RcvBuf
    {
        public static int Parse2Hdr_and_Data(int port, byte[] buf, out byte[] bufHdr, out String txData)
        {
            return Parse2Hdr_and_Data(port, buf, buf.Length, out  bufHdr, out  txData);
        }

        public static int Parse2Hdr_and_Data(int port, byte[] buf, int len, out byte[] bufHdr, out String txData)
        {
            txData = null;
            bufHdr = new byte[32];
            // For a short buffer, only len bytes are copied, the rest of the header stays zero and
            // txData remains null. For len 40, the first 32 bytes form the header and bytes 32–39
            // become txData.
            if (len <= 32)
            {
                Array.Copy(buf, bufHdr, len);
                return len;
            }

            Array.Copy(buf, 0, bufHdr, 0, 32);
            txData = System.Text.Encoding.UTF8.GetString(buf, 32, len - 32);
            return len;
        }

    }
}
