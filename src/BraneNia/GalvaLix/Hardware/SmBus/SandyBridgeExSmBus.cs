namespace BraneNia.GalvaLix.Hardware.SmBus
{
	using System;
	using System.Runtime.CompilerServices;
	using System.Threading;
	using OpenLibSys;
	
	/// <summary>
	/// Drives the SMBus controllers exposed in PCI config space at smbase; slots 0 to 7 use the
	/// block at 384, slots 8 and up the block at 400.
	/// </summary>
	public class SandyBridgeExSmBus : ISmBus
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
		public SandyBridgeExSmBus(Ols ols, uint smbase)
		{
			this.ols = ols;
			this.smbase = smbase;
			ushort num = 0;
			// Low 10 bits of register 0x10c hold a count per 500 ns, so 500/num is the clock
			// period in ns.
			ols.ReadPciConfigWordEx.Invoke(smbase, 0x10c, ref num);
			num &= 0x3ff;
			double num2 = 500.0 / (double)num;
			// Cycles in 10 microseconds, scaled by 2.1, go into the period register. Example: num
			// 800 gives period 0.625 ns, 16000 cycles, 33600 written.
			double num3 = Math.Pow(10.0, -5.0) / (num2 * Math.Pow(10.0, -9.0));
			ols.WritePciConfigWordEx.Invoke(smbase, 0x1a0, (ushort)(num3 * 2.1));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		~SandyBridgeExSmBus()
		{
			ushort num = 0;
			ols.ReadPciConfigWordEx.Invoke(smbase, 0x10c, ref num);
			num &= 0x3ff;
			double num2 = 500.0 / (double)num;
			double num3 = 10.0 * Math.Pow(10.0, -6.0) / (num2 * Math.Pow(10.0, -9.0));
			// Snaps the computed value to the nearest listed value when within 100 of it,
			// otherwise writes it unchanged.
			if (num3 > 3900.0 && num3 < 4100.0)
			{
				num3 = 4000.0;
			}
			else
			{
				if (num3 > 5230.0 && num3 < 5430.0)
				{
					num3 = 5330.0;
				}
				else
				{
					if (num3 > 6570.0 && num3 < 6770.0)
					{
						num3 = 6670.0;
					}
					else
					{
						if (num3 > 7900.0 && num3 < 8100.0)
						{
							num3 = 8004.0;
						}
						else
						{
							if (num3 > 9230.0 && num3 < 9430.0)
							{
								num3 = 9330.0;
							}
						}
					}
				}
			}
			ols.WritePciConfigDwordEx.Invoke(smbase, 0x1a0, (ushort)num3);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte ReadModuleByte(ushort slot, ModuleFunction moduleFunction, ushort address)
		{
			byte b;
			int num = 0;
			int num2;
			// Offsets 65 to 68 are read once; others are retried up to twice more while the byte
			// reads back 0x87.
			if (address == 65 || address == 66 || address == 67 || address == 68)
			{
				num2 = 0;
			}
			else
			{
				num2 = 2;
			}
			do
			{
				b = (byte)(ReadSmBus(slot, moduleFunction, address, SandyBridgeExSmBus.AccessType.Byte) & 0xff);
				num++;
			} while (b == 0x87 && num <= num2);
			return b;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ushort ReadModuleWord(ushort slot, ModuleFunction moduleFunction, ushort address)
		{
			return ReadSmBus(slot, moduleFunction, address, SandyBridgeExSmBus.AccessType.Word);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private ushort ReadSmBus(ushort slot, ModuleFunction moduleFunction, ushort address, SandyBridgeExSmBus.AccessType accessType)
		{
			// num is the controller block, num2 the last status dword, num3 the spin count.
			uint num = 384u;
			uint num2 = 0u;
			uint num3 = 0u;
			uint num4;
			if (moduleFunction == ModuleFunction.Temperature)
			{
				num4 = 805306368u;
			}
			else
			{
				if (moduleFunction == ModuleFunction.SmartTracer)
				{
					num4 = 1073741824u;
				}
				else
				{
					num4 = 2684354560u;
				}
			}
			// Slots 8 and above map to the second controller with slot numbering restarted at 0.
			if (slot >= 8)
			{
				slot = (ushort)(slot - 8);
				num = 400u;
			}
			do
			{
				this.ols.ReadPciConfigDwordEx.Invoke(this.smbase, num, ref num2);
				// Bit 28 is busy; the wait gives up after 5000 spins and proceeds anyway.
				if ((num2 & 268435456u) == 0u)
				{
					break;
				}
				Thread.SpinWait(1);
				num3 += 1u;
			}
			while (num3 < 5000u);
			num3 = 0u;
			bool flag;
			do
			{
				flag = false;
				// Control gets the device-type bits for the requested function plus 0x8000000.
				this.ols.WritePciConfigDwordEx.Invoke(this.smbase, num + 8u, num4 | 0x8000000u);
				// Command dword: trigger bit 31, slot in bits 24 and up, address in bits 16 to 23,
				// and bit 29 for word access.
				this.ols.WritePciConfigDwordEx.Invoke(this.smbase, num + 4u, 2147483648u | (uint)((uint)slot << 24 | (uint)address << 16) | (uint)accessType);
				do
				{
					Thread.SpinWait(1);
					num3 += 1u;
					this.ols.ReadPciConfigDwordEx.Invoke(this.smbase, num, ref num2);
				}
				while ((num2 & 0x90000000u) != 2147483648u && num3 < 5000u);
			}
			while (flag && num3 < 5000u);
			// On timeout the bus is recovered and 255 is returned, which callers cannot tell apart
			// from a real 0xFF byte.
			if (num3 >= 5000u)
			{
				this.ResetBusError(num);
				return 255;
			}
			// Result data sits in the low 16 bits of the status dword.
			return (ushort)(num2 & 65535u);
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ResetBusError(uint busAddress)
		{
			this.ols.WritePciConfigDwordEx.Invoke(this.smbase, busAddress + 4u, 2147483648u);
			uint num = 0u;
			this.ols.ReadPciConfigDwordEx.Invoke(this.smbase, busAddress, ref num);
			// Bit 29 is the error flag; a full reset follows only when it is still set after
			// re-triggering.
			if ((num & 536870912u) == 536870912u)
			{
				this.ResetBus(busAddress);
			}
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ResetBus(uint busAddress)
		{
			// Clears status, pulses soft reset (0x400) for 35 ms, then restores 0x8000000 in
			// control and re-triggers the command register.
			this.ols.WritePciConfigDwordEx.Invoke(this.smbase, busAddress, 0u);
			this.ols.WritePciConfigDwordEx.Invoke(this.smbase, busAddress + 8u, 1024u);
			Thread.Sleep(35);
			this.ols.WritePciConfigDwordEx.Invoke(this.smbase, busAddress + 8u, 0x8000000u);
			this.ols.WritePciConfigDwordEx.Invoke(this.smbase, busAddress + 4u, 2147483648u);
		}

		private enum AccessType : uint
		{
			Byte = 0u,
			Word = 536870912u
		}
	}
}
