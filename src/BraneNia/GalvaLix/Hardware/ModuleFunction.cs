namespace BraneNia.GalvaLix.Hardware
{
	/// <summary>
	/// Each value selects a device type on a module; ISmBus reads pair it with a slot.
	/// </summary>
	public
	enum ModuleFunction
	{
		/// <summary>
		/// Serial presense detect EEPROM.
		/// </summary>
		EPROM = 0xA0,

		/// <summary>
		/// Thermometer.  There is usually only one of these per module.
		/// </summary>
		Temperature = 0x30
	}

}
