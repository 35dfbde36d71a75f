/*
 * Represents one memory module by its slot number and sends every hardware access through the
 * Motherboard it was given. The constructor copies the module's 256 SPD bytes into an Spd object
 * once, so Spd and HasTemperatureSensor answer from that copy. Temperature and every tracer
 * register are read again on each get, and each set writes straight to the module. Values wider
 * than a byte are built from one register read per byte, most significant byte first.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using BraneNia.GalvaLix.Modules;

namespace BraneNia.GalvaLix.Hardware
{
    /// <summary>
    /// One memory module in a slot. Its SPD bytes are read once, when it is created; the tracer
    /// registers (TracerProgramArea, in the same SPD EEPROM) and the temperature are read from the
    /// module at each call.
    /// </summary>
    public class Module
    {
        /// <summary>
        /// Addresses run from 0 to 255, so the constructor's cast of each address to byte never
        /// loses bits.
        /// </summary>
        private const int SPD_SIZE = 256;

        // Written to the GeneralPurpose register to run the module's light controller at 4 MHz.
        private const byte CLOCK_4MHZ = 0x01;

        private Motherboard motherboard;
        /// <summary>
        /// Passed with every motherboard call, so it decides which module each read and write
        /// reaches.
        /// </summary>
        private int slot;
        private Spd spd;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Module(Motherboard motherboard, int slot)
        {
            this.motherboard = motherboard;
            this.slot = slot;

            // Each byte is a separate bus read; Spd is built only after all 256 are in.
            byte[] bytes = new byte[SPD_SIZE];
            for (int address = 0; address < SPD_SIZE; address++)
            {
                bytes[address] = motherboard.GetSPDByte(slot, ModuleFunction.EPROM, (byte)address);
            }
            spd = new Spd(bytes);
        }

        /// <summary>
        /// Built from the bytes read at construction; nothing in this class reads them again.
        /// </summary>
        public Spd Spd
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return spd; }
        }

        public bool HasTemperatureSensor
        {
            // Answers from the construction-time SPD copy, without a bus read.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return spd.HasTemperatureSensor; }
        }

        /// <summary>
        /// The module's temperature in Celsius.
        /// </summary>
        public decimal Temperature
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return motherboard.GetModuleTemperature(slot); }
        }

        #region Tracer Registers
        public byte Revision
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return ReadRegister(TracerProgramArea.Revision); }
        }

        public byte Brightness
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return ReadRegister(TracerProgramArea.Brightness); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { WriteRegister(TracerProgramArea.Brightness, value); }
        }

        public LightConfiguration LightConfiguration
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // A new object is built on each get, so editing the returned object writes nothing
                // until it is assigned back through the setter.
                LightConfiguration lightConfiguration = new LightConfiguration();
                lightConfiguration.Configuration = ReadRegister(TracerProgramArea.Configuration);
                return lightConfiguration;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { WriteRegister(TracerProgramArea.Configuration, value.Configuration); }
        }

        /// <summary>
        /// VoltageByte1 above VoltageByte0, as the module holds them.
        /// </summary>
        public int Voltage
        {
            // Two separate reads: VoltageByte1 0x04 and VoltageByte0 0xB0 give 0x04B0 = 1200.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return ReadRegister(TracerProgramArea.VoltageByte1) << 8 | ReadRegister(TracerProgramArea.VoltageByte0); }
        }

        /// <summary>
        /// Seconds, UptimeByte2 down to UptimeByte0.
        /// </summary>
        public long Uptime
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The casts to long are kept through the shifts, so the three bytes form a 24-bit
                // count from 0 to 16777215.
                return (long)ReadRegister(TracerProgramArea.UptimeByte2) << 16
                    | (long)ReadRegister(TracerProgramArea.UptimeByte1) << 8
                    | ReadRegister(TracerProgramArea.UptimeByte0);
            }
        }

        /// <summary>
        /// UsageByte3 down to UsageByte0.
        /// </summary>
        public long Usage
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Casting before the shift keeps a high byte of 0x80 or more positive: UsageByte3
                // 0x80 with the rest zero gives 2147483648 instead of a negative int.
                return (long)ReadRegister(TracerProgramArea.UsageByte3) << 24
                    | (long)ReadRegister(TracerProgramArea.UsageByte2) << 16
                    | (long)ReadRegister(TracerProgramArea.UsageByte1) << 8
                    | ReadRegister(TracerProgramArea.UsageByte0);
            }
        }

        /// <summary>
        /// No register holds a light's colour: each light of the module has its own fixed colour.
        /// </summary>
        public Color RunningColor0
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Color.Blue; }
        }

        public Color RunningColor1
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Color.Green; }
        }

        public Color ActivityColor0
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Color.Orange; }
        }

        public Color ActivityColor1
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Color.Red; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetClockTo4Mhz()
        {
            // Writes CLOCK_4MHZ to the GeneralPurpose register right away; nothing is read back.
            WriteRegister(TracerProgramArea.GeneralPurpose, CLOCK_4MHZ);
        }
        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            // Slot 0 shows as "Slot 0".
            return String.Format("Slot {0}", slot);
        }

        /// <summary>
        /// Both helpers go through the EPROM function, with the tracer register number used as the
        /// byte address.
        /// </summary>
        private byte ReadRegister(byte address)
        {
            return motherboard.GetSPDByte(slot, ModuleFunction.EPROM, address);
        }

        private void WriteRegister(byte address, byte value)
        {
            motherboard.SetSPDByte(slot, ModuleFunction.EPROM, address, value);
        }
    }
}
