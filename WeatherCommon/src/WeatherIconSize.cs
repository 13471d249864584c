/*
 * Declares three icon sizes, in the order Small, Medium, Big.
 */
namespace WeatherCommon
{
	public enum WeatherIconSize { Small, Medium, Big };
}
