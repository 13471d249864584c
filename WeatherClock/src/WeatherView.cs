/*
 * Renders the current weather into an off-screen bitmap and hands it to a caller's Graphics. Init
 * loads the Weather configuration, writing defaults when none can be read, builds colours and
 * fonts, stores the drawing area and then calls the inherited Start. Each Refresh redraws a whole
 * bitmap of Size: the location name, a day or night forecast icon, and four rows for temperature,
 * pressure, humidity and wind, each with a pictogram and text beside it. The finished bitmap is
 * swapped under a lock that GetWeatherBitMap also takes, so painting never meets a half-replaced
 * image. GetTxtLasTWeatherUpdate builds the status line from the fetch flags kept by the base
 * class.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Common;
using Const;
using WeatherClock.TxtLang;
using WeatherClock.WeatherIko;
using WeatherCommon;
using XMLSchema;


namespace WeatherClock.Weather
{
    internal class WeatherView : WeatherService
    {
        private const string FrmtTemperatura = "{0} ̊{1}";
        /// <summary>
        /// Begins with a slash separator, so the minimum reads after the maximum on one line.
        /// </summary>
        private const string FrmtTemperatura2 = " / {0} ̊{1}";
        private const int MarginTop = 20;
        private const string Openwmap = "OpenWeatherMap";
        public const int Bottom = 30;
        public const int LabelMarg = 5;
        public static Font LogFontBigDigit;

        public static Font LogFontMidDigit;
        public static Font LogFontSmallDigit;
        /// <summary>
        /// Static, so shared by all instances. DrawLokalizacja also uses its null state to fit the
        /// location text only once.
        /// </summary>
        public static Font LogFontLocatioName;

        private string preparedLocationName;

        public static Color ColorFont;
        public static Color ColorBackGround;

        /// <summary>
        /// Guards _finalyBmpWeather, which Refresh replaces from the timer callback while
        /// GetWeatherBitMap draws it on the caller's thread.
        /// </summary>
        private readonly object bitmapLockObject = new object();
        private Bitmap _finalyBmpWeather;
        private IndexWeather2Bmp _indexWeather2Bmp;
        public Rectangle Size;
        private Font FontNormal;
        private Font FontNormalBold;
        private Font FontPlus4Bold;
        public Font FontAbout;

        public void Init(string langShort, Rectangle size, Control ctrl)
        {
            // Prefers the .exe.config file when it exists, otherwise reads the .xml file.
            weather = XMLConfigurationFile.Read<XMLSchema.Weather>(System.IO.File.Exists("NANDFlash/TELDEVIA/WeatherClock.exe.config")
                ? "NANDFlash/TELDEVIA/WeatherClock.exe.config"
                : "NANDFlash/TELDEVIA/WeatherClock.xml");

            // A failed read falls back to a default location and units. These are saved to the
            // .exe.config path, so later starts find that file first.
            if (weather == null)
            {
                weather = new XMLSchema.Weather
                          {
                              geoLocation = "Gdańsk, PL",
                              temperatureUnit = TemperatureUnit.Celcium,
                              windSpeedUnit = WindSpeedUnit.Per_Hour
                          };
                XMLConfigurationFile.Write<XMLSchema.Weather>(weather, "NANDFlash/TELDEVIA/WeatherClock.exe.config");
            }

            ColorFont = Color.White;
            // fontColor is nullable; only a configured value overrides white.
            if (weather.fontColor != null)
            {
                ColorFont = Tools.UInt2Color(weather.fontColor.Value);
            }
            ColorBackGround = Color.Black;

            _indexWeather2Bmp = new IndexWeather2Bmp(new Rectangle(0, 0, 0, 0));
            LogFontBigDigit = Tools.DoLogFont(new Font("Arial", 120, FontStyle.Regular));
            LogFontMidDigit = Tools.DoLogFont(new Font("Arial", 35, FontStyle.Regular));
            // The location font size is fitted to the full width using geoLocation plus six dashes
            // as sample text, so the size comes out smaller than the name alone would need.
            var fontLocation = new FontTools().GetSizeFont(ctrl, new Font("Arial", 25, FontStyle.Bold), size.Width,
                weather.geoLocation + "------");
            LogFontSmallDigit = Tools.DoLogFont(new Font("Arial", fontLocation, FontStyle.Regular));
            FontNormal = Tools.DoLogFont(new Font("Arial", 20, FontStyle.Regular));
            // Despite the names, FontNormalBold and FontPlus4Bold use FontStyle.Regular; they
            // differ from FontNormal only in size, 21 and 24 against 20.
            FontNormalBold = Tools.DoLogFont(new Font(FontNormal.Name, 21, FontStyle.Regular));
            FontPlus4Bold = Tools.DoLogFont(new Font(FontNormal.Name, 24, FontStyle.Regular));
            FontAbout = Tools.DoLogFont(new Font("Arial", 10, FontStyle.Regular));
            // Size must be set before Start. Start can call Refresh at once when the location is
            // missing, the timer's first Poll runs immediately, and both allocate a bitmap from
            // Size.
            Size = size;
            Start(langShort);
        }

        protected override void Refresh()
        {
            lock (bitmapLockObject)
            {
                // A new bitmap is made on every redraw, so each element is drawn fresh over the
                // background fill.
                using (var clip = new Bitmap(Size.Width, Size.Height))
                using (var clip_Graphics = Graphics.FromImage(clip))
                {
                    using (var brush = new SolidBrush(ColorBackGround))
                        clip_Graphics.FillRectangle(brush,
                            new Rectangle(0, 0, Size.Width, Size.Height));
                    // liczbaDni is 1 after Start, giving index 0. When Start returned early
                    // liczbaDni is 0, but weatherdata is then null, so DrawPogodaDnia returns
                    // before using the index.
                    DrawPogodaDnia(clip_Graphics, weatherdata, liczbaDni - 1);
                    if (_finalyBmpWeather != null)
                        _finalyBmpWeather.Dispose();
                    // Clone is needed because clip is disposed when the using block ends. The old
                    // cached bitmap is disposed first to release its memory.
                    _finalyBmpWeather = (Bitmap) clip.Clone();
                }
            }
        }

        public void GetWeatherBitMap(Graphics gOff, int left, int top)
        {
            lock (bitmapLockObject)
            {
                if (_finalyBmpWeather != null)
                {
                    // Nothing is drawn until the first Refresh has produced a bitmap.
                    gOff.DrawImage(_finalyBmpWeather, left, top);
                }
                // Drawn after the weather image so the trouble icon sits on top of it.
                DrawImageError(gOff);
            }
        }

        private DateTime DecodeDateTime(string dt)
        {
            // Parses with DateTimeStyles.RoundtripKind. Once a timezone has arrived it is added as
            // minutes, so 120 turns a sunrise of 04:30 into 06:30.
            var time = DateTime.Parse(dt, null, System.Globalization.DateTimeStyles.RoundtripKind);
            if (timezone != ushort.MaxValue)
            {
                time = time.AddMinutes(timezone);
            }
            return time;
        }

        private void DrawImageError(Graphics gOff)
        {
            // Shown only after Start found no location, and only when the trouble icon is loaded.
            if (!initError
                || _indexWeather2Bmp.GetWeatherIko.imgTroubleMedium == null)
                return;
            ImageInfo img;
            _indexWeather2Bmp.GetWeatherIko.imgTroubleMedium.GetImageInfo(out img);
            // Centred in Size: a width of 480 and a 96-pixel icon give x = Size.Left + 192, and a
            // height of 640 gives y = 272.
            AlphaBlend.DrawAlpha(gOff, _indexWeather2Bmp.GetWeatherIko.imgTroubleMedium, ColorBackGround
                , (int) (Size.Left + (Size.Width - img.Width)/2)
                , (int) ((Size.Height - img.Height)/2));
        }

        private void DrawPogodaDnia(Graphics gOff, weatherdata pweatherdata, int numDay)
        {
            if (pweatherdata == null) return;
            TimeOfDay tod = TimeOfDay.Day;
            DateTime nowTime = timezone != ushort.MaxValue ? DateTime.UtcNow.AddMinutes(timezone) : DateTime.UtcNow; // w tej samej strefie co DecodeDateTime
            // The value rows read entry 0 of the weatherdata field, while the icon below uses
            // pweatherdata at numDay; with one day both are entry 0.
            time time = weatherdata.forecast.time[0];

            // Night is any moment before sunrise or after sunset, so the exact rise or set time
            // still counts as day.
            if (nowTime < DecodeDateTime(weatherdata.sun.rise)
                || nowTime > DecodeDateTime(weatherdata.sun.set))
            {
                tod = TimeOfDay.Night;
            }
            // The forecast symbol number, the big size and day or night together select the icon.
            var bmp = _indexWeather2Bmp.GetBmpWeater(pweatherdata.forecast.time[numDay].symbol.number, WeatherIconSize.Big,
                tod);

            ImageInfo imf;
            bmp.GetImageInfo(out imf);

            int topHeight = DrawLokalizacja(gOff, pweatherdata);

            topHeight += MarginTop;

            // Centres the icon horizontally: a Size.Width of 480 and a 200-pixel icon give a left
            // edge of 140. The extra term passed to DrawAlpha adds 0 because the rectangle width
            // equals the icon width.
            var dRectDraw = new Rectangle((int) ((Size.Width - imf.Width)/2),
                topHeight,
                (int) imf.Width,
                (int) imf.Height);
            AlphaBlend.DrawAlpha(gOff, bmp, ColorBackGround, (int) (dRectDraw.Left + (dRectDraw.Width - imf.Width)/2), dRectDraw.Top);
            // topHeight is the running y cursor: title height, margin, icon height, margin, then
            // one step per row.
            topHeight += (int) imf.Height;
            topHeight += MarginTop;

            // Fixed columns: pictograms start at x 50 and their text at x 100.
            int left1 = 50;
            int left2 = 100;
            //TEMPERATURA 
            imf =
                DrawPictogram(gOff,
                    _indexWeather2Bmp.GetWeatherIko.temperature,
                    left1, topHeight);
            DrawTemperatura(gOff, time, left2, topHeight, imf);
            // Rows advance by the pictogram height, not the text height. A 48-pixel pictogram at y
            // 270 puts the next row at 338.
            topHeight += (int) imf.Height + MarginTop;

            //CISNIENIE 
            imf = DrawPictogram(gOff, _indexWeather2Bmp.GetWeatherIko.pressure,
                left1, topHeight);
            DrawCisnienie(gOff, time, left2, topHeight, imf);
            topHeight += (int) imf.Height + MarginTop;

            //WILGOTNOŚĆ
            imf = DrawPictogram(gOff, _indexWeather2Bmp.GetWeatherIko.humidity,
                left1, topHeight);
            DrawWilgotnosc(gOff, time, left2, topHeight, imf);
            topHeight += (int) imf.Height + MarginTop;

            //WIATR
            imf = DrawPictogram(gOff, _indexWeather2Bmp.GetWeatherIko.wind,
                left1, topHeight);
            DrawTxWiatrDay(gOff, time, left2, topHeight, imf);
            topHeight += (int) imf.Height + MarginTop;
        }

        private ImageInfo DrawPictogram(Graphics gOff, IImage bmp, int left, int top)
        {
            ImageInfo imageInfo;
            // The image size is read and returned so the caller can centre the row's text on the
            // pictogram and step to the next row.
            bmp.GetImageInfo(out imageInfo);
            AlphaBlend.DrawAlpha(gOff, bmp, ColorBackGround, left, top);
            return imageInfo;
        }

        private int DrawLokalizacja(Graphics gOff, weatherdata pweatherdata)
        {
            // Fitting runs once. The first call sets the static LogFontLocatioName, and later
            // calls reuse it and preparedLocationName even if newer data names another place.
            if (LogFontLocatioName == null)
            {
                string txt = string.Format("{0}, {1}",
                    pweatherdata.location.name, pweatherdata.location.country);

                FontAdapter fd = new FontAdapter();
                // FontAdapter starts from Arial 25 and supplies both the font size and the text to
                // draw for name and country within Size.Width.
                fd.Calculate(gOff, new Font("Arial", 25, FontStyle.Regular), Size.Width, txt, 14);

                preparedLocationName = fd.NewTxtValue;
                LogFontLocatioName = Tools.DoLogFont(new Font("Arial", fd.SizeFont, FontStyle.Regular));
            }
            // With no text there is no title row, so the icon starts at MarginTop.
            if (string.IsNullOrEmpty(preparedLocationName))
            {
                return 0;
            }

            SizeF textSize = gOff.MeasureString(preparedLocationName, LogFontLocatioName);
            using (var brush = new SolidBrush(ColorFont))
                gOff.DrawString(preparedLocationName, LogFontLocatioName, brush,
                    (Size.Width - textSize.Width)/2, 0);

            // The measured height lets DrawPogodaDnia place the icon below the title.
            return (int) textSize.Height;
        }

        private int DrawTemperatura(Graphics gOff, time time, int left, int objTop, ImageInfo imf)
        {
#region temperatyra

            // The cast to int truncates toward zero before the value is stored as float, so 21.8
            // becomes 21 and -3.6 becomes -3.
            float td =
                (int)
                    new TemperatureConversion().ConvertFromKelvin(weather.temperatureUnit, time.temperature.max);
            float tn =
                (int)
                    new TemperatureConversion().ConvertFromKelvin(weather.temperatureUnit, time.temperature.min);

            // Any unit other than Celcium is labelled F.
            string txtUnit = weather.temperatureUnit == TemperatureUnit.Celcium ? "C" : "F";
            string tempDay = string.Format(FrmtTemperatura, td, txtUnit);
            SizeF tempDaySize = gOff.MeasureString(tempDay, FontNormalBold);
            string tempNigth = string.Format(FrmtTemperatura2, tn, txtUnit);
            SizeF tempNightSize = gOff.MeasureString(tempNigth, FontNormal);

            using (var brush = new SolidBrush(ColorFont))
            {
                // The maximum is centred on the pictogram. The minimum starts at the maximum's
                // right edge, offset from objTop by half the height difference of the two strings.
                gOff.DrawString(tempDay, FontNormalBold, brush,
                    left, objTop + (imf.Height - tempDaySize.Height) / 2);
                gOff.DrawString(tempNigth, FontNormal, brush,
                    left + tempDaySize.Width, objTop + (tempDaySize.Height - tempNightSize.Height) / 2);
            }
#endregion
            // Returns the y below the text plus margin.
            return objTop + (int)tempDaySize.Height + MarginTop;
        }

        private int DrawCisnienie(Graphics gOff, time time, int left, int objTop, ImageInfo imf)
        {
            #region cisnienie
            // The value is truncated and followed by the unit text from the data, so 1013.7 shows
            // as 1013 and then the unit.
            string mbs = string.Format("{0} {1}",
                (int)time.pressure.value, time.pressure.unit);

            return DrawTxtDay(gOff, mbs, left, objTop, imf);
            #endregion
        }

        private int DrawWilgotnosc(Graphics gOff, time time, int left, int objTop
            , ImageInfo imf)
        {
            #region wilgotnosc

            // Same pattern as pressure: the truncated humidity value, then its unit text.
            string wilg = string.Format("{0} {1}",
                (int)time.humidity.value, time.humidity.unit);
            return DrawTxtDay(gOff, wilg, left, objTop, imf);
            #endregion
        }

        private int DrawTxWiatrDay(Graphics gOff, time time, int left, int objTop
            , ImageInfo imf)
        {
#region wiatr

            // The mps field is converted to the configured windSpeedUnit, truncated, and followed
            // by the unit label and the direction code.
            float wd = WindSpeedConversion.Convert(weather.windSpeedUnit, time.windSpeed.mps);
            string txtUnit = WindTxtUnits.Get(weather);
            string slm = string.Format("{0} {1} {2}",
                (int)wd, txtUnit, time.windDirection.code);

            return DrawTxtDay(gOff, slm, left, objTop, imf);
#endregion
        }

        private int DrawTxtDay(Graphics gOff, string tx, int left, int objTop
            , ImageInfo imf)
        {
            #region DrawTxtDay
            SizeF textSize = gOff.MeasureString(tx, FontNormal);
            // Centres the text vertically on the pictogram: objTop 300, an icon 48 high and text
            // 30 high give y 309.
            int middle = (int)(objTop + (imf.Height - textSize.Height) / 2);
            using (var brush = new SolidBrush(ColorFont))
                gOff.DrawString(tx, FontNormal, brush,
                    left, middle);

            // Returns the x of the text's right edge, unlike DrawTemperatura, which returns a y.
            return (int)(left + textSize.Width);

            #endregion
        }

        public string GetTxtSerwisWeatherName()
        {
            return Openwmap;
        }

        public string GetTxtLasTWeatherUpdate()
        {
            // A zero code means no HTTP status was captured, so no code is shown.
            int statusCode = (int) wRespStatusCode;
            string update = String.Empty;

            if (flSerwisNotAval)
            {
                string statusCodeTxt = String.Empty;
                if (statusCode != 0)
                {
                    // For example, a 404 response adds "(404)" after the unavailable text.
                    statusCodeTxt = String.Format("({0})", statusCode);
                }
                update = string.Format("{0} {1}", TxtConst.TX_SERWIS_WEATHER_NIEDOSTEPNY, statusCodeTxt);
            }

            if (bylOKUpdate)
            {
                var ts = DateTime.UtcNow - dtLastUpdateOK;

                // Between 1 and 60 minutes after the last success, the text is left as it is:
                // empty, or the unavailable message. Under a minute or over an hour, it is
                // replaced by the local date and time, which also overwrites the unavailable
                // message.
                if (ts.TotalMinutes >= 1 && ts.TotalMinutes <= 60)
                {
                }
                else
                {
                    // dtLastUpdateOK is stored in UTC and converted to local time for display,
                    // giving the day, the short month name and, for example, 14:05.
                    DateTime localUpdate = dtLastUpdateOK.ToLocalTime();
                    string data = localUpdate.ToString("dd");
                    string mmm = TxtDateTools.GetMonthOfYearShort(localUpdate.Month);

                    update = string.Format("{0} {1} {2}",
                        data, mmm, localUpdate.ToString("HH:mm"));
                }
            }
            return update;
        }
    }
}
