/*
 * Distinguishes absolute scaling from relative scaling with two modes.
 */
namespace MitaTix
{

	public enum ScaleMode
	{
		Absolute,
		Relative
	}

}
