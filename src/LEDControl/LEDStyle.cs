/*
 * Chooses whether an LED is drawn solid or with a lighted look.
 */
namespace LEDControl
{

	public enum LEDStyle
	{
		Solid,
		Lighted
	}

}
