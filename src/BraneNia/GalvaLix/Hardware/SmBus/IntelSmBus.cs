/*
 * Runs single SMBus byte and word transactions on a controller whose registers sit at fixed
 * offsets from an I/O base. Each call holds a lock on the instance and waits for the host to go
 * idle. It then clears the status bits, loads the data, command and target address registers, and
 * writes a start code. Finally it polls a bounded number of times for completion before reading
 * any result. While waiting, reads also clear bus and device errors, and they reset the controller
 * through PCI configuration space when the idle wait runs out.
 */
using System;
using System.Threading;
using System.Runtime.CompilerServices;

namespace BraneNia.GalvaLix.Hardware.SmBus
{
    public class IntelSmBus : ISmBus
    {
        private const int DELAY_WAITING_FOR_STATUS = 10;
        private const int MAX_TIME_WAITING_FOR_STATUS = 500;
        private const int DATA_READ = 1;
        private const int DATA_WRITE = 0;

        private const byte HOST_CONFIGURATION_REGISTER = 0x40;
        private const byte HOST_CONFIGURATION_SMBUS_ENABLE = 0x01;
        private const byte HOST_CONFIGURATION_SMB_SMI_ENABLE = 0x02;
        private const byte HOST_CONFIGURATION_I2C_ENABLE = 0x04;
        private const byte HOST_CONFIGURATION_SOFT_SMBUS_RESET = 0x08;

        /// <summary>
        /// 0x48 is the Start flag 0x40 ORed with byte-data mode 0x08. 0x4C is Start ORed with
        /// word-data mode 0x0C. These match Motherboard's IchControl values.
        /// </summary>
        private const byte HOSTC_START_BYTE = 0x48;
        private const byte HOSTC_START_WORD = 0x4C;

        private const byte STATUS_HOST_BUSY = 0x01;
        private const byte STATUS_INTERRUPT = 0x02;
        private const byte STATUS_DEVICE_ERROR = 0x04;
        private const byte STATUS_BUS_ERROR = 0x08;
        private const byte STATUS_FAILED = 0x10;
        private const byte STATUS_SMB_ALERT_STS = 0x20;
        private const byte STATUS_IN_USE_STS = 0x40;
        private const byte STATUS_BYTE_DONE_STS = 0x80;

        private OpenLibSys.Ols ols;

        private ushort smbase;
        /// <summary>
        /// Ports of the host registers: status at base+0, start at +2, command at +3, target
        /// address at +4 and data at +5.
        /// </summary>
        private ushort status, start, command, smaddress, data;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IntelSmBus(OpenLibSys.Ols ols, ushort smbase)
        {
            this.ols = ols;
            this.smbase = smbase;
            status = smbase;
            start = (ushort)(smbase + 2);
            command = (ushort)(smbase + 3);
            smaddress = (ushort)(smbase + 4);
            data = (ushort)(smbase + 5);
        }

