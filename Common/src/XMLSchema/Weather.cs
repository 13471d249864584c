using System.Xml.Serialization;

namespace XMLSchema
{
    /// <summary>
    /// Konfiguracja ekranu pogody (WeatherClock.exe.config)
    /// </summary>
    public class Weather
    {
        public string geoLocation;
        public TemperatureUnit temperatureUnit;
        public WindSpeedUnit windSpeedUnit;

        [XmlElement(IsNullable = true)]
        public uint? fontColor;
    }
}
