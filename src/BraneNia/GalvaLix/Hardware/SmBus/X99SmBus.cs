/*
 * Reads memory module bytes and words over a two-channel SMBus controller in extended PCI
 * configuration space at smbase. It uses the same channel offsets, command encoding, timeout value
 * and reset sequence as SandyBridgeExSmBus, but has no clock setup and no retries. EPROM reads
 * first send one of two page-select commands under the write-protect device type and wait for busy
 * to clear. Only then do they issue the module read and poll for valid data. A timeout returns 255
 * after error recovery; otherwise the low 16 bits of status are the data.
 */
namespace BraneNia.GalvaLix.Hardware.SmBus
{
	using System;
	using System.Runtime.CompilerServices;
	using System.Threading;
	using OpenLibSys;
	
	public class X99SmBus : ISmBus
	{
		private const int DELAY_WAITING_FOR_STATUS = 1;

		private const int MAX_TIME_WAITING_FOR_STATUS = 5000;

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
		
		private uint smbase;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public X99SmBus(Ols ols, uint smbase)
		{
			this.ols = ols;
			this.smbase = smbase;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		~X99SmBus()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte ReadModuleByte(ushort slot, ModuleFunction moduleFunction, ushort address)
		{
			// Keeps the low byte; a timeout's 255 becomes 0xFF.
			return (byte)(this.ReadSmBus(slot, moduleFunction, address, X99SmBus.AccessType.Byte) & 0xff);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ushort ReadModuleWord(ushort slot, ModuleFunction moduleFunction, ushort address)
		{
			return this.ReadSmBus(slot, moduleFunction, address, X99SmBus.AccessType.Word);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private ushort ReadSmBus(ushort slot, ModuleFunction moduleFunction, ushort address, X99SmBus.AccessType accessType)
		{
			uint busAddress = SMBUS0;
			uint statusValue = 0u;
			uint timer = 0u;
			uint deviceType;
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
			// Slots 8 and up are read on the second channel with 8 subtracted.
			if (slot >= 8)
			{
				slot = (ushort)(slot - 8);
				busAddress = SMBUS1;
			}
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
			// Page select is sent on every EPROM read; nothing records the current page.
			if (moduleFunction == ModuleFunction.EPROM)
			{
				// The two fixed commands differ only in bit 24. Addresses from 256 are rebased, so
				// 300 reads offset 44 after the second command.
				if (address < 256)
				{
					this.ols.WritePciConfigDwordEx.Invoke(this.smbase, busAddress + SMB_CONTROL_OFFSET, SMB_CONTROL_DTI_EPROM_WRITE_PROTECT | SMB_CONTROL_CLOCK_OVERRIDE);
					this.ols.WritePciConfigDwordEx.Invoke(this.smbase, busAddress + SMB_CMD_OFFSET, 0x8E000000u);
				}
				else
				{
					this.ols.WritePciConfigDwordEx.Invoke(this.smbase, busAddress + SMB_CONTROL_OFFSET, SMB_CONTROL_DTI_EPROM_WRITE_PROTECT | SMB_CONTROL_CLOCK_OVERRIDE);
					this.ols.WritePciConfigDwordEx.Invoke(this.smbase, busAddress + SMB_CMD_OFFSET, 0x8F000000u);
					address -= 256;
				}
				// Continues the idle wait's count, so both waits share one 5000-spin budget; it is
				// zeroed before the read itself.
				do
				{
					Thread.SpinWait(DELAY_WAITING_FOR_STATUS);
					timer += 1u;
					this.ols.ReadPciConfigDwordEx.Invoke(this.smbase, busAddress, ref statusValue);
				}
				while ((statusValue & SMB_STATUS_BUSY) != 0u && timer < MAX_TIME_WAITING_FOR_STATUS);
			}
			timer = 0u;
			bool flag;
			do
			{
				flag = false;
				this.ols.WritePciConfigDwordEx.Invoke(this.smbase, busAddress + SMB_CONTROL_OFFSET, deviceType | SMB_CONTROL_CLOCK_OVERRIDE);
				// Same layout as the Sandy Bridge command word: trigger bit 31, word bit 29, slot
				// from bit 24, address from bit 16.
				this.ols.WritePciConfigDwordEx.Invoke(this.smbase, busAddress + SMB_CMD_OFFSET, SMB_CMD_TRIGGER | (uint)((uint)slot << 24 | (uint)address << 16) | (uint)accessType);
				do
				{
					Thread.SpinWait(DELAY_WAITING_FOR_STATUS);
					timer += 1u;
					this.ols.ReadPciConfigDwordEx.Invoke(this.smbase, busAddress, ref statusValue);
				}
				while ((statusValue & (SMB_STATUS_READ_DATA_VALID | SMB_STATUS_BUSY)) != SMB_STATUS_READ_DATA_VALID && timer < MAX_TIME_WAITING_FOR_STATUS);
			}
			while (flag && timer < MAX_TIME_WAITING_FOR_STATUS);
			// Recovery writes a bare trigger and resets the channel only if the error bit is still
			// set.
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
			// Clears status, holds soft reset 35 ms, then restores clock override and triggers.
			this.ols.WritePciConfigDwordEx.Invoke(this.smbase, busAddress, 0u);
			this.ols.WritePciConfigDwordEx.Invoke(this.smbase, busAddress + SMB_CONTROL_OFFSET, SMB_CONTROL_SOFT_RST);
			Thread.Sleep(35);
			this.ols.WritePciConfigDwordEx.Invoke(this.smbase, busAddress + SMB_CONTROL_OFFSET, SMB_CONTROL_CLOCK_OVERRIDE);
			this.ols.WritePciConfigDwordEx.Invoke(this.smbase, busAddress + SMB_CMD_OFFSET, SMB_CMD_TRIGGER);
		}

		private enum AccessType : uint
		{
			Byte = 0u,
			Word = SMB_CMD_WORD_ACCESS
		}
	}
}
