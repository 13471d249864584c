/*
 * Builds and checks a session challenge. Mieszaj encrypts a random two-hex-digit prefix, a fixed
 * marker and the session ID, using a key built from the session and key strings. OdMieszaj
 * decrypts received bytes with the same derived key. It then compares them, without the prefix,
 * against the marker plus session.
 */
using System;
using System.Text;
using CryptographyRijndael;

namespace FileManager
{
    class Mieszanka
    {
        const string FilMng = "__FileManager=";
        private byte[] bWzr(string sesja)
        {
            Random obj = new Random();
            // Next(255) yields 0 to 254, so X2 always gives exactly two hex digits, which
            // OdMieszaj skips.
            return System.Text.Encoding.ASCII.GetBytes(string.Format("{2:X2}{0}{1}", FilMng, sesja, (byte)obj.Next(255)));
        }
        private byte[] kd(string session, string key)
        {
            // For session "abc" and key "k" this gives "k***abc&&&k".
            return System.Text.Encoding.ASCII.GetBytes(string.Format("{1}***{0}&&&{1}", session, key));
        }
        internal byte[] Mieszaj(string session, string key)
        {
            byte[] tx;
            byte[] baz;
            try
            {
                baz = bWzr(session);
                tx = new byte[baz.Length];
                byte[] klucz = kd(session, key);
                Rijndael rijandel = new Rijndael();
                rijandel.Encode(ref tx, baz, (byte)baz.Length, klucz, (byte)klucz.Length, true);

                // miszanka
                return tx;
            }
            catch (Exception)
            {
            }
            // Any exception while building or encoding the challenge ends here and yields null.
            return null;
        }
        internal bool OdMieszaj(byte[] rcv, string sesja, string klkdw)
        {
            byte[] txt = new byte[rcv.Length];
            byte[] klucz = kd(sesja, klkdw);
            Rijndael rijandel = new Rijndael();
            rijandel.Decode(ref txt, rcv, (byte)rcv.Length, klucz, (byte)klucz.Length, true);
            string Recinfo = System.Text.Encoding.ASCII.GetString(txt, 2, (txt.Length - 2));
            string info = string.Format("{0}{1}", FilMng, sesja);

            return (string.Compare(Recinfo, info) == 0);
        }
    }
}
