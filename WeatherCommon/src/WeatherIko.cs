/*
 * Holds one image per weather icon kind as public fields. Most conditions have separate day and
 * night variants, while cold, hail, hot, hurricane, tornado, tropicalStorm and windy have one
 * each. Nothing here assigns them, so each field stays null until set.
 */
using System.Xml.Serialization;

using Common;

namespace WeatherCommon
{
	/// <summary>
	/// Summary description for WeatherIko.
	/// </summary>
	public class WeatherIko
	{	
		public IImage brokenCloudsDay;
		public IImage brokenCloudsNight;
		public IImage clearSkyDay;
		public IImage clearSkyNight;
		public IImage cold;
		public IImage fewCloudsDay;
		public IImage fewCloudsNight;
		public IImage hail;
		public IImage hot;
		public IImage hurricane;
		public IImage mistDay;
		public IImage mistNight;
		public IImage rainDay;
		public IImage rainNight;
		public IImage scatteredCloudsDay;
		public IImage scatteredCloudsNight;
		public IImage showerRainDay;
		public IImage showerRainNight;
		public IImage snowDay;
		public IImage snowNight;
		public IImage thunderstormDay;
		public IImage thunderstormNight;
		public IImage tornado;
		public IImage tropicalStorm;
		public IImage windy;
	}
}
