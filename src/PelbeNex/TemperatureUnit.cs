/*
 * Selects whether temperatures are shown in Celsius or Fahrenheit.
 */
namespace PelbeNex
{
	public enum TemperatureUnit
	{
		Celsius,
		Farenheight
	}

}
