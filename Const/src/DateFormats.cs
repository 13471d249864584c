using System;
using System.Globalization;

namespace Const
{
    public static class DateFormats
    {
        /// <summary>
        /// Aktualny czas UTC jako tekst (do logów).
        /// </summary>
        public static string UtcNowString()
        {
            return DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
        }
    }
}
