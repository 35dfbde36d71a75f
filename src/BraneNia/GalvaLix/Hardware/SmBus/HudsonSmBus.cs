/*
 * Declares an empty class with no members that implements no interface.
 */
using OpenLibSys;
using System.Runtime.CompilerServices;

namespace BraneNia.GalvaLix.Hardware.SmBus
{
    public class HudsonSmBus
    {

    }
}
