namespace WeatherClock.TxtLang
{
    /// <summary>
    /// Teksty ekranu pogody (po polsku): miesiące, dni tygodnia, brak serwisu
    /// </summary>
    public static class TxtConst
    {
        public const string TX_STYCZEN_L = "Styczeń";
        public const string TX_LUTY_L = "Luty";
        public const string TX_MARZEC_L = "Marzec";
        public const string TX_KWIECIEN_L = "Kwiecień";
        public const string TX_MAJ_L = "Maj";
        public const string TX_CZERWIEC_L = "Czerwiec";
        public const string TX_LIPEC_L = "Lipiec";
        public const string TX_SIERPIEN_L = "Sierpień";
        public const string TX_WRZESIEN_L = "Wrzesień";
        public const string TX_PAZDZIERNIK_L = "Październik";
        public const string TX_LISTOPAD_L = "Listopad";
        public const string TX_GRUDZIEN_L = "Grudzień";

        public const string TX_STYCZEN_S = "sty";
        public const string TX_LUTY_S = "lut";
        public const string TX_MARZEC_S = "mar";
        public const string TX_KWIECIEN_S = "kwi";
        public const string TX_MAJ_S = "maj";
        public const string TX_CZERWIEC_S = "cze";
        public const string TX_LIPEC_S = "lip";
        public const string TX_SIERPIEN_S = "sie";
        public const string TX_WRZESIEN_S = "wrz";
        public const string TX_PAZDZIERNIK_S = "paź";
        public const string TX_LISTOPAD_S = "lis";
        public const string TX_GRUDZIEN_S = "gru";

        public const string TX_NIEDZIELA_L = "Niedziela";
        public const string TX_PONIEDZIALEK_L = "Poniedziałek";
        public const string TX_WTOREK_L = "Wtorek";
        public const string TX_SRODA_L = "Środa";
        public const string TX_CZWARTEK_L = "Czwartek";
        public const string TX_PIATEK_L = "Piątek";
        public const string TX_SOBOTA_L = "Sobota";

        public const string TX_SERWIS_WEATHER_NIEDOSTEPNY = "Serwis pogody niedostępny";
    }
}
