/*
 * Maps hardware vendor names to their numeric identifiers, stored as unsigned values.
 */
namespace BraneNia.GalvaLix.Hardware
{

	public enum VendorId : uint
	{
		INTEL = 0x8086,
		ATIAMD = 0x1002,
		AMD = 0x1022,
		NVIDIA = 0x10DE,
		VIA = 0x1106
	}

}
