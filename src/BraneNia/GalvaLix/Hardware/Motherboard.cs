/*
 * Finds the chipset's SMBus controller, scans memory module slots on it and gives locked access to
 * their SPD and temperature registers. The constructor loads the port-access library and checks
 * its status. It then reads the PCI vendor ID of device 0:0.0 to pick an Intel, AMD or NVIDIA bus
 * class, whose base port comes from PCI configuration space, and scans the slots into module
 * lists. Every later read or write goes through the chosen ISmBus while holding a lock on this
 * instance.
 */
using System;
using System.Collections.Generic;
using BraneNia.GalvaLix.Hardware.SmBus;
using System.Runtime.CompilerServices;

namespace BraneNia.GalvaLix.Hardware
{
    public class Motherboard
    {
        /// <summary>
        /// Upper bound of the slot scan in LoadModules, so slots 0 to 5 are probed.
        /// </summary>
        public static int MAX_MODULE_SLOTS = 6;

        private const int DELAY_WAITING_FOR_STATUS = 10;
        private const int MAX_TIME_WAITING_FOR_STATUS = 500;
        private const int DATA_READ = 1;
        private const int DATA_WRITE = 0;

        private enum IchControl
        {
            QuickReadOrWrite = 0x0,
            ByteReadOrWrite = 0x04,
            ByteDataReadOrWrite = 0x08,
            WordDataReadOrWrite = 0x0C,
            Start = 0x40
        }

        private OpenLibSys.Ols ols;

        private uint vendorId;
        private uint modelId;

        /// <summary>
        /// I/O base port of the SMBus controller. Only its low 16 bits reach the bus class, through
        /// the ushort cast.
        /// </summary>
        private uint smbase;

        /// <summary>
        /// Rebuilt by each LoadModules call. temperatureModules and programmableTracerModules hold
        /// subsets of modules.
        /// </summary>
        private List<Module> modules;
        private List<Module> temperatureModules;
        private List<Module> programmableTracerModules;

