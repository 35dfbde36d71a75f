/*
 * Packs LED settings into one configuration byte and unpacks them again. The boolean fields and a
 * two-bit pattern map onto the flags of Bit. The Configuration getter ORs in the flag of each set
 * field, and its setter reads the same flags back into the fields.
 */
using System;
using System.Runtime.CompilerServices;

namespace BraneNia.GalvaLix.Hardware
{
    public struct LightConfiguration
    {
        public bool Clear;

        public bool RunningColor0;
        public bool RunningColor1;

        public bool ActivityColor0;
        public bool ActivityColor1;

        /// <summary>
        /// Holds 0 to 3. The two bits of this value are spread across the Pattern0 and Pattern1
        /// flags of the packed byte.
        /// </summary>
        private byte pattern;

        public bool DimmingEnable;

        public enum SpeedRate
        {
            Slow = 0x00,
            Fast = 0x01
        }

        public enum ColorState
        {
            Off = 0x00,
            On = 0x01
        }

        /// <summary>
        /// Flag masks of the packed byte. The two pattern bits are not adjacent (0x02 and 0x40).
        /// For running lights colour 1 sits below colour 0 (0x04, 0x08), but for activity lights
        /// colour 0 sits below colour 1 (0x10, 0x20).
        /// </summary>
        public enum Bit
        {
            ClearMemory = 0x01,
            Pattern0 = 0x02,
            RunningLightColor1 = 0x04,
            RunningLightColor0 = 0x08,
            ActivityLightColor0 = 0x10,
            ActivityLightColor1 = 0x20,
            Pattern1 = 0x40,
            DimmingEnable = 0x80
        }

        public byte Pattern
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return pattern; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set 
            {
                // Only the four values 0 to 3 fit in the two pattern bits, so larger values are
                // rejected rather than truncated.
                if (value > 3)
                {
                    throw new ArgumentOutOfRangeException("Pattern value > 3");
                }
                pattern = value; 
            }
        }

        public byte Configuration
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Example: with Pattern 3, RunningColor0 and DimmingEnable set and the rest false,
                // this builds 0x02 | 0x08 | 0x40 | 0x80 = 0xCA. A default struct yields 0x00.
                byte configuration = 0x00;
                if (Clear)
                {
                    configuration |= (byte)Bit.ClearMemory;
                }
                if ((Pattern & 0x01) == 0x01)
                {
                    configuration |= (byte)Bit.Pattern0;
                }
                if (RunningColor0)
                {
                    configuration |= (byte)Bit.RunningLightColor0;
                }
                if (RunningColor1)
                {
                    configuration |= (byte)Bit.RunningLightColor1;
                }
                if (ActivityColor0)
                {
                    configuration |= (byte)Bit.ActivityLightColor0;
                }
                if (ActivityColor1)
                {
                    configuration |= (byte)Bit.ActivityLightColor1;
                }
                if ((Pattern & 0x02) == 0x02)
                {
                    configuration |= (byte)Bit.Pattern1;
                }
                if (DimmingEnable)
                {
                    configuration |= (byte)Bit.DimmingEnable;
                }
                return configuration;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                RunningColor0 = (value & (byte)Bit.RunningLightColor0) == 0x00 ? false : true;
                RunningColor1 = (value & (byte)Bit.RunningLightColor1) == 0x00 ? false : true;
                ActivityColor0 = (value & (byte)Bit.ActivityLightColor0) == 0x00 ? false : true;
                ActivityColor1 = (value & (byte)Bit.ActivityLightColor1) == 0x00 ? false : true;
                DimmingEnable = (value & (byte)Bit.DimmingEnable) == 0x00 ? false : true;
                // Moves bit 6 down to bit 1 and bit 1 down to bit 0, so 0xCA gives (0x40 >> 5) |
                // (0x02 >> 1) = 3. The result is always 0 to 3, so writing the field directly
                // skips nothing that the Pattern check would catch.
                pattern = (byte)(((value & (byte)Bit.Pattern1) >> 0x05) | ((value & (byte)Bit.Pattern0) >> 0x01));
            }
        }
    }
}
