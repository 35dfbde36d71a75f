/*
 * Reads memory module bytes and words through an SMBus host controller reached by I/O ports at
 * smbase: status at +0, control +2, command +3, address +4, data +5. Each transaction runs under
 * lock(this) in a fixed order. It waits for the host to go idle, clearing bus and device error
 * flags along the way, and resets the bus if the wait runs out. It then clears status, loads data,
 * command and slave address, starts through the control register, polls for the interrupt bit,
 * reads data and clears status. EPROM reads remember the selected page in lastPage and send a
 * page-select write only when the page must change. Byte and word reads differ only in start
 * value, data width and the status bit cleared at the end.
 */
namespace BraneNia.GalvaLix.Hardware.SmBus
{
	using System;
	using System.Runtime.CompilerServices;
	using System.Threading;
	using OpenLibSys;
	
	internal class SkylakeSmBus : ISmBus
	{
		private const int DELAY_WAITING_FOR_STATUS = 10;

		private const int MAX_TIME_WAITING_FOR_STATUS = 500;

		private const int DATA_READ = 1;

		private const int DATA_WRITE = 0;

		private const byte HOST_CONFIGURATION_REGISTER = 64;

		private const byte HOST_CONFIGURATION_SMBUS_ENABLE = 1;

		private const byte HOST_CONFIGURATION_SMB_SMI_ENABLE = 2;

		private const byte HOST_CONFIGURATION_I2C_ENABLE = 4;

		private const byte HOST_CONFIGURATION_SOFT_SMBUS_RESET = 8;

		private const byte HOSTC_START_BYTE = 72;

		private const byte HOSTC_START_WORD = 76;

		private const byte STATUS_HOST_BUSY = 1;

		private const byte STATUS_INTERRUPT = 2;

		private const byte STATUS_DEVICE_ERROR = 4;

		private const byte STATUS_BUS_ERROR = 8;

		private const byte STATUS_FAILED = 16;

		private const byte STATUS_SMB_ALERT_STS = 32;

		private const byte STATUS_IN_USE_STS = 64;

		private const byte STATUS_BYTE_DONE_STS = 128;

		private Ols ols;

		private ushort smbase;

		private ushort status;

		private ushort control;

		private ushort command;

		private ushort smaddress;

		private ushort data;

		private ushort data1;

