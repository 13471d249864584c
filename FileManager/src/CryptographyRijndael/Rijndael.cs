using System;
using System.Security.Cryptography;

namespace CryptographyRijndael
{
    /// <summary>
    /// Rijndael w trybie CFB (8-bitowe sprzężenie, bez dopełnienia): wynik tej samej długości co dane.
    /// Klucz AES to SHA-256 z bajtów klucza, wektor IV to MD5 z tych samych bajtów.
    /// </summary>
    public class Rijndael
    {
        public void Encode(ref byte[] output, byte[] input, byte len, byte[] key, byte keyLen, bool cfb)
        {
            Do(true, ref output, input, len, key, keyLen);
        }

        public void Decode(ref byte[] output, byte[] input, byte len, byte[] key, byte keyLen, bool cfb)
        {
            Do(false, ref output, input, len, key, keyLen);
        }

        private static void Do(bool encode, ref byte[] output, byte[] input, byte len, byte[] key, byte keyLen)
        {
            using (RijndaelManaged alg = new RijndaelManaged())
            {
                alg.Mode = CipherMode.CFB;
                alg.FeedbackSize = 8;
                alg.Padding = PaddingMode.None;
                using (SHA256 sha = SHA256.Create()) alg.Key = sha.ComputeHash(key, 0, keyLen);
                using (MD5 md5 = MD5.Create()) alg.IV = md5.ComputeHash(key, 0, keyLen);
                using (ICryptoTransform tr = encode ? alg.CreateEncryptor() : alg.CreateDecryptor())
                {
                    byte[] res = tr.TransformFinalBlock(input, 0, len);
                    Array.Copy(res, output, len);
                }
            }
        }
    }
}
