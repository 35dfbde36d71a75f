namespace PelbeNex
{
	/// <summary>
	/// A VoidDelegate does not have parameters and it does not return a value.
	/// </summary>
	public delegate void VoidDelegate();
}
