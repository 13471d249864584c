/*
 * Converts a wind speed in metres per second into the requested unit. Convert switches on the unit
 * and calls a private helper, and it returns the input unchanged for metres per second.
 */
using System;
using System.Xml.Serialization;

using XMLSchema;

namespace WeatherCommon
{
	/// <summary>
	/// Summary description for <classname>WindSpeedConversion</classname>.
	/// </summary>
	public class WindSpeedConversion
	{
		private static float FromMsToMpH(float mps) 
		{
			return (float) (mps * 2.2369362921);
		}

		private static float FromMsToKph(float mps) 
		{
			return (float) (mps * 3.6);
		}

		private static float FromMsToBft(float mps) 
		{
			// The result is rounded to a whole Beaufort number, e.g. 10 m/s gives 11.96^(2/3) ≈
			// 5.23, so 5.
			return (float) Math.Round(Math.Pow(mps / 0.836, 2.0 / 3.0)); // v = 0.836 * B^(3/2) m/s
		}

		private static float InKn(float mps) 
		{
			return (float) (mps * 1.9438461718);
		}

		public static float Convert(WindSpeedUnit unit, float speed) 
		{
			switch (unit) 
			{
				case WindSpeedUnit.MPH:
					return FromMsToMpH(speed);
				case WindSpeedUnit.MS:
					return speed;
				case WindSpeedUnit.KPH:
					return FromMsToKph(speed);
				case WindSpeedUnit.BFT:
					return FromMsToBft(speed);
				case WindSpeedUnit.KN:
					return InKn(speed);
			}
			// Any other unit falls back to kilometres per hour.
			return FromMsToKph(speed);
		}
	}
}
