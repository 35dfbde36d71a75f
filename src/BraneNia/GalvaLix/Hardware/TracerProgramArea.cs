/*
 * Names fixed register offsets in a module's programmable area, from 0xED to 0xFF. Each static
 * property returns one offset, and the struct holds no instance state. The 19 properties cover
 * every offset in that span exactly once, while MinByte and MaxByte mark the narrower span 0xEE to
 * 0xFF.
 */
using System.Runtime.CompilerServices;

namespace BraneNia.GalvaLix.Hardware
{
    public struct TracerProgramArea
    {
        /// <summary>
        /// MinByte equals Brightness and MaxByte equals Revision, so the span they bound holds 18
        /// offsets. GeneralPurpose at 0xED lies one below it.
        /// </summary>
        public static byte MinByte = 0xEE;              
        public static byte MaxByte = 0xFF;

        public static byte GeneralPurpose
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return 0xED; }             // 237
        }

        public static byte Brightness
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return 0xEE; }                  // 238
        }

        public static byte Configuration
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return 0xEF; }              // 239
        }

        /// <summary>
        /// VoltageHigh, VoltageLow, TempHigh and TempLow take one offset each, from 0xF0 to 0xF3.
        /// They are separate from the two-byte VoltageByte and TempByte pairs further up.
        /// </summary>
        public static byte VoltageHigh
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return 0xF0; }             // 240
        }

        public static byte VoltageLow
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return 0xF1; }              // 241
        }

        public static byte TempHigh
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return 0xF2; }             // 242
        }

        public static byte TempLow
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return 0xF3; }             // 243
        }

        /// <summary>
        /// Multi-byte groups use consecutive offsets with the highest-numbered name first, from
        /// UptimeByte2 at 0xF4 down to UptimeByte0 at 0xF6.
        /// </summary>
        public static byte UptimeByte2
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return 0xF4; }             // 244
        }

        public static byte UptimeByte1
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return 0xF5; }            // 245
        }

        public static byte UptimeByte0
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return 0xF6; }           // 246
        }

        /// <summary>
        /// The voltage pair runs from VoltageByte1 at 0xF7 to VoltageByte0 at 0xF8, and the
        /// temperature pair from TempByte1 at 0xF9 to TempByte0 at 0xFA, in the same order.
        /// </summary>
        public static byte VoltageByte1
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return 0xF7; }            // 247
        }

        public static byte VoltageByte0
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return 0xF8; }            // 248
        }

        public static byte TempByte1
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return 0xF9; }              // 249
        }

        public static byte TempByte0
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return 0xFA; }              // 250
        }

        /// <summary>
        /// The four usage bytes run from UsageByte3 at 0xFB to UsageByte0 at 0xFE, again with the
        /// lowest-numbered name at the highest offset.
        /// </summary>
        public static byte UsageByte3
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return 0xFB; }              // 251
        }

        public static byte UsageByte2
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return 0xFC; }              // 252
        }

        public static byte UsageByte1
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return 0xFD; }              // 253
        }

        public static byte UsageByte0
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return 0xFE; }              // 254
        }

        /// <summary>
        /// Last offset of the area, equal to MaxByte.
        /// </summary>
        public static byte Revision
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return 0xFF; }              // 255
        }
    }
}
