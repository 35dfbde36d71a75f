/*
 * Declares the UI update callback, which takes the temperature as a float.
 */
namespace PelbeNex
{
	public delegate void UpdateUiDelegate( float temperature );
}
