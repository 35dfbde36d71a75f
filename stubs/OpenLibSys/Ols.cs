// Stand-in, not the real driver: the OpenLibSys port-I/O driver and the PC behind it are a device
// that this machine lacks. This class answers the program's PCI configuration and I/O port calls
// from the machine description (Machine.cs): the host bridge, the chipset's SMBus host, and on that
// bus each described module's SPD EEPROM and thermal sensor. Only the members the program calls.
using System;

namespace OpenLibSys
{
    public class Ols
    {
        public enum Status : uint
        {
            NO_ERROR,
            DLL_NOT_FOUND,
            DLL_INCORRECT_VERSION,
            DLL_INITIALIZE_ERROR
        }

        public enum OlsDllStatus : uint
        {
            OLS_DLL_NO_ERROR,
            OLS_DLL_UNSUPPORTED_PLATFORM,
            OLS_DLL_DRIVER_NOT_LOADED,
            OLS_DLL_DRIVER_NOT_FOUND,
            OLS_DLL_DRIVER_UNLOADED,
            OLS_DLL_DRIVER_NOT_LOADED_ON_NETWORK,
            OLS_DLL_UNKNOWN_ERROR
        }

        // The I/O base this stand-in gives the SMBus host.
        private const ushort SMBUS_BASE = 0x0B00;
        private const ushort PM_INDEX = 0x0CD6;
        private const ushort PM_DATA = 0x0CD7;
        // A transfer takes this many reads of the host's status register to finish.
        private const int TRANSFER_POLLS = 2;

        private readonly Machine machine;
        private readonly byte[] ports = new byte[0x10000];
        private bool hung;
        private int pendingPolls;
        private byte pendingControl;

        public Ols()
        {
            machine = Machine.Load();
            hung = machine != null && machine.SmBusHung;
        }

        public uint GetStatus()
        {
            return (uint)Status.NO_ERROR;
        }

        public uint GetDllStatus()
        {
            return (uint)(machine == null ? OlsDllStatus.OLS_DLL_DRIVER_NOT_LOADED : OlsDllStatus.OLS_DLL_NO_ERROR);
        }

        public uint PciBusDevFunc(uint bus, uint dev, uint func)
        {
            return (bus & 0xFF) << 8 | (dev & 0x1F) << 3 | (func & 0x07);
        }

        public uint ReadPciConfigDword(uint pciAddress, byte regAddress)
        {
            uint vendor = machine.Chipset & 0xFFFF;
            if (pciAddress == 0 && regAddress == 0)
                return machine.Chipset;
            if (pciAddress != SmBusFunction(vendor))
                return 0xFFFFFFFF;
            if (regAddress == 0)
                return vendor;
            if (regAddress == (vendor == 0x1002 || vendor == 0x1022 ? 0x90 : 0x20))
                return machine.SmBusBaseThroughPmPorts ? 0 : SMBUS_BASE | 1u;
            return 0;
        }

        /// <summary>
        /// The program writes here only to reset the SMBus host (soft-reset bit 0x08 of register
        /// 0x40), which frees a host that the description says is hung.
        /// </summary>
        public void WritePciConfigDword(uint pciAddress, byte regAddress, uint value)
        {
            if (regAddress == 0x40 && (value & 0x08) != 0)
                hung = false;
        }

        public byte ReadIoPortByte(ushort port)
        {
            if (port == PM_DATA)
            {
                // Power-management registers 0x2C and 0x2D hold the SMBus base, enable bit set.
                if (ports[PM_INDEX] == 0x2C) return (byte)(SMBUS_BASE & 0xFF | 1);
                if (ports[PM_INDEX] == 0x2D) return (byte)(SMBUS_BASE >> 8);
            }
            bool nvidia = (machine.Chipset & 0xFFFF) == 0x10DE;
            if (port == SMBUS_BASE + (nvidia ? 1 : 0))
            {
                if (pendingPolls > 0 && --pendingPolls == 0)
                    Transfer(nvidia, pendingControl);
                // A hung Intel or AMD host shows busy until it is reset.
                if (hung)
                    return (byte)(ports[port] | 1);
            }
            return ports[port];
        }

        public ushort ReadIoPortWord(ushort port)
        {
            return (ushort)(ports[port] | ports[(ushort)(port + 1)] << 8);
        }

        public void WriteIoPortByte(ushort port, byte value)
        {
            bool nvidia = (machine.Chipset & 0xFFFF) == 0x10DE;
            int register = port - SMBUS_BASE;
            if (register == (nvidia ? 1 : 0))
            {
                // Status bits clear when a 1 is written to them.
                ports[port] &= (byte)~value;
                return;
            }
            ports[port] = value;
            if (register == (nvidia ? 0 : 2))
            {
                // The host is busy (Intel, AMD) or not yet done (NVIDIA) until the transfer ends.
                ports[SMBUS_BASE + (nvidia ? 1 : 0)] = (byte)(nvidia ? 0 : ports[SMBUS_BASE] | 1);
                pendingControl = value;
                pendingPolls = TRANSFER_POLLS;
            }
        }

        private uint SmBusFunction(uint vendor)
        {
            switch (vendor)
            {
                case 0x8086: return PciBusDevFunc(0, 31, 3);
                case 0x1002:
                case 0x1022: return PciBusDevFunc(0, 20, 0);
                case 0x10DE: return (machine.Chipset >> 16) == 0x754 ? PciBusDevFunc(0, 1, 1) : PciBusDevFunc(0, 0xA, 1);
                default: return 0xFFFFFFFF;
            }
        }

        /// <summary>
        /// Ends the transaction that a write to the control (Intel, AMD) or protocol (NVIDIA)
        /// register started: byte-data and word-data reads and byte-data writes.
        /// </summary>
        private void Transfer(bool nvidia, byte control)
        {
            int status = SMBUS_BASE + (nvidia ? 1 : 0);
            int address = ports[SMBUS_BASE + (nvidia ? 2 : 4)];
            byte command = ports[SMBUS_BASE + 3];
            int data = SMBUS_BASE + (nvidia ? 4 : 5);
            bool read = (address & 1) == 1;
            int protocol = nvidia ? control : control & 0x1C;
            bool word = protocol == (nvidia ? 0x09 : 0x0C);
            bool byteData = protocol == (nvidia ? (read ? 0x07 : 0x06) : 0x08);
            bool done = false;

            int device = address & 0xFE;
            int slot = (device & 0x0F) >> 1;
            byte[] spd;
            if ((device & 0xF0) == 0xA0 && machine.Spd.TryGetValue(slot, out spd))
            {
                if (read && (word || byteData))
                {
                    ports[data] = spd[command];
                    ports[data + 1] = spd[(command + 1) & 0xFF];
                    done = true;
                }
                else if (!read && byteData)
                {
                    spd[command] = ports[data];
                    done = true;
                }
            }
            else if (read && word && command == 5 && machine.Spd.TryGetValue(slot, out spd) && (device & 0xF0) == 0x30 && (spd[32] & 0x80) == 0x80)
            {
                // The sensor counts sixteenths of a degree and sends its high byte first.
                int value = (int)Math.Round(machine.Temperature(slot) * 16) & 0x7FF;
                ports[data] = (byte)(value >> 8);
                ports[data + 1] = (byte)value;
                done = true;
            }

            if (nvidia)
                ports[status] = (byte)(done ? 0x80 : 0x10);
            else
                ports[status] = (byte)(ports[status] & ~1 | (done ? 0x02 : 0x04));
        }
    }
}
