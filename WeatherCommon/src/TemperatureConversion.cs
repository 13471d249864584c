/*
 * Converts float temperatures between Kelvin, Celsius and Fahrenheit, doing the arithmetic in
 * double and casting back to float. ConvertFromKelvin picks a private Kelvin helper by unit, while
 * the static Convert handles only Celsius and Fahrenheit pairs.
 */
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
			// E.g. 300 K gives 1.8 * 26.85 + 32 = 80.33 F.
			return (float) (1.8 * (kelvin - 273.15) + 32);
		}

		public float ConvertFromKelvin(TemperatureUnit unit, float kelvin) 
		{
			switch (unit) 
			{
				case TemperatureUnit.Celcium:
					return KelvinToCelsius(kelvin);
				case TemperatureUnit.Fahrenheit:
					return KelvinToFahrenheit(kelvin);
			}
			// Units other than Celcium and Fahrenheit fall back to Celsius.
			return KelvinToCelsius(kelvin);
		}

		public static float Convert(float val, TemperatureUnit src, TemperatureUnit dst) 
		{
			switch (src) 
			{
				case TemperatureUnit.Celcium:
					switch (dst) 
					{
						case TemperatureUnit.Celcium:
							return val;
						case TemperatureUnit.Fahrenheit:
							return (float) (1.8 * val + 32);
					}
					break;
				case TemperatureUnit.Fahrenheit:
					switch (dst) 
					{
						case TemperatureUnit.Celcium:
							return (float) ((val - 32) / 1.8);
						case TemperatureUnit.Fahrenheit:
							return val;
					}
					break;
			}
			// Reached for any pair outside Celsius and Fahrenheit.
			return -255;
		}
	}
}
