/*
 * Defines border styles and horizontal or vertical orientation choices for the controls.
 */
namespace ExtendedDotNET.Controls
{

	public enum BorderStyle
	{
		None,
		Single,
		Raised3D,
		Sunken3D,
		Shadow
	}

	public enum Orientation
	{
		Horizontal,
		Vertical
	}

}
