/*
 * Abstracts reads and writes to a module's registers, addressed by slot number, module function
 * and byte address. Reads return one byte or a 16-bit word, and writes take a single byte.
 */
namespace BraneNia.GalvaLix.Hardware.SmBus
{
	interface ISmBus
	{

		byte ReadModuleByte(int slot, ModuleFunction moduleFunction, byte address);
		ushort ReadModuleWord(int slot, ModuleFunction moduleFunction, byte address);
		void WriteModuleByte(int slot, ModuleFunction moduleFunction, byte address, byte value);

	}

}