		private uint lastPage;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public SkylakeSmBus(Ols ols, ushort smbase)
		{
			// 99 matches neither page, so the first EPROM read always sends a page select.
			this.lastPage = 99u;
			this.ols = ols;
			this.smbase = smbase;
			// Status is at the base port itself; the other registers follow at fixed offsets.
			this.status = smbase;
			this.control = (ushort)(smbase + 2);
			this.command = (ushort)(smbase + 3);
			this.smaddress = (ushort)(smbase + 4);
			this.data = (ushort)(smbase + 5);
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetPage0()
		{
			this.ols.WriteIoPortByte.Invoke(this.data, 255);
			this.ols.WriteIoPortByte.Invoke(this.smaddress, 108);
			this.ols.WriteIoPortByte.Invoke(this.command, 0);
			this.ols.WriteIoPortByte.Invoke(this.data, 0);
			this.ols.ReadIoPortByte.Invoke(this.control);
			this.ols.WriteIoPortByte.Invoke(this.control, HOSTC_START_BYTE);
			Thread.SpinWait(1000);
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetPage1()
		{
			this.ols.WriteIoPortByte.Invoke(this.status, 31);
			this.ols.WriteIoPortByte.Invoke(this.data, 255);
			this.ols.WriteIoPortByte.Invoke(this.command, 0);
			this.ols.WriteIoPortByte.Invoke(this.smaddress, 110);
			this.ols.WriteIoPortByte.Invoke(this.control, HOSTC_START_BYTE);
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void WriteModuleByte(byte address)
		{
			// Called from inside the read methods' lock; Monitor locks are re-entrant on the same
			// thread, so this does not block.
			lock (this)
			{
				uint timer = 0u;
				// Timer grows by 10 per 10 ms sleep, so the idle wait gives up after about 500 ms.
				// Error flags are cleared by writing them back, then the loop sleeps and checks
				// again.
				while (timer < MAX_TIME_WAITING_FOR_STATUS)
				{
					byte statusValue = this.ols.ReadIoPortByte.Invoke(this.status);
					if ((statusValue & STATUS_BUS_ERROR) == STATUS_BUS_ERROR)
					{
						this.ResetBusError();
					}
					else
					{
						if ((statusValue & STATUS_DEVICE_ERROR) == STATUS_DEVICE_ERROR)
						{
							this.ResetDeviceError();
						}
						else
						{
							if ((statusValue & STATUS_HOST_BUSY) == 0)
							{
								break;
							}
						}
					}
					Thread.Sleep(DELAY_WAITING_FOR_STATUS);
					timer += DELAY_WAITING_FOR_STATUS;
				}
				// Reached only when the wait ran out.
				if (timer == MAX_TIME_WAITING_FOR_STATUS)
				{
					this.ResetBus();
				}
				// 31 is the OR of the five lowest status constants, from host busy to failed.
				this.ols.WriteIoPortByte.Invoke(this.status, 31);
				this.ols.WriteIoPortByte.Invoke(this.data, 255);
				this.ols.WriteIoPortByte.Invoke(this.command, 0);
				// Slave address byte with bit 0 as the read flag; 108 and 110 are even, so these
				// are writes.
				this.ols.WriteIoPortByte.Invoke(this.smaddress, address);
				this.ols.WriteIoPortByte.Invoke(this.control, HOSTC_START_BYTE);
				// Counts polls, not time, from zero again; no delay between reads.
				timer = 0u;
				do
				{
					timer += 1u;
				}
				while ((timer < MAX_TIME_WAITING_FOR_STATUS && (this.ols.ReadIoPortByte.Invoke(this.status) & STATUS_INTERRUPT) != STATUS_INTERRUPT));
				// Clears the in-use flag after the transaction.
				this.ols.WriteIoPortByte.Invoke(this.status, STATUS_IN_USE_STS);
			}
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte ReadModuleByte(ushort slot, ModuleFunction moduleFunction, ushort address)
		{
			uint timer = 0u;
			// Slave address is slot times 2, ORed with the function's numeric value and the read
			// bit 1; slot 3 starts from 6.
			byte smAddress = (byte)(slot * 2 | ((int)moduleFunction | DATA_READ));
			byte result;
			lock (this)
			{
				// Example: EPROM address 300 on page 0 sends a page-1 select, sets lastPage to 1
				// and reads offset 44. Non-EPROM reads skip paging, and any address above 255 is
				// cut to its low byte at the command write.
				if (moduleFunction == ModuleFunction.EPROM)
				{
					// Addresses 0 to 255 need page 0, 256 to 511 page 1 with the address rebased; the
					// page switch runs under the same lock as the read, so no other read can switch
					// the page in between.
					if (address < 256 && this.lastPage != 0u)
					{
						this.WriteModuleByte(108);
						this.lastPage = 0u;
					}
					else
					{
						if (address > 255)
						{
							if (this.lastPage != 1u)
							{
								this.WriteModuleByte(110);
								this.lastPage = 1u;
							}
							address -= 256;
						}
					}
				}
				while (timer < MAX_TIME_WAITING_FOR_STATUS)
				{
					byte statusValue = this.ols.ReadIoPortByte.Invoke(this.status);
					if ((statusValue & STATUS_BUS_ERROR) == STATUS_BUS_ERROR)
					{
						this.ResetBusError();
					}
					else
					{
						if ((statusValue & STATUS_DEVICE_ERROR) == STATUS_DEVICE_ERROR)
						{
							this.ResetDeviceError();
						}
						else
						{
							if ((statusValue & STATUS_HOST_BUSY) == 0)
							{
								break;
							}
						}
					}
					Thread.Sleep(DELAY_WAITING_FOR_STATUS);
					timer += DELAY_WAITING_FOR_STATUS;
				}
				// Equals 500 only when the wait ran out: a break happens with timer still below
				// 500.
				if (timer == MAX_TIME_WAITING_FOR_STATUS)
				{
					this.ResetBus();
				}
				this.ols.WriteIoPortByte.Invoke(this.status, 31);
				this.ols.WriteIoPortByte.Invoke(this.data, 255);
				this.ols.WriteIoPortByte.Invoke(this.command, (byte)address);
				this.ols.WriteIoPortByte.Invoke(this.smaddress, smAddress);
				this.ols.WriteIoPortByte.Invoke(this.control, HOSTC_START_BYTE);
				timer = 0u;
				// Up to 500 polls with no delay; data is read even if the interrupt bit never
				// appears, from a data register loaded with 255 before the start.
				do
				{
					timer += 1u;
				}
				while ((timer < MAX_TIME_WAITING_FOR_STATUS && (this.ols.ReadIoPortByte.Invoke(this.status) & STATUS_INTERRUPT) != STATUS_INTERRUPT));
				result = this.ols.ReadIoPortByte.Invoke(this.data);
				this.ols.WriteIoPortByte.Invoke(this.status, STATUS_IN_USE_STS);
			}
			return result;
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ushort ReadModuleWord(ushort slot, ModuleFunction moduleFunction, ushort address)
		{
			uint timer = 0u;
			byte smAddress = (byte)(slot * 2 | ((int)moduleFunction | DATA_READ));
			ushort result;
			lock (this)
			{
				if (moduleFunction == ModuleFunction.EPROM)
				{
					if (address < 256 && this.lastPage != 0u)
					{
						this.WriteModuleByte(108);
						this.lastPage = 0u;
					}
					else
					{
						if (address > 255)
						{
							if (this.lastPage != 1u)
							{
								this.WriteModuleByte(110);
								this.lastPage = 1u;
							}
							address -= 256;
						}
					}
				}
				while (timer < MAX_TIME_WAITING_FOR_STATUS)
				{
					byte statusValue = this.ols.ReadIoPortByte.Invoke(this.status);
					if ((statusValue & STATUS_BUS_ERROR) == STATUS_BUS_ERROR)
					{
						this.ResetBusError();
					}
					else
					{
						if ((statusValue & STATUS_DEVICE_ERROR) == STATUS_DEVICE_ERROR)
						{
							this.ResetDeviceError();
						}
						else
						{
							if ((statusValue & STATUS_HOST_BUSY) == 0)
							{
								break;
							}
						}
					}
					Thread.Sleep(DELAY_WAITING_FOR_STATUS);
					timer += DELAY_WAITING_FOR_STATUS;
				}
				if (timer == MAX_TIME_WAITING_FOR_STATUS)
				{
					this.ResetBus();
				}
				this.ols.WriteIoPortByte.Invoke(this.status, 31);
				this.ols.WriteIoPortByte.Invoke(this.data, 255);
				this.ols.WriteIoPortByte.Invoke(this.command, (byte)address);
				this.ols.WriteIoPortByte.Invoke(this.smaddress, smAddress);
				// HOSTC_START_WORD starts a word transaction; the byte path starts a byte one.
				this.ols.WriteIoPortByte.Invoke(this.control, HOSTC_START_WORD);
				timer = 0u;
				do
				{
					timer += 1u;
				}
				while ((timer < MAX_TIME_WAITING_FOR_STATUS && (this.ols.ReadIoPortByte.Invoke(this.status) & STATUS_INTERRUPT) != STATUS_INTERRUPT));
				// Reads a 16-bit value at the data port.
				result = this.ols.ReadIoPortWord.Invoke(this.data);
				// Clears the interrupt flag, where the byte path clears the in-use flag.
				this.ols.WriteIoPortByte.Invoke(this.status, STATUS_INTERRUPT);
			}
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ResetBus()
		{
			// Raw PCI config write to address 251: soft reset and enable in the host configuration
			// register.
			this.ols.WritePciConfigDword.Invoke(251u, HOST_CONFIGURATION_REGISTER, HOST_CONFIGURATION_SOFT_SMBUS_RESET | HOST_CONFIGURATION_SMBUS_ENABLE);
			// Prints the time of each reset to the console.
			Console.WriteLine("Warning! Smbus Reset Needed {0}", DateTime.Now.ToString("h:mm:ss"));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ResetBusError()
		{
			// Writes back only the bus error flag, leaving other status bits as they are.
			this.ols.WriteIoPortByte.Invoke(this.status, STATUS_BUS_ERROR);
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ResetDeviceError()
		{
			this.ols.WriteIoPortByte.Invoke(this.status, STATUS_DEVICE_ERROR);
		}
	}
}
