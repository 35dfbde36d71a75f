namespace LEDControl
{

	/// <summary>
	/// Lists the preset LED colors, plus Custom for a color chosen elsewhere.
	/// </summary>
	public enum LEDColor
	{
		Red,
		Green,
		Yellow,
		Blue,
		Custom
	}

}
