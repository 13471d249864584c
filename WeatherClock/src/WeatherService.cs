/*
 * Polls a weather forecast source on a background timer and keeps the latest result and status
 * flags for a subclass to render. Start either flags a missing location or starts an Ntp helper
 * and a 10-second System.Threading.Timer. The timer's Poll callback redraws about once a minute.
 * It fetches data an hour after a success or 30 seconds after a failure. Fetch results, the HTTP
 * error status and the NTP timezone are kept in fields that the overridable Refresh reads, and
 * Stop tears down the timer and the Ntp helper.
 */
using System;
using System.Net;
using System.Threading;
using Const;
using Modbus.Common.Logger;
using WeatherCommon;

namespace WeatherClock.Weather
{
    /// <summary>
    /// Callback shape carrying a timezone value; RcvNtp has this signature.
    /// </summary>
    public delegate void NewNtpTimeDelegate(double timezone);

    public class WeatherService
    {
        /// <summary>
        /// These intervals are compared with Tools.Ticks() differences: 3,600,000 after a good
        /// fetch and 30,000 after a failed one.
        /// </summary>
        private const int RCV_DANE_OK = 60*1000*60; //60 min
        private const int RCV_DANE_ERROR = 30*1000; //30 s
        private readonly WeatherModel.WeatherProcess WeatherProcess = new WeatherModel.GetDailyWeatherByForeCast();
        private Timer TimerWeather;
        internal HttpStatusCode wRespStatusCode;
        internal weatherdata weatherdata;
        internal XMLSchema.Weather weather;
        private bool danePobranOK;
        internal DateTime dtLastUpdateOK;
        private long dtNextRefresh;
        internal bool bylOKUpdate;
        private bool flPrzelaczTxt = true;
        private long lastAsk;
        internal int liczbaDni;
        internal bool flSerwisNotAval;
        private Ntp Ntp;

        protected bool initError;

        /// <summary>
        /// ushort.MaxValue marks that no timezone has arrived yet. WeatherView checks for it before
        /// shifting any time.
        /// </summary>
        internal double timezone = ushort.MaxValue;

        protected void Start(string langShort)
        {
            // Without a location there is nothing to query. initError makes the view draw its
            // trouble icon, and no timer or Ntp helper is started.
            if (string.IsNullOrEmpty(weather.geoLocation))
            {
                initError = true;
                Refresh();
                return;
            }
            Ntp = new Ntp();
            Ntp.Start();
            Ntp.NewNtpTimeProc += RcvNtp;
            liczbaDni = 1;

            // Stays set until the first successful Get, so the status text reports the service as
            // unavailable before any data exists.
            flSerwisNotAval = true;
            WeatherProcess.Init(weather.geoLocation, "xml", weather.temperatureUnit, langShort, liczbaDni);
            // Due time 0 runs the first Poll at once.
            TimerWeather = new Timer(Poll, null, 0, 10000); // 10 s
        }

        public void Stop()
        {
            if (Ntp != null)
            {
                Ntp.Stop();
            }
            if (TimerWeather != null)
            {
                TimerWeather.Dispose();
                TimerWeather = null;
            }
        }

        private void RcvNtp(double ntp)
        {
            timezone = ntp;
            Refresh();
        }

        private void Poll(object StateObj)
        {
            // The retry interval depends on the last outcome. danePobranOK is false before the
            // first fetch too, so that case also uses the 30-second wait.
            var wait = RCV_DANE_OK;
            if (!danePobranOK)
            {
                wait = RCV_DANE_ERROR;
            }
            if (Tools.Ticks() - dtNextRefresh > 60*1000) // jak dawno temu sprawdzałem czas odswiezyłem ekran
            {
                Refresh();
                dtNextRefresh = Tools.Ticks();
                flPrzelaczTxt = !flPrzelaczTxt;
            }

            // Throttles the network call. With a good result 1,200,000 ticks old, 1,200,000 <
            // 3,600,000, so Poll returns without fetching.
            if (Tools.Ticks() - lastAsk < wait)
            {
                return;
            }

            try
            {
                weatherdata = WeatherProcess.Get();
                danePobranOK = true;
                dtLastUpdateOK = DateTime.UtcNow;
                bylOKUpdate = true;
                flSerwisNotAval = false;
            }
            catch (WebException ex)
            {
                // Only responses that reached the server carry a status code. It is kept for
                // GetTxtLasTWeatherUpdate, while errors without a response leave the previous
                // value.
                if (ex != null && ex.Response != null)
                {
                    wRespStatusCode = ((HttpWebResponse) ex.Response).StatusCode;
                }
                ErrorWebRequest(ex);
            }
            catch (Exception ex)
            {
                ErrorWebRequest(ex);
            }
            // lastAsk is stamped after both success and failure, so the next attempt waits the
            // full interval chosen at the top of a later Poll.
            lastAsk = Tools.Ticks();
            Refresh();
        }

        private void ErrorWebRequest(Exception ex)
        {
            flSerwisNotAval = true;
            danePobranOK = false;
            var s = string.Format("<---Error. Pytanie o pogodę {0}", ex.Message);
            Logger.Log(s);
        }

        /// <summary>
        /// No-op hook called after each fetch, each minute tick and each NTP update; WeatherView
        /// overrides it to redraw.
        /// </summary>
        protected virtual void Refresh()
        {
        }
    }
}
