/*
 * Declares the callback signature for reporting a module's temperature as a decimal.
 */
namespace BraneNia.GalvaLix.Hardware
{
	public
	delegate void ModuleTemperatureChangedDelegate(Module module, decimal temperature);

}
