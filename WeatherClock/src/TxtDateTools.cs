/*
 * Maps calendar numbers to display strings held as TxtConst constants: month numbers to long or
 * short month names, and System.DayOfWeek values to long day names. Each lookup is a plain switch.
 * Any value outside the handled cases yields an empty string instead of throwing, so callers can
 * pass unchecked input.
 */
namespace WeatherClock.Weather
{
    using TxtLang;

    /// <summary>
    /// Stateless holder of static lookups. WeatherView uses GetMonthOfYearShort to build its
    /// last-update text.
    /// </summary>
    public class TxtDateTools
    {
        /// <summary>
        /// Month numbers follow DateTime.Month, so 1 gives TX_STYCZEN_L and 12 gives TX_GRUDZIEN_L;
        /// 0, 13 or a negative value falls to the default.
        /// </summary>
        public static string GetMonthOfYearLong(int num)
        {
            switch (num)
            {
                case 1:
                    return TxtConst.TX_STYCZEN_L;

                case 2:
                    return TxtConst.TX_LUTY_L;

                case 3:
                    return TxtConst.TX_MARZEC_L;

                case 4:
                    return TxtConst.TX_KWIECIEN_L;

                case 5:
                    return TxtConst.TX_MAJ_L;

                case 6:
                    return TxtConst.TX_CZERWIEC_L;

                case 7:
                    return TxtConst.TX_LIPEC_L;

                case 8:
                    return TxtConst.TX_SIERPIEN_L;

                case 9:
                    return TxtConst.TX_WRZESIEN_L;

                case 10:
                    return TxtConst.TX_PAZDZIERNIK_L;

                case 11:
                    return TxtConst.TX_LISTOPAD_L;

                case 12:
                    return TxtConst.TX_GRUDZIEN_L;

                // An out-of-range month returns empty rather than throwing, so a caller formatting
                // a date just gets a blank name.
                default:
                    return "";
            }
        }

        /// <summary>
        /// Uses the same numbering as GetMonthOfYearLong but returns the _S constants.
        /// GetTxtLasTWeatherUpdate passes DateTime.Month here, so March gives TX_MARZEC_S.
        /// </summary>
        public static string GetMonthOfYearShort(int num)
        {
            switch (num)
            {
                case 1:
                    return TxtConst.TX_STYCZEN_S;

                case 2:
                    return TxtConst.TX_LUTY_S;

                case 3:
                    return TxtConst.TX_MARZEC_S;

                case 4:
                    return TxtConst.TX_KWIECIEN_S;

                case 5:
                    return TxtConst.TX_MAJ_S;

                case 6:
                    return TxtConst.TX_CZERWIEC_S;

                case 7:
                    return TxtConst.TX_LIPEC_S;

                case 8:
                    return TxtConst.TX_SIERPIEN_S;

                case 9:
                    return TxtConst.TX_WRZESIEN_S;

                case 10:
                    return TxtConst.TX_PAZDZIERNIK_S;

                case 11:
                    return TxtConst.TX_LISTOPAD_S;

                case 12:
                    return TxtConst.TX_GRUDZIEN_S;

                default:
                    return "";
            }
        }

        /// <summary>
        /// Switches on the enum value itself, whose order starts at Sunday, so no weekday numbering
        /// is assumed. A value cast from an int outside 0 to 6 reaches the default.
        /// </summary>
        public static string GetDayOfWeekLong(System.DayOfWeek num)
        {
            switch (num)
            {
                case System.DayOfWeek.Sunday:
                    return TxtConst.TX_NIEDZIELA_L;

                case System.DayOfWeek.Monday:
                    return TxtConst.TX_PONIEDZIALEK_L;

                case System.DayOfWeek.Tuesday:
                    return TxtConst.TX_WTOREK_L;

                case System.DayOfWeek.Wednesday:
                    return TxtConst.TX_SRODA_L;

                case System.DayOfWeek.Thursday:
                    return TxtConst.TX_CZWARTEK_L;

                case System.DayOfWeek.Friday:
                    return TxtConst.TX_PIATEK_L;

                case System.DayOfWeek.Saturday:
                    return TxtConst.TX_SOBOTA_L;

                default:
                    return "";
            }
        }
    }
}
