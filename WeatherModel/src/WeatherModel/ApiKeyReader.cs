using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace WeatherModel
{
    /// <summary>
    /// Klucze API OpenWeatherMap z pliku XML (WeatherConfiguration)
    /// </summary>
    public static class ApiKeyReader
    {
        public static string ConfigPath = "NANDFlash/TELDEVIA/WeatherConfiguration.xml";

        public static WeatherConfiguration GetApiKeys()
        {
            if (!File.Exists(ConfigPath))
            {
                return new WeatherConfiguration { ApiKeys = new List<string>() };
            }
            using (var fs = File.OpenRead(ConfigPath))
            {
                var cfg = (WeatherConfiguration)new XmlSerializer(typeof(WeatherConfiguration)).Deserialize(fs);
                if (cfg.ApiKeys == null)
                {
                    cfg.ApiKeys = new List<string>();
                }
                return cfg;
            }
        }
    }
}
