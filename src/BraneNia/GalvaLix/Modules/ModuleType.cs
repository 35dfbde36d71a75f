/*
 * Lists the memory module generations as DDR, DDR2 and DDR3.
 */
namespace BraneNia.GalvaLix.Modules
{

	public enum ModuleType
	{
		DDR,
		DDR2,
		DDR3
	}

}
