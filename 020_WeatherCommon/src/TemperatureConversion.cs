using System;
using System.Xml.Serialization;

using XMLSchema;

namespace WeatherCommon
{
	/// <summary>
	/// Summary description for <classname>TemperatureConversion</classname>.
	/// </summary>
	public class TemperatureConversion
	{
		private static float KelvinToCelsius(float kelvin) 
		{
			return (float) (kelvin - 273.15);
		}

		private static float KelvinToFahrenheit(float kelvin) 
		{
			return (float) (1.8 * (kelvin - 273.15) + 32);
		}

		public float ConvertFromKelvin(TemperatureUnit unit, float kelvin) 
		{
			switch (unit) 
			{
				case TemperatureUnit.CELSIUS:
					return KelvinToCelsius(kelvin);
				case TemperatureUnit.FAHRENHEIT:
					return KelvinToFahrenheit(kelvin);
			}
			return KelvinToCelsius(kelvin);
		}

		public static float Convert(float val, TemperatureUnit src, TemperatureUnit dst) 
		{
			switch (src) 
			{
				case TemperatureUnit.CELSIUS:
					switch (dst) 
					{
						case TemperatureUnit.CELSIUS:
							return val;
						case TemperatureUnit.FAHRENHEIT:
							return (float) (1.8 * val + 32);
					}
					break;
				case TemperatureUnit.FAHRENHEIT:
					switch (dst) 
					{
						case TemperatureUnit.CELSIUS:
							return (float) ((val - 32) / 1.8);
						case TemperatureUnit.FAHRENHEIT:
							return val;
					}
					break;
			}
			return (float) -255;
		}
	}
}
