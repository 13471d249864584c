using System;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using Common;
using WeatherClock.Weather;
using WeatherClock.WeatherIko;
using WeatherCommon;
using XMLSchema;
using Xunit;

namespace Tests
{
    [Collection("weather")]
    public class WeatherClockTests
    {
        const BindingFlags Priv = BindingFlags.NonPublic | BindingFlags.Instance;

        static object Call(object o, string method, params object[] args)
        {
            return o.GetType().GetMethod(method, Priv).Invoke(o, args);
        }

        static void Set(object o, string field, object value)
        {
            typeof(WeatherService).GetField(field, Priv).SetValue(o, value);
        }

        [Fact]
        public void DecodeDateTimeAddsTheTimeZoneOnceKnown()
        {
            var view = new WeatherView();
            Assert.Equal(new DateTime(2026, 12, 18, 6, 40, 0), Call(view, "DecodeDateTime", "2026-12-18T06:40:00"));
            view.timezone = 90;
            Assert.Equal(new DateTime(2026, 12, 18, 8, 10, 0), Call(view, "DecodeDateTime", "2026-12-18T06:40:00"));
        }

        [Fact]
        public void LastUpdateTexts()
        {
            var view = new WeatherView { flSerwisNotAval = true, wRespStatusCode = HttpStatusCode.Unauthorized };
            Assert.Equal("Serwis pogody niedostępny (401)", view.GetTxtLasTWeatherUpdate());

            view = new WeatherView { bylOKUpdate = true, dtLastUpdateOK = DateTime.UtcNow.AddMinutes(-30) };
            Assert.Equal("", view.GetTxtLasTWeatherUpdate());
            view.dtLastUpdateOK = DateTime.UtcNow.AddMinutes(-150);
            var local = view.dtLastUpdateOK.ToLocalTime();
            Assert.Equal(local.ToString("dd") + " " + TxtDateTools.GetMonthOfYearShort(local.Month)
                + " " + local.ToString("HH:mm"), view.GetTxtLasTWeatherUpdate());
        }

        class Icon : IImage
        {
            public string Name;
            public uint GetImageInfo(out ImageInfo info) { throw new InvalidOperationException(Name); }
            public uint Draw(System.Drawing.Graphics g, System.Drawing.Rectangle r) { return 0; }
        }

        [Fact]
        public void DayIconWhileTheSunIsUpAlsoOnceTheTimeZoneIsKnown()
        {
            var now = DateTime.UtcNow;
            var view = new WeatherView { timezone = 600 };
            view.weatherdata = new weatherdata { sun = new sun { rise = now.AddHours(-1).ToString("s"), set = now.AddHours(1).ToString("s") },
                forecast = new forecast { time = new[] { new time { symbol = new symbol { number = 800 } } } } };
            var map = new IndexWeather2Bmp(new System.Drawing.Rectangle());
            var big = ((WeatherIko[])typeof(IndexWeather2Bmp).GetField("ikoBySize", Priv).GetValue(map))[(int)WeatherIconSize.Big];
            big.clearSkyDay = new Icon { Name = "Day" };
            big.clearSkyNight = new Icon { Name = "Night" };
            typeof(WeatherView).GetField("_indexWeather2Bmp", Priv).SetValue(view, map);
            var e = Assert.Throws<TargetInvocationException>(() => Call(view, "DrawPogodaDnia", null, view.weatherdata, 0));
            Assert.Equal("Day", e.InnerException.Message);
        }

        [Fact]
        public void RefreshDisposesTheBitmapItReplaces()
        {
            var view = new WeatherView { Size = new System.Drawing.Rectangle(0, 0, 8, 8) };
            Call(view, "Refresh");
            var first = (System.Drawing.Bitmap)typeof(WeatherView).GetField("_finalyBmpWeather", Priv).GetValue(view);
            Call(view, "Refresh");
            Assert.Throws<ArgumentException>(() => first.Width);
        }

        [Theory]
        [InlineData(800, TimeOfDay.Day, "clearSkyDay")]
        [InlineData(800, TimeOfDay.Night, "clearSkyNight")]
        [InlineData(801, TimeOfDay.Day, "fewCloudsDay")]
        [InlineData(802, TimeOfDay.Night, "scatteredCloudsNight")]
        [InlineData(804, TimeOfDay.Day, "brokenCloudsDay")]
        [InlineData(211, TimeOfDay.Night, "thunderstormNight")]
        [InlineData(301, TimeOfDay.Day, "showerRainDay")]
        [InlineData(502, TimeOfDay.Night, "rainNight")]
        [InlineData(511, TimeOfDay.Day, "snowDay")]
        [InlineData(521, TimeOfDay.Day, "showerRainDay")]
        [InlineData(601, TimeOfDay.Night, "snowNight")]
        [InlineData(741, TimeOfDay.Day, "mistDay")]
        [InlineData(781, TimeOfDay.Night, "tornado")]
        [InlineData(904, TimeOfDay.Day, "hot")]
        public void SymbolNumbersMapToIcons(int number, TimeOfDay tod, string icon)
        {
            var map = new IndexWeather2Bmp(new System.Drawing.Rectangle());
            var big = ((WeatherIko[])typeof(IndexWeather2Bmp).GetField("ikoBySize", Priv).GetValue(map))[(int)WeatherIconSize.Big];
            var expected = typeof(WeatherIko).GetField(icon).GetValue(big);
            Assert.NotNull(expected);
            Assert.Same(expected, map.GetBmpWeater(number, WeatherIconSize.Big, tod));
        }

        [Fact]
        public void PollSuccessAndErrors()
        {
            var service = new WeatherService { weather = new Weather { geoLocation = "Gdańsk, PL" } };
            var process = (WeatherModel.WeatherProcess)typeof(WeatherService).GetField("WeatherProcess", Priv).GetValue(service);
            Action poll = () =>
            {
                Set(service, "lastAsk", (long)Const.Tools.Ticks() - 2 * 3600 * 1000);
                Call(service, "Poll", new object[] { null });
            };

            WeatherTests.Keys("key");
            process.Init("Gdańsk, PL", "xml", TemperatureUnit.Celcium, "pl", 1);
            poll();
            Assert.Equal("Gdańsk", service.weatherdata.location.name);
            Assert.False(service.flSerwisNotAval);

            // no service at all (no answer, no status code): unavailable, not stale data as current
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            var proxy = WebRequest.DefaultWebProxy;
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port + "/");
            free.Stop();
            try
            {
                poll();
            }
            finally
            {
                WebRequest.DefaultWebProxy = proxy;
            }
            Assert.True(service.flSerwisNotAval);
            Assert.Equal((HttpStatusCode)0, service.wRespStatusCode);

            WeatherTests.Keys("");
            process.Init("Gdańsk, PL", "xml", TemperatureUnit.Celcium, "pl", 1);
            poll();
            Assert.True(service.flSerwisNotAval);
            Assert.Equal(HttpStatusCode.Unauthorized, service.wRespStatusCode);
        }
    }
}
