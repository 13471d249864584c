// Stand-in for the OpenWeatherMap service (api.openweathermap.org, API 2.5, mode=xml).
// Listens on 127.0.0.1 for the requests the weather code sends through http_proxy
// (GET http://api.openweathermap.org/data/2.5/...): forecast/daily, forecast (also forecast/weather)
// and weather, built for the asked q, units, lang and cnt from a small data file of places
// (weather-places.txt). No APPID: 401; unknown place: 404.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security;
using System.Text;
using System.Threading;

namespace WeatherServer
{
    public class Server
    {
        class Place { public string[] Names; public string Country; public TimeSpan Rise, Set; public List<string[]> Days = new List<string[]>(); }

        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
        static readonly string[] Compass = { "N", "NNE", "NE", "ENE", "E", "ESE", "SE", "SSE", "S", "SSW", "SW", "WSW", "W", "WNW", "NW", "NNW" };
        readonly List<Place> places = new List<Place>();
        readonly Dictionary<string, string[]> symbols = new Dictionary<string, string[]>();
        TcpListener listener;

        public int Requests;

        public Server(string dataFile)
        {
            Place p = null;
            foreach (var line in File.ReadAllLines(dataFile, Encoding.UTF8))
            {
                var f = line.Split('|');
                if (f[0] == "symbol") symbols[f[1]] = new[] { f[2], f[3] };
                else if (f[0] == "place")
                    places.Add(p = new Place { Names = f[1].Split(';'), Country = f[2], Rise = TimeSpan.Parse(f[3], Inv), Set = TimeSpan.Parse(f[4], Inv) });
                else if (f[0] == "day") p.Days.Add(f);
            }
        }

        public int Start(int port)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
            return ((IPEndPoint)listener.LocalEndpoint).Port;
        }

        public void Stop()
        {
            listener.Stop();
        }

        void Accept()
        {
            try
            {
                while (true)
                {
                    var c = listener.AcceptTcpClient();
                    ThreadPool.QueueUserWorkItem(_ => Serve(c));
                }
            }
            catch (SocketException) { }
            catch (ObjectDisposedException) { }
        }

        void Serve(TcpClient c)
        {
            using (c)
            {
                var s = c.GetStream();
                var r = new StreamReader(s, Encoding.ASCII);
                var req = r.ReadLine() ?? "";
                while (!string.IsNullOrEmpty(r.ReadLine())) { }
                var target = req.Split(' ').Length > 1 ? req.Split(' ')[1] : "/";
                if (target.StartsWith("http://")) target = target.Substring(target.IndexOf('/', 7));
                Interlocked.Increment(ref Requests);
                int status;
                var body = Encoding.UTF8.GetBytes(Answer(target, DateTime.UtcNow, out status));
                var head = string.Format("HTTP/1.1 {0} {1}\r\nContent-Type: {2}; charset=utf-8\r\nContent-Length: {3}\r\nConnection: close\r\n\r\n",
                    status, status == 200 ? "OK" : status == 401 ? "Unauthorized" : "Not Found",
                    status == 200 ? "application/xml" : "application/json", body.Length);
                var h = Encoding.ASCII.GetBytes(head);
                s.Write(h, 0, h.Length);
                s.Write(body, 0, body.Length);
            }
        }

