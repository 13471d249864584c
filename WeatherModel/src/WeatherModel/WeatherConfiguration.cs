/*
 * Holds the API keys and hands them out one at a time in round-robin order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace WeatherModel
{
    public class WeatherConfiguration
    {
        public List<string> ApiKeys { get; set; }

        /// <summary>
        /// Static, so every instance shares one position; it wraps to 0 past the end, so with two
        /// keys calls return the first, second, then first again.
        /// </summary>
        private static int lastKey;
        public string GetOneApiKey()
        {
            if (ApiKeys == null || ApiKeys.Count == 0)
            {
                return string.Empty;
            }

            if (lastKey >= ApiKeys.Count)
            {
                lastKey = 0;
            }

            string res = ApiKeys[lastKey];
            lastKey++;
            return res;
        }
    }
}
