/*
 * Declares the callback signature for passing a new temperature as a decimal.
 */
namespace PelbeNex
{

	public delegate void UpdateTemperatureDelegate(decimal temperature);

}