        /// <summary>The service's answer to one request target (path?query) at the time now.</summary>
        public string Answer(string target, DateTime now, out int status)
        {
            var parts = target.Split(new[] { '?' }, 2);
            var q = new Dictionary<string, string>();
            foreach (var kv in (parts.Length > 1 ? parts[1] : "").Split('&'))
            {
                var a = kv.Split(new[] { '=' }, 2);
                if (a.Length == 2) q[a[0]] = Uri.UnescapeDataString(a[1].Replace('+', ' '));
            }
            status = 401;
            string v;
            if (!q.TryGetValue("APPID", out v) && !q.TryGetValue("appid", out v) || v == "")
                return "{\"cod\":401, \"message\": \"Invalid API key.\"}";
            var place = Find(q.ContainsKey("q") ? q["q"] : "");
            status = 404;
            if (place == null)
                return "{\"cod\":\"404\",\"message\":\"city not found\"}";
            status = 200;
            string units = q.ContainsKey("units") ? q["units"] : "";
            bool pl = q.ContainsKey("lang") && q["lang"] == "pl";
            int cnt;
            var today = now.Date;
            var sb = new StringBuilder("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
            switch (parts[0])
            {
                case "/data/2.5/forecast/daily":
                    cnt = q.ContainsKey("cnt") ? int.Parse(q["cnt"], Inv) : 7;
                    Head(sb, place, today);
                    for (int i = 0; i < cnt; i++)
                    {
                        var d = place.Days[i % place.Days.Count];
                        sb.AppendFormat(Inv, "<time day=\"{0:yyyy-MM-dd}\">", today.AddDays(i));
                        Common(sb, d, pl, units, string.Format(Inv, "day=\"{0}\" min=\"{1}\" max=\"{2}\" night=\"{1}\" eve=\"{0}\" morn=\"{1}\"",
                            T(d[2], d[3], 0.5, units), T(d[2], d[2], 0, units), T(d[3], d[3], 0, units)));
                        sb.Append("</time>");
                    }
                    sb.Append("</forecast></weatherdata>");
                    break;
                case "/data/2.5/forecast":
                case "/data/2.5/forecast/weather":
                    cnt = q.ContainsKey("cnt") ? int.Parse(q["cnt"], Inv) : 40;
                    Head(sb, place, today);
                    var slot = today.AddHours(now.Hour / 3 * 3);
                    for (int i = 0; i < cnt; i++, slot = slot.AddHours(3))
                    {
                        var d = place.Days[(slot.Date - today).Days % place.Days.Count];
                        sb.AppendFormat(Inv, "<time from=\"{0:yyyy-MM-ddTHH:mm:ss}\" to=\"{1:yyyy-MM-ddTHH:mm:ss}\">", slot, slot.AddHours(3));
                        Common(sb, d, pl, units, string.Format(Inv, "unit=\"{0}\" value=\"{1}\" min=\"{1}\" max=\"{1}\"",
                            UnitName(units), T(d[2], d[3], Math.Sin(Math.PI * slot.Hour / 24), units)));
                        sb.Append("</time>");
                    }
                    sb.Append("</forecast></weatherdata>");
                    break;
                case "/data/2.5/weather":
                    var c = place.Days[0];
                    var sym = symbols[c[1]];
                    sb.AppendFormat(Inv, "<current><city name=\"{0}\"><country>{1}</country>", Esc(place.Names[0]), place.Country);
                    sb.AppendFormat(Inv, "<sun rise=\"{0:yyyy-MM-ddTHH:mm:ss}\" set=\"{1:yyyy-MM-ddTHH:mm:ss}\"/></city>", today + place.Rise, today + place.Set);
                    sb.AppendFormat(Inv, "<temperature value=\"{0}\" min=\"{1}\" max=\"{2}\" unit=\"{3}\"/>",
                        T(c[2], c[3], 0.5, units), T(c[2], c[2], 0, units), T(c[3], c[3], 0, units), UnitName(units));
                    sb.AppendFormat(Inv, "<humidity value=\"{0}\" unit=\"%\"/><pressure value=\"{1}\" unit=\"hPa\"/>", c[5], c[4]);
                    sb.AppendFormat(Inv, "<wind><speed value=\"{0}\" unit=\"{1}\" name=\"\"/><direction value=\"{2}\" code=\"{3}\" name=\"\"/></wind>",
                        W(c[6], units), units == "imperial" ? "mph" : "m/s", c[7], Dir(c[7]));
                    sb.AppendFormat(Inv, "<clouds value=\"{0}\" name=\"{1}\"/>", c[8], Esc(sym[pl ? 1 : 0]));
                    sb.AppendFormat(Inv, "<weather number=\"{0}\" value=\"{1}\" icon=\"\"/>", c[1], Esc(sym[pl ? 1 : 0]));
                    sb.AppendFormat(Inv, "<lastupdate value=\"{0:yyyy-MM-ddTHH:mm:ss}\"/></current>", now);
                    break;
                default:
                    status = 404;
                    return "{\"cod\":\"404\",\"message\":\"Internal error\"}";
            }
            return sb.ToString();
        }

        Place Find(string q)
        {
            var a = q.Split(',');
            string country = a.Length > 1 ? a[1].Trim() : "";
            return places.FirstOrDefault(p => p.Names.Any(n => string.Equals(n, a[0].Trim(), StringComparison.OrdinalIgnoreCase))
                && (country == "" || string.Equals(country, p.Country, StringComparison.OrdinalIgnoreCase)));
        }

        void Head(StringBuilder sb, Place p, DateTime today)
        {
            sb.AppendFormat(Inv, "<weatherdata><location><name>{0}</name><type></type><country>{1}</country><timezone></timezone></location>", Esc(p.Names[0]), p.Country);
            sb.AppendFormat(Inv, "<credit></credit><meta><lastupdate></lastupdate></meta><sun rise=\"{0:yyyy-MM-ddTHH:mm:ss}\" set=\"{1:yyyy-MM-ddTHH:mm:ss}\"/><forecast>",
                today + p.Rise, today + p.Set);
        }

        void Common(StringBuilder sb, string[] d, bool pl, string units, string temperature)
        {
            sb.AppendFormat(Inv, "<symbol number=\"{0}\" name=\"{1}\" var=\"\"/>", d[1], Esc(symbols[d[1]][pl ? 1 : 0]));
            sb.AppendFormat(Inv, "<windDirection deg=\"{0}\" code=\"{1}\" name=\"\"/>", d[7], Dir(d[7]));
            sb.AppendFormat(Inv, "<windSpeed mps=\"{0}\" unit=\"{1}\" name=\"\"/>", W(d[6], units), units == "imperial" ? "mph" : "m/s");
            sb.AppendFormat(Inv, "<temperature {0}/>", temperature);
            sb.AppendFormat(Inv, "<pressure unit=\"hPa\" value=\"{0}\"/><humidity value=\"{1}\" unit=\"%\"/>", d[4], d[5]);
            sb.AppendFormat(Inv, "<clouds value=\"{0}\" all=\"{1}\" unit=\"%\"/>", Esc(symbols[d[1]][pl ? 1 : 0]), d[8]);
        }

        // Temperature between min and max (°C in the data) in the asked units: metric °C, imperial °F, anything else kelvin.
        static string T(string min, string max, double part, string units)
        {
            double c = double.Parse(min, Inv) + (double.Parse(max, Inv) - double.Parse(min, Inv)) * part;
            double v = units == "metric" ? c : units == "imperial" ? c * 1.8 + 32 : c + 273.15;
            return Math.Round(v, 2).ToString(Inv);
        }

        static string UnitName(string units)
        {
            return units == "metric" ? "celsius" : units == "imperial" ? "fahrenheit" : "kelvin";
        }

        static string W(string mps, string units)
        {
            return Math.Round(double.Parse(mps, Inv) * (units == "imperial" ? 2.2369362921 : 1), 2).ToString(Inv);
        }

        static string Dir(string deg)
        {
            return Compass[(int)Math.Round(double.Parse(deg, Inv) / 22.5) % 16];
        }

        static string Esc(string s)
        {
            return SecurityElement.Escape(s);
        }
    }

    static class Program
    {
        // WeatherServer.exe [PORT [DATAFILE]]: serves until Enter or the end of input.
        static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8099;
            string data = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "weather-places.txt");
            var server = new Server(data);
            port = server.Start(port);
            Console.WriteLine("WeatherServer (OpenWeatherMap stand-in) on 127.0.0.1:{0}; run the client with http_proxy=http://127.0.0.1:{0}", port);
            if (Console.In.ReadLine() == null)
            {
                Thread.Sleep(Timeout.Infinite);
            }
            server.Stop();
        }
    }
}
