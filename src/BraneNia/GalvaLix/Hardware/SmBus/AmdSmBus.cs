using System.Runtime.CompilerServices;

namespace BraneNia.GalvaLix.Hardware.SmBus
{
    /// <summary>
    /// SMBus host for vendor 0x1002 and 0x1022 chipsets. It has the register layout and the start
    /// values of the Intel host: status at smbase+0, control at +2, command at +3, address at +4,
    /// data at +5.
    /// </summary>
    public class AmdSmBus : IntelSmBus
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public AmdSmBus(OpenLibSys.Ols ols, ushort smbase)
            : base(ols, smbase)
        {
        }
    }
}
