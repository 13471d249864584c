using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using WeatherCommon;
using WeatherModel;
using XMLSchema;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The OpenWeatherMap stand-in on a free loopback port (21500-21599), reached as the service through a proxy.
    /// </summary>
    public class WeatherServerFixture : IDisposable
    {
        public WeatherServer.Server Server;
        public int Port;
        readonly IWebProxy proxy = WebRequest.DefaultWebProxy;

        public WeatherServerFixture()
        {
            Server = new WeatherServer.Server(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "weather-places.txt"));
            for (int port = 21500; Port == 0; port++)
            {
                try { Port = Server.Start(port); }
                catch (System.Net.Sockets.SocketException) { if (port == 21599) throw; }
            }
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + Port + "/");
        }

        public void Dispose()
        {
            Server.Stop();
            WebRequest.DefaultWebProxy = proxy;
        }
    }

    [CollectionDefinition("weather")]
    public class WeatherCollection : ICollectionFixture<WeatherServerFixture>
    {
    }

    [Collection("weather")]
    public class WeatherTests
    {
        readonly WeatherServerFixture fx;

        public WeatherTests(WeatherServerFixture fx)
        {
            this.fx = fx;
        }

        /// <summary>
        /// A keys file with these keys; ApiKeyReader reads it at the next Init.
        /// </summary>
        internal static void Keys(params string[] keys)
        {
            var path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            File.WriteAllText(path, "<WeatherConfiguration><ApiKeys>"
                + string.Concat(Array.ConvertAll(keys, k => "<string>" + k + "</string>")) + "</ApiKeys></WeatherConfiguration>");
            ApiKeyReader.ConfigPath = path;
        }

        static GetWeatherModel Model(string place, params string[] keys)
        {
            Keys(keys);
            var model = new GetWeatherModel();
            model.InitWeather("pl", TemperatureUnit.Celcium, place);
            File.Delete(ApiKeyReader.ConfigPath);
            return model;
        }

        [Fact]
        public void DailyForecastIsReadFromTheServiceAnswer()
        {
            var wd = Model("Gdańsk, PL", "key").GetWeatherDaily(3);
            Assert.Equal("Gdańsk", wd.location.name);
            Assert.Equal("PL", wd.location.country);
            Assert.Equal(DateTime.UtcNow.ToString("yyyy-MM-dd") + "T06:40:00", wd.sun.rise);
            Assert.Equal(3, wd.forecast.time.Length);
            var t = wd.forecast.time[1];
            Assert.Equal(803, t.symbol.number);
            Assert.Equal(274.35f, t.temperature.min, 2);
            Assert.Equal(277.25f, t.temperature.max, 2);
            Assert.Equal(1012f, t.pressure.value);
            Assert.Equal("hPa", t.pressure.unit);
            Assert.Equal(80f, t.humidity.value);
            Assert.Equal(5.1f, t.windSpeed.mps, 2);
            Assert.Equal("W", t.windDirection.code);
            Assert.Equal("75", t.clouds.all);
        }

        [Fact]
        public void CurrentWeatherAndForecastByDays()
        {
            var model = Model("London", "key");
            var cur = model.GetActualy();
            Assert.Equal("London", cur.city.name);
            Assert.Equal("GB", cur.city.country);
            Assert.Equal(280.9f, cur.temperature.value, 2);
            Assert.Equal(9.8f, cur.wind.speed.value, 2);
            Assert.Equal("SW", cur.wind.direction.code);
            Assert.Equal(501, cur.weather.number);

            var days = model.GetForecastDays(2);
            Assert.Equal("London", days.location.name);
            Assert.Equal(2, days.Days.Count);
            Assert.Equal(8, days.Days[1].Count);
            Assert.All(days.Days[1], t => Assert.Equal(801, t.symbol.number));
        }

        [Fact]
        public void ApiKeysRotate()
        {
            var cfg = new WeatherConfiguration { ApiKeys = new List<string> { "a", "b", "c" } };
            var seen = new[] { cfg.GetOneApiKey(), cfg.GetOneApiKey(), cfg.GetOneApiKey(), cfg.GetOneApiKey() };
            Assert.Equal(3, new HashSet<string>(seen).Count);
            Assert.Equal(seen[0], seen[3]);
            Assert.Equal(string.Empty, new WeatherConfiguration { ApiKeys = new List<string>() }.GetOneApiKey());
        }

        [Fact]
        public void GetWeatherDailyTriesTheNextKeyAfterAFailure()
        {
            // a key left empty sends no APPID: the service answers 401 and the next key is tried
            var model = Model("Gdansk", "", "key");
            int before = fx.Server.Requests;
            Assert.NotNull(model.GetWeatherDaily(1));
            Assert.NotNull(model.GetWeatherDaily(1));
            Assert.True(fx.Server.Requests - before >= 3);

            var ex = Assert.Throws<WebException>(() => Model("Gdansk", "", "").GetWeatherDaily(1));
            Assert.Equal(HttpStatusCode.Unauthorized, ((HttpWebResponse)ex.Response).StatusCode);
            ex = Assert.Throws<WebException>(() => Model("Atlantis", "key").GetWeatherDaily(1));
            Assert.Equal(HttpStatusCode.NotFound, ((HttpWebResponse)ex.Response).StatusCode);
            Assert.Null(Model("Gdansk").GetWeatherDaily(1));
        }
        [Fact]
        public void TemperatureConversions()
        {
            var conv = new TemperatureConversion();
            Assert.Equal(0f, conv.ConvertFromKelvin(TemperatureUnit.Celcium, 273.15f), 3);
            Assert.Equal(212f, conv.ConvertFromKelvin(TemperatureUnit.Fahrenheit, 373.15f), 3);
            Assert.Equal(212f, TemperatureConversion.Convert(100, TemperatureUnit.Celcium, TemperatureUnit.Fahrenheit), 3);
            Assert.Equal(100f, TemperatureConversion.Convert(212, TemperatureUnit.Fahrenheit, TemperatureUnit.Celcium), 3);
            Assert.Equal(-7f, TemperatureConversion.Convert(-7, TemperatureUnit.Fahrenheit, TemperatureUnit.Fahrenheit));
        }

        [Theory]
        [InlineData(WindSpeedUnit.MS, 10f, "m/s")]
        [InlineData(WindSpeedUnit.KPH, 36f, "km/h")]
        [InlineData(WindSpeedUnit.Per_Hour, 36f, "km/h")]
        [InlineData(WindSpeedUnit.MPH, 22.369f, "mph")]
        [InlineData(WindSpeedUnit.BFT, 5f, "Bft")]
        [InlineData(WindSpeedUnit.KN, 19.438f, "kn")]
        public void WindSpeedConversionsAndUnitTexts(WindSpeedUnit unit, float speed, string text)
        {
            Assert.Equal(speed, WindSpeedConversion.Convert(unit, 10f), 2);
            Assert.Equal(text, WeatherClock.Weather.WindTxtUnits.Get(new Weather { windSpeedUnit = unit }));
        }
    }
}
