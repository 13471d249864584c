using System;
using System.Net;
using WeatherCommon;
using WeatherModel;
using XMLSchema;

namespace Examples
{
    static class WeatherExamples
    {
        /// <summary>
        /// weather PLACE [DAYS]: prognoza dzienna i pogoda bieżąca (klucze z NANDFlash/TELDEVIA/WeatherConfiguration.xml)
        /// </summary>
        public static int Weather(string[] a)
        {
            var model = new GetWeatherModel();
            model.InitWeather("pl", TemperatureUnit.Celcium, a[1]);
            var conv = new TemperatureConversion();
            try
            {
                var wd = model.GetWeatherDaily(a.Length > 2 ? int.Parse(a[2]) : 3);
                if (wd == null)
                {
                    Console.WriteLine("no API keys in " + ApiKeyReader.ConfigPath);
                    return 1;
                }
                Console.WriteLine("{0}, {1}  sunrise {2}  sunset {3}", wd.location.name, wd.location.country, wd.sun.rise, wd.sun.set);
                foreach (var t in wd.forecast.time)
                {
                    Console.WriteLine("{0}  {1} {2}  {3:0.0} / {4:0.0} C  {5} {6}  {7} {8}  wind {9:0.0} m/s = {10:0.0} km/h {11}",
                        t.day, t.symbol.number, t.symbol.name,
                        conv.ConvertFromKelvin(TemperatureUnit.Celcium, t.temperature.min),
                        conv.ConvertFromKelvin(TemperatureUnit.Celcium, t.temperature.max),
                        t.pressure.value, t.pressure.unit, t.humidity.value, t.humidity.unit,
                        WindSpeedConversion.Convert(WindSpeedUnit.MS, t.windSpeed.mps),
                        WindSpeedConversion.Convert(WindSpeedUnit.KPH, t.windSpeed.mps), t.windDirection.code);
                }
                var cur = model.GetActualy();
                Console.WriteLine("now: {0}  {1:0.0} C  {2} {3}  {4} {5}  wind {6:0.0} m/s {7}", cur.weather.value,
                    conv.ConvertFromKelvin(TemperatureUnit.Celcium, cur.temperature.value),
                    cur.pressure.value, cur.pressure.unit, cur.humidity.value, cur.humidity.unit,
                    cur.wind.speed.value, cur.wind.direction.code);
                return 0;
            }
            catch (WebException ex)
            {
                Console.WriteLine("error: " + ex.Message);
                return 1;
            }
        }
    }
}
