/*
 * Defines unsigned 32-bit numeric identifiers for two named hardware models.
 */
namespace BraneNia.GalvaLix.Hardware
{

	public enum ModelId : uint
	{
		HUDSON = 0x5A11,
		NF980 = 0x754
	}

}
