using System.Collections.Generic;

namespace WeatherModel
{
    /// <summary>
    /// Prognoza 3-godzinna (forecast) pogrupowana na dni, najwyżej cntDays pierwszych dni
    /// </summary>
    public class ForecastByDays
    {
        public location location;
        public sun sun;
        public List<List<time>> Days = new List<List<time>>();

        public ForecastByDays(weatherdata weatherData, int cntDays)
        {
            location = weatherData.location;
            sun = weatherData.sun;
            if (weatherData.forecast == null || weatherData.forecast.time == null)
            {
                return;
            }
            string lastDay = null;
            foreach (var t in weatherData.forecast.time)
            {
                string day = t.from.Substring(0, 10); // yyyy-MM-dd
                if (day != lastDay)
                {
                    if (Days.Count == cntDays)
                    {
                        break;
                    }
                    Days.Add(new List<time>());
                    lastDay = day;
                }
                Days[Days.Count - 1].Add(t);
            }
        }
    }
}
