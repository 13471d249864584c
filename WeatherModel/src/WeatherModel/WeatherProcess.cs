namespace WeatherModel
{
    /// <summary>
    /// Pobieranie pogody dla ekranu: Init raz, potem Get co jakiś czas
    /// </summary>
    public abstract class WeatherProcess
    {
        public abstract void Init(string localize, string mode, XMLSchema.TemperatureUnit unit, string lang, int cntDays);

        public abstract weatherdata Get();
    }
}