        #region ISmBus Members

        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte ReadModuleByte(int slot, ModuleFunction moduleFunction, byte address)
        {
            byte returnValue;
            lock (this)
            {
                uint timer = 0;
                byte statusValue;

                // The slot fills the bits above bit 0, and a read sets bit 0. For example, slot 2
                // gives 0x04, which is ORed with the function bits and 1.
                byte smAddress = (byte)((slot << 1) | ((byte)moduleFunction | DATA_READ));

                // Waits up to 500 ms in 10 ms sleeps. An error bit is cleared by writing it back,
                // and the loop then sleeps and polls again rather than starting. Only a status
                // without the busy bit ends the wait early.
                while (timer < MAX_TIME_WAITING_FOR_STATUS)
                {
                    statusValue = ols.ReadIoPortByte(status);
                    if ((statusValue & STATUS_BUS_ERROR) == STATUS_BUS_ERROR)
                    {
                        ResetBusError();
                    }
                    else if ((statusValue & STATUS_DEVICE_ERROR) == STATUS_DEVICE_ERROR)
                    {
                        ResetDeviceError();
                    }
                    else if ((statusValue & STATUS_HOST_BUSY) != STATUS_HOST_BUSY)
                    {
                        break;
                    }
                    Thread.Sleep(DELAY_WAITING_FOR_STATUS);
                    timer += DELAY_WAITING_FOR_STATUS;

                    Console.WriteLine("Timeout at: {0} on {1}", timer, DateTime.Now.ToString("ss:ff:ms"));
                }
                // timer rises in steps of 10 and the loop stops at 500, so equality holds exactly
                // when the idle wait ran out without a break.
                if (timer == MAX_TIME_WAITING_FOR_STATUS)
                {
                    ResetBus();
                }

                // 0x1F covers the status bits from host busy up to failed, clearing what the last
                // transaction left before a new one starts.
                ols.WriteIoPortByte(status, 0x1F);
                // Preloading 0xFF means a transaction that never fills the data register returns
                // 0xFF, which Motherboard.LoadModules takes as an empty slot.
                ols.WriteIoPortByte(data, 0xFF);
                ols.WriteIoPortByte(command, address);
                ols.WriteIoPortByte(smaddress, smAddress);
                ols.WriteIoPortByte(start, HOSTC_START_BYTE);

                // The completion wait counts its own polls, so it still waits after a long idle wait.
                timer = 0;
                // Spins without sleeping for at most 500 status reads. The data register is read
                // afterwards whether or not the interrupt bit came up.
                do
                {
                    timer++;
                }
                while (timer < MAX_TIME_WAITING_FOR_STATUS && (ols.ReadIoPortByte(status) & STATUS_INTERRUPT) != STATUS_INTERRUPT);
                returnValue = ols.ReadIoPortByte(data);
                ols.WriteIoPortByte(status, STATUS_IN_USE_STS);
            }
            return returnValue;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ushort ReadModuleWord(int slot, ModuleFunction moduleFunction, byte address)
        {
            ushort returnValue;
            lock (this)
            {
                uint timer = 0;
                byte statusValue;
                byte smAddress = (byte)((slot << 1) | ((byte)moduleFunction | DATA_READ));

                while (timer < MAX_TIME_WAITING_FOR_STATUS)
                {
                    statusValue = ols.ReadIoPortByte(status);
                    if ((statusValue & STATUS_BUS_ERROR) == STATUS_BUS_ERROR)
                    {
                        ResetBusError();
                    }
                    else if ((statusValue & STATUS_DEVICE_ERROR) == STATUS_DEVICE_ERROR)
                    {
                        ResetDeviceError();
                    }
                    else if ((statusValue & STATUS_HOST_BUSY) != STATUS_HOST_BUSY)
                    {
                        break;
                    }
                    Thread.Sleep(DELAY_WAITING_FOR_STATUS);
                    timer += DELAY_WAITING_FOR_STATUS;
                    Console.WriteLine("Timeout at: {0} on {1}", timer, DateTime.Now.ToString("ss:ff:ms"));
                }
                if (timer == MAX_TIME_WAITING_FOR_STATUS)
                {
                    ResetBus();
                }

                ols.WriteIoPortByte(status, 0x1F);
                ols.WriteIoPortByte(data, 0xFF);
                ols.WriteIoPortByte(command, address);
                ols.WriteIoPortByte(smaddress, smAddress);
                ols.WriteIoPortByte(start, HOSTC_START_WORD);
                timer = 0;
                do
                {
                    timer++;
                }
                while (timer < MAX_TIME_WAITING_FOR_STATUS && (ols.ReadIoPortByte(status) & STATUS_INTERRUPT) != STATUS_INTERRUPT);
                // A 16-bit port read at data covers both data and data+1.
                returnValue = ols.ReadIoPortWord(data);
                ols.WriteIoPortByte(status, STATUS_INTERRUPT);
            }
            return returnValue;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void WriteModuleByte(int slot, ModuleFunction moduleFunction, byte address, byte value)
        {
            lock (this)
            {
                uint timer = 0;
                byte smAddress = (byte)((slot << 1) | ((byte)moduleFunction | DATA_WRITE));

                while (timer < MAX_TIME_WAITING_FOR_STATUS && (ols.ReadIoPortByte(status) & STATUS_HOST_BUSY) == STATUS_HOST_BUSY)
                {
                    Thread.Sleep(DELAY_WAITING_FOR_STATUS);
                    timer += DELAY_WAITING_FOR_STATUS;
                }

                // The byte to write goes in the data register; the address's read bit stays clear.
                ols.WriteIoPortByte(status, 0x1F);
                ols.WriteIoPortByte(data, value);
                ols.WriteIoPortByte(command, address);
                ols.WriteIoPortByte(smaddress, smAddress);
                ols.WriteIoPortByte(start, HOSTC_START_BYTE);
                timer = 0;
                do
                {
                    timer++;
                }
                while (timer < MAX_TIME_WAITING_FOR_STATUS && (ols.ReadIoPortByte(status) & STATUS_INTERRUPT) != STATUS_INTERRUPT);
                // The interrupt bit is written back after the completion wait, and no result is
                // read.
                ols.WriteIoPortByte(status, STATUS_INTERRUPT);
            }
        }

        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ResetBus()
        {
            // Sets soft reset together with SMBus enable in one PCI configuration write, so the
            // enable bit stays set across the reset.
            ols.WritePciConfigDword(0x00FB, HOST_CONFIGURATION_REGISTER, HOST_CONFIGURATION_SOFT_SMBUS_RESET | HOST_CONFIGURATION_SMBUS_ENABLE);
            Console.WriteLine("Reset at: {0}", (DateTime.Now).ToString("ss:ff:ms"));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ResetBusError()
        {
            // Writing the error bit back to the status register clears it, which lets the idle
            // wait in the read methods continue polling.
            ols.WriteIoPortByte(status, STATUS_BUS_ERROR);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ResetDeviceError()
        {
            ols.WriteIoPortByte(status, STATUS_DEVICE_ERROR);
        }
    }
}
