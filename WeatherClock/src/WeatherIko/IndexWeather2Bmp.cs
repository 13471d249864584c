using System.Drawing;
using System.Reflection;
using Common;
using WeatherCommon;
using WidgetCommon;

namespace WeatherClock.WeatherIko
{
    /// <summary>
    /// Piktogramy ekranu pogody
    /// </summary>
    public class WeatherPictograms
    {
        public IImage imgTroubleMedium;
        public IImage temperature;
        public IImage pressure;
        public IImage humidity;
        public IImage wind;
    }

    /// <summary>
    /// Ikona pogody dla numeru symbolu OpenWeatherMap, rozmiaru i pory dnia; ikony z Resources/weather/&lt;rozmiar&gt;/&lt;nazwa pola&gt;.png
    /// </summary>
    public class IndexWeather2Bmp
    {
        private const string IkoPth = "Resources/weather/";
        private readonly WeatherCommon.WeatherIko[] ikoBySize = new WeatherCommon.WeatherIko[3];
        private readonly WeatherPictograms pictograms = new WeatherPictograms();
        public Rectangle Rect;

        public IndexWeather2Bmp(Rectangle rect)
        {
            Rect = rect;
            Load(pictograms, IkoPth);
            for (int i = 0; i < ikoBySize.Length; i++)
            {
                ikoBySize[i] = new WeatherCommon.WeatherIko();
                Load(ikoBySize[i], IkoPth + (WeatherIconSize)i + "/");
            }
        }

        public WeatherPictograms GetWeatherIko
        {
            get { return pictograms; }
        }

        private static void Load(object iko, string pth)
        {
            foreach (FieldInfo f in iko.GetType().GetFields())
            {
                f.SetValue(iko, LoadBitmaps.GetBmpByPthh(pth + f.Name + ".png"));
            }
        }

        public IImage GetBmpWeater(int number, WeatherIconSize size, TimeOfDay tod)
        {
            WeatherCommon.WeatherIko iko = ikoBySize[(int)size];
            bool day = tod == TimeOfDay.Day;
            switch (number)
            {
                case 511: return day ? iko.snowDay : iko.snowNight; // marznący deszcz
                case 781: case 900: return iko.tornado;
                case 800: return day ? iko.clearSkyDay : iko.clearSkyNight;
                case 801: return day ? iko.fewCloudsDay : iko.fewCloudsNight;
                case 802: return day ? iko.scatteredCloudsDay : iko.scatteredCloudsNight;
                case 803: case 804: return day ? iko.brokenCloudsDay : iko.brokenCloudsNight;
                case 901: return iko.tropicalStorm;
                case 902: return iko.hurricane;
                case 903: return iko.cold;
                case 904: return iko.hot;
                case 905: return iko.windy;
                case 906: return iko.hail;
            }
            switch (number / 100)
            {
                case 2: return day ? iko.thunderstormDay : iko.thunderstormNight;
                case 3: return day ? iko.showerRainDay : iko.showerRainNight;
                case 5: return number >= 520 ? (day ? iko.showerRainDay : iko.showerRainNight) : (day ? iko.rainDay : iko.rainNight);
                case 6: return day ? iko.snowDay : iko.snowNight;
                case 7: return day ? iko.mistDay : iko.mistNight;
            }
            return day ? iko.clearSkyDay : iko.clearSkyNight;
        }
    }
}
