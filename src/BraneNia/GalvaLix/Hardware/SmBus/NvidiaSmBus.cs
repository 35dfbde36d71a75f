/*
 * Runs SMBus byte and word transactions on a controller that takes a protocol code to start each
 * transfer. Each call holds a lock on the instance, clears the status register, and fills the
 * data, command and target address registers. It then writes the protocol code and polls the
 * status port a bounded number of times. A static flag, set by the first byte read that returns
 * something other than 0xFF, makes later reads first poll while the NACK bit stays set.
 */
using System.Runtime.CompilerServices;

namespace BraneNia.GalvaLix.Hardware.SmBus
{
    public class NvidiaSmBus : ISmBus
    {
        private const int DELAY_WAITING_FOR_STATUS = 10;
        private const int MAX_TIME_WAITING_FOR_STATUS = 500;
        private const int DATA_READ = 1;
        private const int DATA_WRITE = 0;


        /// <summary>
        /// Status codes 0x18, 0x19, 0x1A and 0x1F all have bit 0x10 set, so the masked STATUS_NACK
        /// tests in the loops treat each of them like a NACK.
        /// </summary>
        public const byte STATUS_OK = 0x00;
        public const byte STATUS_NACK = 0x10;
        public const byte STATUS_TIMEOUT = 0x18;
        public const byte STATUS_UNSUP_PRTCL = 0x19;
        public const byte STATUS_SMBUS_BUSY = 0x1A;
        public const byte STATUS_PEC_ERROR = 0x1F;
        public const byte STATUS_ALARM_ACTIVE = 0x40;
        public const byte STATUS_DONE_OK = 0x80;

        /// <summary>
        /// Values written to the start port. The methods below use read byte 0x07, read word 0x09
        /// and write byte 0x06.
        /// </summary>
        public const byte PROTOCOL_NOT_IN_USE = 0x00;
        public const byte PROTOCOL_RSVD = 0x01;
        public const byte PROTOCOL_WRITE_QUICK = 0x02;
        public const byte PROTOCOL_READ_QUICK = 0x03;
        public const byte PROTOCOL_SEND_BYTE = 0x04;
        public const byte PROTOCOL_RCV_BYTE = 0x05;
        public const byte PROTOCOL_WRITE_BYTE = 0x06;
        public const byte PROTOCOL_READ_BYTE = 0x07;
        public const byte PROTOCOL_WRITE_WORD = 0x08;
        public const byte PROTOCOL_READ_WORD = 0x09;
        public const byte PROTOCOL_WRITE_BLOCK = 0x0A;
        public const byte PROTOCOL_READ_BLOCK = 0x0B;
        public const byte PROTOCOL_PROCESS_CALL = 0x0C;
        public const byte PROTOCOL_UNSUPPORTED = 0x0D;

        /// <summary>
        /// Static, so every instance shares it. It starts false and, once a byte read returns
        /// something other than 0xFF, stays true for the life of the process.
        /// </summary>
        private static bool successfulRead;

        private OpenLibSys.Ols ols;

        private ushort smbase;

        /// <summary>
        /// Register ports: start (protocol) at base+0, status at +1, target address at +2, command
        /// at +3 and data at +4.
        /// </summary>
        private ushort status, start, command, smaddress, data;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public NvidiaSmBus(OpenLibSys.Ols ols, ushort smbase)
        {
            this.ols = ols;
            this.smbase = smbase;
            status = (ushort)(smbase + 0x1);
            start = smbase;
            command = (ushort)(smbase + 0x3);
            smaddress = (ushort)(smbase + 0x2);
            data = (ushort)(smbase + 0x4);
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

                // Bit 0 set marks a read. For example, slot 1 gives 0x02 | 1 = 0x03 before the
                // function bits are ORed in.
                byte smAddress = (byte)((slot << 1) | ((byte)moduleFunction | DATA_READ));

                // Until some byte read succeeds this pre-wait is skipped, so the probes before the
                // first answer go straight to the transfer.
                if (successfulRead)
                {
                    // Polls at most MAX_TIME_WAITING_FOR_STATUS times; the completion wait below
                    // counts its own polls.
                    do
                    {
                        timer++;
                        statusValue = ols.ReadIoPortByte(status);
                    } while (timer < MAX_TIME_WAITING_FOR_STATUS && (statusValue & STATUS_NACK) == STATUS_NACK);
                }
                // Clears status, then preloads data with 0xFF so that a read with no answer
                // returns 0xFF.
                ols.WriteIoPortByte(status, 0x1F);
                ols.WriteIoPortByte(data, 0xFF);
                ols.WriteIoPortByte(command, address);
                ols.WriteIoPortByte(smaddress, smAddress);
                ols.WriteIoPortByte(start, PROTOCOL_READ_BYTE);

                timer = 0;
                // Stops after 500 polls, or once DONE is set with bit 0x10 clear. For example,
                // status 0x80 ends the loop, while 0x90 keeps it polling.
                do
                {
                    timer++; 
                    statusValue = ols.ReadIoPortByte(status);
                } while (timer < MAX_TIME_WAITING_FOR_STATUS && ((statusValue & STATUS_DONE_OK) != STATUS_DONE_OK || (statusValue & STATUS_NACK) == STATUS_NACK));

                returnValue = ols.ReadIoPortByte(data);
                // Only a byte read other than 0xFF sets the shared flag.
                if (returnValue != 0xFF)
                {
                    successfulRead = true;
                }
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

                if (successfulRead)
                {
                    do
                    {
                        timer++;
                        statusValue = ols.ReadIoPortByte(status);
                    } while (timer < MAX_TIME_WAITING_FOR_STATUS && (statusValue & STATUS_NACK) == STATUS_NACK);
                }
                ols.WriteIoPortByte(status, 0x1F);
                ols.WriteIoPortByte(data, 0xFF);
                ols.WriteIoPortByte(command, address);
                ols.WriteIoPortByte(smaddress, smAddress);
                ols.WriteIoPortByte(start, PROTOCOL_READ_WORD);

                timer = 0;
                do
                {
                    timer++;
                    statusValue = ols.ReadIoPortByte(status);
                } while (timer < MAX_TIME_WAITING_FOR_STATUS && ((statusValue & STATUS_DONE_OK) != STATUS_DONE_OK || (statusValue & STATUS_NACK) == STATUS_NACK));

                // Word reads leave successfulRead as it is.
                returnValue = ols.ReadIoPortWord(data);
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

                // There is no idle wait before a write. The byte goes into the data register
                // before the protocol code starts the transfer.
                ols.WriteIoPortByte(status, 0x1F);
                ols.WriteIoPortByte(data, value);
                ols.WriteIoPortByte(command, address);
                ols.WriteIoPortByte(smaddress, smAddress);
                ols.WriteIoPortByte(start, PROTOCOL_WRITE_BYTE);

                // Polls up to 500 times for the DONE bit only. NACK and error codes are not
                // checked, and nothing is reported back to the caller.
                do
                {
                    timer++;
                } while (timer < MAX_TIME_WAITING_FOR_STATUS && (ols.ReadIoPortByte(status) & STATUS_DONE_OK) != STATUS_DONE_OK);
            }
        }

        #endregion
    }
}
