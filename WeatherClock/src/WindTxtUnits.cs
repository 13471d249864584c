using XMLSchema;

namespace WeatherClock.Weather
{
    /// <summary>
    /// Tekst jednostki prędkości wiatru (Per_Hour jak km/h, domyślnie w WindSpeedConversion)
    /// </summary>
    public static class WindTxtUnits
    {
        public static string Get(XMLSchema.Weather weather)
        {
            switch (weather.windSpeedUnit)
            {
                case WindSpeedUnit.MS:
                    return "m/s";
                case WindSpeedUnit.MPH:
                    return "mph";
                case WindSpeedUnit.BFT:
                    return "Bft";
                case WindSpeedUnit.KN:
                    return "kn";
            }
            return "km/h";
        }
    }
}
