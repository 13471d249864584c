using System;
using System.Threading;

namespace WeatherClock.Weather
{
    /// <summary>
    /// Strefa czasowa urządzenia: co godzinę (pierwszy raz po 1 s) podaje przesunięcie czasu lokalnego względem UTC w minutach
    /// </summary>
    public class Ntp
    {
        public event NewNtpTimeDelegate NewNtpTimeProc;
        private Timer timer;

        public void Start()
        {
            timer = new Timer(Tick, null, 1000, 60 * 60 * 1000);
        }

        public void Stop()
        {
            if (timer != null)
            {
                timer.Dispose();
                timer = null;
            }
        }

        private void Tick(object state)
        {
            var proc = NewNtpTimeProc;
            if (proc != null)
            {
                proc(TimeZoneInfo.Local.GetUtcOffset(DateTime.UtcNow).TotalMinutes);
            }
        }
    }
}
