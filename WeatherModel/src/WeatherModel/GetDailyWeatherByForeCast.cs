namespace WeatherModel
{
    /// <summary>
    /// Prognoza dzienna (forecast/daily) przez GetWeatherModel
    /// </summary>
    public class GetDailyWeatherByForeCast : WeatherProcess
    {
        private readonly GetWeatherModel model = new GetWeatherModel();
        private int cntDays;

        /// <summary>
        /// mode: format odpowiedzi serwisu; GetWeatherModel zawsze pyta o xml
        /// </summary>
        public override void Init(string localize, string mode, XMLSchema.TemperatureUnit unit, string lang, int cntDays)
        {
            this.cntDays = cntDays;
            model.InitWeather(lang, unit, localize);
        }

        public override weatherdata Get()
        {
            return model.GetWeatherDaily(cntDays);
        }
    }
}
