/*
 * Downloads weather XML over HTTP for one configured place and deserializes it into weatherdata or
 * current objects. InitWeather must run first: it loads the API keys and sets the language, unit
 * and place that every URL builder reads, while InitMaps changes only the language. Each public
 * call builds a URL, appends an APPID parameter taken from the next key in rotation, reads the
 * whole body into memory, decodes it as UTF-8 and passes it to XmlSerializer. Only GetWeatherDaily
 * retries on WebException, once per configured key.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace WeatherModel {
    public class GetWeatherModel {
        /// <summary>
        /// {0} selects the endpoint, "forecast/" for the forecast or empty for current weather; {4}
        /// is the APPID suffix or empty.
        /// </summary>
        private const string urlForeCast = "http://api.openweathermap.org/data/2.5/{0}weather?q={1}&mode=xml&units={2}&lang={3}&type=day{4}";
        private const string urlDaily = "http://api.openweathermap.org/data/2.5/forecast/daily?q={0}&mode=xml&units={1}&lang={2}&cnt={3}{4}";
        private XMLSchema.TemperatureUnit unit;
        private WeatherConfiguration weatherConfiguration;
        
        
        private string lang = "pl";
        /// <summary>
        /// miejscowość dla jakiej pobrana ma być prognoza
        /// </summary>
        private string localize = "gdansk";

        /// <summary>
        /// Keys are loaded before the fields are assigned, so if reading them throws, the previous
        /// language, unit and place stay unchanged.
        /// </summary>
        public void InitWeather(string _lang, XMLSchema.TemperatureUnit _unit, string _localize)
        {
            LoadApiKeysFromApiKeyReader();
            lang = _lang;
            unit = _unit;
            localize = _localize;

        }

        private void LoadApiKeysFromApiKeyReader()
        {
            weatherConfiguration = ApiKeyReader.GetApiKeys();
        }

        public void InitMaps(string _lang)
        {
            lang = _lang;
        }

        /// <summary>
        /// Download file from url and write to memory stream
        /// </summary>
        private void DownloadFromUrl(MemoryStream writer, string url)
        {
            // Strips CR and LF so a line break carried in by the place or key cannot end up inside
            // the request URL.
            string url2 = Regex.Replace(url, @"\r\n?|\n", string.Empty);

            HttpWebRequest request = (HttpWebRequest)HttpWebRequest.Create(url2);

            // Timeout is in milliseconds; when it expires GetResponse throws WebException, which
            // GetWeatherDaily treats as a reason to try the next key.
            request.Timeout = 5000;
            request.KeepAlive = false;
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            {
                using (Stream s = response.GetResponseStream())
                {
                    int bytesRead = 0;
                    byte[] buffer = new byte[8192];

                    // Copies 8 KB chunks until Read returns 0 at end of stream, so the caller's
                    // MemoryStream holds the full body.
                    while ((bytesRead = s.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        writer.Write(buffer, 0, bytesRead);
                    }
                    if (s != null)
                    {
                        s.Close();
                    }

                }
                if (response != null)
                {
                    response.Close();
                }
            }
        }

        /// <summary>
        /// Returns "&amp;APPID=" plus the next rotated key, or empty when there are no keys or
        /// reading them throws (for example before InitWeather sets the configuration), in which
        /// case the URL goes out with no key.
        /// </summary>
        private string GetApiKey()
        {
            try
            {
                string res = string.Empty;
                string apilKey = weatherConfiguration.GetOneApiKey();

                if (!string.IsNullOrEmpty(apilKey))
                {
                    res = string.Format("&APPID={0}", apilKey);
                }
                return res;
            }
            catch(Exception)
            {
            }
            return string.Empty;
        }

        private string GetForecastUrl()
        {
            return string.Format(urlForeCast, "forecast/", localize, unit, lang, GetApiKey());
        }

        private string GetCurrentUrl()
        {
            return string.Format(urlForeCast, string.Empty, localize, unit, lang, GetApiKey());
        }

      private string GetDailyUrl(int cntDays)
      {
        return string.Format(urlDaily, localize, unit, lang, cntDays, GetApiKey());
      }

      private StringBuilder GetWeatherFromUrl(string m_url)
        {
            StringBuilder sb = new StringBuilder();

            using (MemoryStream ms = new MemoryStream())
            {
                DownloadFromUrl(ms, m_url);
                // Decodes as UTF-8 whatever charset the response declares.
                sb.Append(Encoding.UTF8.GetString(ms.ToArray(), 0, (int)ms.Length));
            }
            return sb;
        }

        private weatherdata TGetForeCast()
        {
            var url = GetForecastUrl();
            return GetWeatherFromSpecifiedUrl(url);
        }

        /// <summary>
        /// cntDays is not sent to the server; it is only passed to ForecastByDays along with the
        /// full forecast.
        /// </summary>
        public ForecastByDays GetForecastDays(int cntDays)
        {
            var weatherData = GetForecast();

            return new ForecastByDays(weatherData, cntDays);
        }

        public weatherdata GetForecast()
        {
            return TGetForeCast();
        }

        /// <summary>
        /// Returns null before InitWeather or with an empty key list. Each attempt rebuilds the
        /// URL, so GetApiKey moves to the next key; a WebException on an earlier attempt moves on
        /// and the last one is rethrown. With 3 keys where the first two fail, the third key's
        /// result is returned.
        /// </summary>
        public weatherdata GetWeatherDaily(int cntDays)
        {
          if(weatherConfiguration == null)
          {
            return null;
          }

          for (int i = 0; i < weatherConfiguration.ApiKeys.Count; i++)
          {
            try
            {
              var url = GetDailyUrl(cntDays);
              return GetWeatherFromSpecifiedUrl(url);
            }
            catch (WebException ex)
            {
              if (i != weatherConfiguration.ApiKeys.Count - 1)
              {
                continue;
              }
              throw ex;
            }
          }

          return null;
        }

        private weatherdata GetWeatherFromSpecifiedUrl(string url)
        {
            StringBuilder sb = GetWeatherFromUrl(url);

            using (XmlReader reader = XmlReader.Create(new StringReader(sb.ToString())))
            {
                XmlSerializer ser = new XmlSerializer(typeof(weatherdata));
                return (weatherdata)ser.Deserialize(reader);
            }
        }

        public current GetActualy()
        {
            var url = GetCurrentUrl();
            StringBuilder sb = GetWeatherFromUrl(url);
            // This instance only supplies the type to the serializer and is replaced by the
            // deserialized object.
            current cur = new current();
            using (XmlReader reader = XmlReader.Create(new StringReader(sb.ToString())))
            {
                XmlSerializer ser = new XmlSerializer(cur.GetType());
                cur = (current)ser.Deserialize(reader);
            }

            return cur;
        }
    }
}
