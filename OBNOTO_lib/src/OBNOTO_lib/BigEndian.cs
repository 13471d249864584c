using System.Globalization;
using System.Net;

namespace OBNOTO_lib
{
    public static class BigEndian
    {
        /// <summary>
        /// Zamienia kolejność bajtów liczby na sieciową (big endian).
        /// </summary>
        public static int ToBigEndian(int value)
        {
            return IPAddress.HostToNetworkOrder(value);
        }

        /// <summary>
        /// Liczba całkowita zapisana dziesiętnie w tekście.
        /// </summary>
        public static bool TryParse(string s, out int value)
        {
            return int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
        }
    }
}