        private ISmBus smBus;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Motherboard()
        {
            // InitOls must run before Init, because Init reads PCI configuration and I/O ports
            // through ols, and a failed library load has to stop construction first.
            ols = new OpenLibSys.Ols();
            InitOls();
            Init();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitOls()
        {
            // Stays null when both statuses report no error or a code not listed in either switch.
            // When both report an error, the DLL status message overwrites the first one.
            String exceptionMessage = null;

            uint status = ols.GetStatus();
            switch (status)
            {
                case (uint)OpenLibSys.Ols.Status.NO_ERROR: break;
                case (uint)OpenLibSys.Ols.Status.DLL_NOT_FOUND:
                    exceptionMessage = "Status: DLL not found";
                    break;
                case (uint)OpenLibSys.Ols.Status.DLL_INCORRECT_VERSION:
                    exceptionMessage = "Status: DLL incorrect version";
                    break;
                case (uint)OpenLibSys.Ols.Status.DLL_INITIALIZE_ERROR:
                    exceptionMessage = "Status: DLL initialize error";
                    break;
            }

            switch (ols.GetDllStatus())
            {
                case (uint)OpenLibSys.Ols.OlsDllStatus.OLS_DLL_NO_ERROR: break;
                case (uint)OpenLibSys.Ols.OlsDllStatus.OLS_DLL_DRIVER_NOT_LOADED:
                    exceptionMessage = "DLL status: driver not loaded";
                    break;
                case (uint)OpenLibSys.Ols.OlsDllStatus.OLS_DLL_UNSUPPORTED_PLATFORM:
                    exceptionMessage = "DLL status: unsupported platform";
                    break;
                case (uint)OpenLibSys.Ols.OlsDllStatus.OLS_DLL_DRIVER_NOT_FOUND:
                    exceptionMessage = "DLL status: driver not found";
                    break;
                case (uint)OpenLibSys.Ols.OlsDllStatus.OLS_DLL_DRIVER_UNLOADED:
                    exceptionMessage = "DLL status: driver unloaded";
                    break;
                case (uint)OpenLibSys.Ols.OlsDllStatus.OLS_DLL_DRIVER_NOT_LOADED_ON_NETWORK:
                    exceptionMessage = "DLL status: driver not loaded on network";
                    break;
                case (uint)OpenLibSys.Ols.OlsDllStatus.OLS_DLL_UNKNOWN_ERROR:
                    exceptionMessage = "DLL status: unknown error";
                    break;
            }

            if (exceptionMessage != null)
            {
                throw new Exception(exceptionMessage);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Init()
        {
            // Dword 0 of the PCI configuration space carries the vendor ID in bits 0-15 and the
            // device ID in bits 16-31. For example, 0x12345678 gives vendorId 0x5678 and modelId
            // 0x1234.
            uint pciAddress = ols.PciBusDevFunc(0, 0, 0);
            uint pciValue = ols.ReadPciConfigDword(pciAddress, 0x0);

            vendorId = (0x0000FFFF) & pciValue;
            modelId = (0xFFFF0000 & pciValue) >> 16;

            switch (vendorId)
            {
                case (uint)VendorId.INTEL:
                    pciAddress = ols.PciBusDevFunc(0, 31, 3);
                    pciValue = ols.ReadPciConfigDword(pciAddress, 0x0);
                    // Subtracting 1 drops bit 0, which PCI sets in a base address register that
                    // maps I/O space. The cast below keeps the low 16 bits as the port base.
                    smbase = ols.ReadPciConfigDword(pciAddress, 0x20) - 1;
                    smBus = new IntelSmBus(ols, (ushort)smbase);
                    break;
                case (uint)VendorId.ATIAMD:
                    pciAddress = ols.PciBusDevFunc(0,20,0x0);
                    pciValue = ols.ReadPciConfigDword(pciAddress, 0x0);
                    // This path reads its base from offset 0x90 of device 0:20.0, then tests it
                    // with a slot scan before relying on it.
                    smbase = ols.ReadPciConfigDword(pciAddress, 0x90) - 1;
                    smBus = new AmdSmBus(ols, (ushort)smbase);

                    if (!LoadModules())
                    {
                        // Fallback when that scan finds nothing. It reads two bytes, at index 0x2C
                        // and then 0x2D, through index port 0x0CD6 and data port 0x0CD7, writing
                        // each index before its data read.
                        byte regIndex = 0x2C;
                        ushort regIndex_io_port = 0x0CD6;
                        ushort regData_io_port = 0x0CD7;

                        ols.WriteIoPortByte(regIndex_io_port, regIndex);
                        byte lowByte = ols.ReadIoPortByte(regData_io_port);

                        ols.WriteIoPortByte(regIndex_io_port, (byte)(regIndex + 1));
                        byte highByte = ols.ReadIoPortByte(regData_io_port);

                        // Joins the two bytes and clears the low three bits. For example, high
                        // 0x0B and low 0x01 give 0x0B01, then 0x0B00.
                        smbase = (uint)highByte << 8 | lowByte;
                        smbase = smbase & 0xFFF8;

                        smBus = new AmdSmBus(ols, (ushort)smbase);
                    }
                    break;
                // Same steps as the ATIAMD case, including the fallback base read.
                case (uint)VendorId.AMD:
                    pciAddress = ols.PciBusDevFunc(0, 20, 0x0);
                    pciValue = ols.ReadPciConfigDword(pciAddress, 0x0);
                    smbase = ols.ReadPciConfigDword(pciAddress, 0x90) - 1;
                    smBus = new AmdSmBus(ols, (ushort)smbase);

                    if (!LoadModules())
                    {
                        byte regIndex = 0x2C;
                        ushort regIndex_io_port = 0x0CD6;
                        ushort regData_io_port = 0x0CD7;

                        ols.WriteIoPortByte(regIndex_io_port, regIndex);
                        byte lowByte = ols.ReadIoPortByte(regData_io_port);

                        ols.WriteIoPortByte(regIndex_io_port, (byte)(regIndex + 1));
                        byte highByte = ols.ReadIoPortByte(regData_io_port);

                        smbase = (uint)highByte << 8 | lowByte;
                        smbase = smbase & 0xFFF8;

                        smBus = new AmdSmBus(ols, (ushort)smbase);
                    }
                    break;
                case (uint)VendorId.NVIDIA:
                    // The NF980 model reads its base from device 0:1.1 and other NVIDIA models
                    // from device 0:10.1. Both use offset 0x20.
                    if (modelId == (uint)ModelId.NF980)
                    {
                        pciAddress = ols.PciBusDevFunc(0, 1, 1);
                        pciValue = ols.ReadPciConfigDword(pciAddress, 0x0);
                        smbase = ols.ReadPciConfigDword(pciAddress, 0x20) - 1;
                        smBus = new NvidiaSmBus(ols, (ushort)smbase);
                    }
                    else
                    {
                        pciAddress = ols.PciBusDevFunc(0, 0xA, 1);
                        pciValue = ols.ReadPciConfigDword(pciAddress, 0x0);
                        smbase = ols.ReadPciConfigDword(pciAddress, 0x20) - 1;
                        smBus = new NvidiaSmBus(ols, (ushort)smbase);
                    }
                    break;
                default:
                    // Any other vendor ID stops construction, so a constructed instance always has
                    // a bus object.
                    throw new Exception("Unsupported chipset");
            }

            // Runs the scan again for every vendor, so on the AMD paths the lists come from the
            // last scan on the final bus object. No populated slot makes construction fail.
            if (!LoadModules())
            {
                throw new Exception("No modules found");
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool LoadModules()
        {
            bool result = false;

            // Creates new lists on each call, so a repeated scan replaces earlier results rather
            // than appending to them.
            modules = new List<Module>();
            temperatureModules = new List<Module>();
            programmableTracerModules = new List<Module>();

            for (byte slot = 0; slot < MAX_MODULE_SLOTS; slot++)
            {
                // A slot counts as populated when byte 0 of its EPROM function reads as something
                // other than 0xFF. The bus classes load 0xFF into the data register before each
                // read, so a read that leaves that register untouched returns 0xFF.
                if (GetSPDByte(slot, ModuleFunction.EPROM, 0) != 0xFF)
                {
                    Module module = new Module(this, slot);
                    modules.Add(module);
                    // A module with a temperature sensor is placed in a subset by the prefix of
                    // its SPD part number, and it can land in both subsets.
                    if (module.HasTemperatureSensor && module.Spd.PartNumber.StartsWith("TEMPERATURE_PART_PREFIX"))
                    {
                        temperatureModules.Add(module);
                    }
                    if (module.HasTemperatureSensor && module.Spd.PartNumber.StartsWith("TRACER_PART_PREFIX") && (module.Revision != 0x0))
                    {
                        // Revision 4 and above gets SetClockTo4Mhz, except on NVIDIA chipsets. The
                        // module joins the tracer list either way.
                        if ((module.Revision >= 4) && (vendorId != (uint)VendorId.NVIDIA))
                        {
                            module.SetClockTo4Mhz();
                        }
                        programmableTracerModules.Add(module);
                    }

                    result = true;
                }
            }

            return result;
        }

        #region Access Methods
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte GetSPDByte(int slot, ModuleFunction moduleFunction, byte address)
        {
            byte result;
            // Each access method holds the lock on this instance, so only one SMBus transaction
            // runs at a time through this object.
            lock (this)
            {
                result = smBus.ReadModuleByte(slot, moduleFunction, address);
            }
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ushort GetSPDWord(int slot, ModuleFunction moduleFunction, byte address)
        {
            ushort result;
            lock (this)
            {
                result = smBus.ReadModuleWord(slot, moduleFunction, address);
            }
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetSPDByte(int slot, ModuleFunction moduleFunction, byte address, byte value)
        {
            lock (this)
            {
                smBus.WriteModuleByte(slot, moduleFunction, address, value);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public decimal GetModuleTemperature(int slot)
        {
            ushort value;
            byte lsb;
            byte msb;
            decimal result;
            lock (this)
            {
                // GetSPDWord locks this again. Monitor locks are re-entrant, so the nested lock on
                // the same thread does not block.
                value = GetSPDWord(slot, ModuleFunction.Temperature, 0x05);
                // The word's high byte becomes lsb and its low byte becomes msb.
                lsb = (byte)((value & 0xFF00) >> 8);
                msb = (byte)(value & 0x00FF);
                // Keeps 3 bits of msb and 8 of lsb as an 11-bit count of sixteenths, so results
                // range from 0 to 2047 / 16 = 127.9375 and are never negative. Example: word
                // 0x8001 gives lsb 0x80 and msb 0x01, then (1 << 8 | 0x80) = 384, and 384 / 16 =
                // 24.0.
                result = ((msb & 0x7) << 8 | lsb) / 16.0M;
            }
            return result;
        }
        #endregion
        #region Helper Methods
        /// <summary>
        /// The list properties hand out the live lists themselves, and LoadModules replaces those
        /// lists rather than clearing them.
        /// </summary>
        public List<Module> Modules 
        { 
            [MethodImpl(MethodImplOptions.NoInlining)]
            get 
            { 
                return modules; 
            }
        }

        public List<Module> TemperatureModules 
        { 
            [MethodImpl(MethodImplOptions.NoInlining)]
            get 
            { 
                return temperatureModules; 
            } 
        }

        public List<Module> ProgrammableTracerModules 
        { 
            [MethodImpl(MethodImplOptions.NoInlining)]
            get 
            { 
                return programmableTracerModules; 
            } 
        }
        #endregion
    }
}
