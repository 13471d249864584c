/*
 * Declares the two times of day, Day and Night.
 */
namespace WeatherCommon
{
	public enum TimeOfDay { Day, Night };
}
