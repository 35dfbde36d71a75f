/*
 * Gives an LED's two possible states, Off and On.
 */
namespace LEDControl
{

	public enum LEDState
	{
		Off,
		On
	}

}
