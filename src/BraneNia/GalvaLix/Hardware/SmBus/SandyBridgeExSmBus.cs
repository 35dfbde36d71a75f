/*
 * Reads bytes and words from memory modules over a two-channel SMBus controller that lives in
 * extended PCI configuration space at smbase. Each read picks a device type from the module
 * function and a channel from the slot. It waits for the channel to go idle, writes a control word
 * and a command word, and polls status until data is valid. The data comes back in the low 16 bits
 * of status. On timeout the read returns 255 and clears the error, resetting the channel if the
 * error bit stays set. The constructor programs the clock period register from the sensed clock,
 * and the finalizer rewrites it with a rounded cycle count.
 */
namespace BraneNia.GalvaLix.Hardware.SmBus
{
	using System;
	using System.Runtime.CompilerServices;
	using System.Threading;
	using OpenLibSys;
	
	public class SandyBridgeExSmBus : ISmBus
	{
		private const int DELAY_WAITING_FOR_STATUS = 1;

		private const int MAX_TIME_WAITING_FOR_STATUS = 5000;

		/// <summary>
		/// Base offsets of the two channel register blocks; status and data share the block base,
		/// command sits at +4 and control at +8.
		/// </summary>
		private const uint SMBUS0 = 384u;

		private const uint SMBUS1 = 400u;

		private const uint SMB_DATA_OFFSET = 0u;

		private const uint SMB_STATUS_OFFSET = 0u;

		private const uint SMB_CMD_OFFSET = 4u;

		private const uint SMB_CONTROL_OFFSET = 8u;

		private const uint SMB_PERIOD_CFG = 0x1a0;

		private const uint MH_SENSE_500NS_CFG = 0x10c;

		private const uint SMB_STATUS_READ_DATA_VALID = 0x80000000u;

		private const uint SMB_STATUS_WRITE_OPERATION_DONE = 0x40000000u;

		private const uint SMB_STATUS_ERROR = 0x20000000u;

		private const uint SMB_STATUS_BUSY = 0x10000000u;

		private const uint SMB_CONTROL_SOFT_RST = 0x400u;

		private const uint SMB_CONTROL_DTI_TSOD = 0x30000000u;

		private const uint SMB_CONTROL_DTI_EPROM = 0xa0000000u;

		private const uint SMB_CONTROL_DTI_EPROM_WRITE_PROTECT = 0x60000000u;

		private const uint SMB_CONTROL_DTI_SMART_TRACER = 0x40000000u;

		private const uint SMB_CONTROL_CLOCK_OVERRIDE = 0x8000000u;

		private const uint SMB_CMD_TRIGGER = 0x80000000u;

		private const uint SMB_CMD_WORD_ACCESS = 0x20000000u;

		private const uint SMB_CMD_READ = 0u;

		private const uint SMB_CMD_WRITE = 0x8000000u;

		private Ols ols;
		
