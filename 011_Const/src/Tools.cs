using System;

namespace Const
{
    public static class Tools
    {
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
    }
}
