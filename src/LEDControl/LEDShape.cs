/*
 * Lists LED shapes, where Square has the explicit numeric value 4.
 */
namespace LEDControl
{

	public enum LEDShape
	{
		Round,
		Square =4
	}

}