		/// <summary>
		/// PCI address passed to every extended config call; channel offsets are added to the
		/// register number, not to this value.
		/// </summary>
		private uint smbase;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public SandyBridgeExSmBus(Ols ols, uint smbase)
		{
			this.ols = ols;
			this.smbase = smbase;
			ushort senseCount = 0;
			// Low 10 bits of register 0x10c hold a count per 500 ns, so 500/senseCount is the
			// clock period in ns.
			ols.ReadPciConfigWordEx.Invoke(smbase, MH_SENSE_500NS_CFG, ref senseCount);
			senseCount &= 0x3ff;
			// A masked count of 0 makes period infinite, so cycles is 0 and 0 is written to the
			// period register.
			double period = 500.0 / senseCount;
			// Cycles in 10 microseconds, scaled by 2.1, go into the period register. Example:
			// senseCount 800 gives period 0.625 ns, 16000 cycles, 33600 written.
			double cycles = Math.Pow(10.0, -5.0) / (period * Math.Pow(10.0, -9.0));
			ols.WritePciConfigWordEx.Invoke(smbase, SMB_PERIOD_CFG, (ushort)(cycles * 2.1));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		~SandyBridgeExSmBus()
		{
			// Recomputes the 10 µs cycle count without the 2.1 scale and snaps it to one of five
			// nominal values when it falls within about ±100 of one; other counts are written
			// unchanged. Example: senseCount 400 gives period 1.25 ns and 8000 cycles, snapped to
			// 8004.
			ushort senseCount = 0;
			ols.ReadPciConfigWordEx.Invoke(smbase, MH_SENSE_500NS_CFG, ref senseCount);
			senseCount &= 0x3ff;
			double period = 500.0 / senseCount;
			double cycles = 10.0 * Math.Pow(10.0, -6.0) / (period * Math.Pow(10.0, -9.0));
			if (cycles > 3900.0 && cycles < 4100.0)
			{
				cycles = 4000.0;
			}
			else
			{
				if (cycles > 5230.0 && cycles < 5430.0)
				{
					cycles = 5330.0;
				}
				else
				{
					if (cycles > 6570.0 && cycles < 6770.0)
					{
						cycles = 6670.0;
					}
					else
					{
						if (cycles > 7900.0 && cycles < 8100.0)
						{
							cycles = 8004.0;
						}
						else
						{
							if (cycles > 9230.0 && cycles < 9430.0)
							{
								cycles = 9330.0;
							}
						}
					}
				}
			}
			ols.WritePciConfigDwordEx.Invoke(smbase, SMB_PERIOD_CFG, (ushort)cycles);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte ReadModuleByte(ushort slot, ModuleFunction moduleFunction, ushort address)
		{
			byte value;
			int tries = 0;
			int retries;
			// Only a byte of 0x87 triggers another read: addresses 65 to 68 are read once, all
			// others up to three times.
			if (address == 65 || address == 66 || address == 67 || address == 68)
			{
				retries = 0;
			}
			else
			{
				retries = 2;
			}
			do
			{
				value = (byte)(ReadSmBus(slot, moduleFunction, address, SandyBridgeExSmBus.AccessType.Byte) & 0xff);
				tries++;
			} while (value == 0x87 && tries <= retries);
			return value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ushort ReadModuleWord(ushort slot, ModuleFunction moduleFunction, ushort address)
		{
			return ReadSmBus(slot, moduleFunction, address, SandyBridgeExSmBus.AccessType.Word);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private ushort ReadSmBus(ushort slot, ModuleFunction moduleFunction, ushort address, SandyBridgeExSmBus.AccessType accessType)
		{
			uint busAddress = SMBUS0;
			uint statusValue = 0u;
			uint timer = 0u;
			uint deviceType;
			// Any function other than Temperature or SmartTracer is read with the EPROM device
			// type.
			if (moduleFunction == ModuleFunction.Temperature)
			{
				deviceType = SMB_CONTROL_DTI_TSOD;
			}
			else
			{
				if (moduleFunction == ModuleFunction.SmartTracer)
				{
					deviceType = SMB_CONTROL_DTI_SMART_TRACER;
				}
				else
				{
					deviceType = SMB_CONTROL_DTI_EPROM;
				}
			}
			// Slots 8 and up map onto the second channel as slots 0 and up, so slot 10 becomes
			// slot 2 on SMBUS1.
			if (slot >= 8)
			{
				slot = (ushort)(slot - 8);
				busAddress = SMBUS1;
			}
			// Waits up to 5000 spins for busy to clear but goes on even if it never clears; timer
			// is zeroed afterwards, so this wait does not eat the read's budget.
			do
			{
				this.ols.ReadPciConfigDwordEx.Invoke(this.smbase, busAddress, ref statusValue);
				if ((statusValue & SMB_STATUS_BUSY) == 0u)
				{
					break;
				}
				Thread.SpinWait(DELAY_WAITING_FOR_STATUS);
				timer += 1u;
			}
			while (timer < MAX_TIME_WAITING_FOR_STATUS);
			timer = 0u;
			bool flag;
			do
			{
				flag = false;
				this.ols.WritePciConfigDwordEx.Invoke(this.smbase, busAddress + SMB_CONTROL_OFFSET, deviceType | SMB_CONTROL_CLOCK_OVERRIDE);
				// Command word: trigger in bit 31, word access in bit 29 or 0 for a byte, slot
				// from bit 24, address from bit 16. Example: slot 2, address 0x10, word gives
				// 0xA2100000.
				this.ols.WritePciConfigDwordEx.Invoke(this.smbase, busAddress + SMB_CMD_OFFSET, SMB_CMD_TRIGGER | (uint)((uint)slot << 24 | (uint)address << 16) | (uint)accessType);
				// Stops once data-valid is set with busy clear, or after 5000 polls.
				do
				{
					Thread.SpinWait(DELAY_WAITING_FOR_STATUS);
					timer += 1u;
					this.ols.ReadPciConfigDwordEx.Invoke(this.smbase, busAddress, ref statusValue);
				}
				while ((statusValue & (SMB_STATUS_READ_DATA_VALID | SMB_STATUS_BUSY)) != SMB_STATUS_READ_DATA_VALID && timer < MAX_TIME_WAITING_FOR_STATUS);
			}
			while (flag && timer < MAX_TIME_WAITING_FOR_STATUS);
			// For byte reads a timeout result of 255 looks the same as a data byte of 0xFF.
			if (timer >= MAX_TIME_WAITING_FOR_STATUS)
			{
				this.ResetBusError(busAddress);
				return 255;
			}
			return (ushort)(statusValue & 0xFFFFu);
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ResetBusError(uint busAddress)
		{
			// Issues a bare trigger, then does a full channel reset only if the error bit is still
			// set.
			this.ols.WritePciConfigDwordEx.Invoke(this.smbase, busAddress + SMB_CMD_OFFSET, SMB_CMD_TRIGGER);
			uint statusValue = 0u;
			this.ols.ReadPciConfigDwordEx.Invoke(this.smbase, busAddress, ref statusValue);
			if ((statusValue & SMB_STATUS_ERROR) == SMB_STATUS_ERROR)
			{
				this.ResetBus(busAddress);
			}
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ResetBus(uint busAddress)
		{
			// Clears status, holds soft reset for 35 ms, then leaves control at clock override
			// alone and issues a trigger.
			this.ols.WritePciConfigDwordEx.Invoke(this.smbase, busAddress, 0u);
			this.ols.WritePciConfigDwordEx.Invoke(this.smbase, busAddress + SMB_CONTROL_OFFSET, SMB_CONTROL_SOFT_RST);
			Thread.Sleep(35);
			this.ols.WritePciConfigDwordEx.Invoke(this.smbase, busAddress + SMB_CONTROL_OFFSET, SMB_CONTROL_CLOCK_OVERRIDE);
			this.ols.WritePciConfigDwordEx.Invoke(this.smbase, busAddress + SMB_CMD_OFFSET, SMB_CMD_TRIGGER);
		}

		/// <summary>
		/// Values are ORed straight into the command word.
		/// </summary>
		private enum AccessType : uint
		{
			Byte = 0u,
			Word = SMB_CMD_WORD_ACCESS
		}
	}
}
