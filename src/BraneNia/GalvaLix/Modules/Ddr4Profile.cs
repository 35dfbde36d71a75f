/*
 * Turns one DDR4 SPD byte array into timing values for a single profile. The constructor takes the
 * array plus the index of each byte it needs, so the same code serves whichever SPD positions the
 * caller passes. Times are decoded as medium timebase units of 0.125 ns plus a signed fine
 * correction of 0.001 ns. ClockSpeeds derives one clock rate per supported CAS latency from the
 * minimum CAS time. The RAS-to-CAS, RAS and precharge properties turn their minimum times into
 * cycle counts at each of those rates, so their arrays line up index by index with
 * CasLatenciesSupported.
 */
namespace BraneNia.GalvaLix.Modules
{
	using System;
	using System.Collections.Generic;
	using System.Runtime.CompilerServices;
	
	public class Ddr4Profile : IProfile
	{
		/// <summary>
		/// Shared SPD bytes; the int fields below are indexes into this array, not values.
		/// </summary>
		private byte[] spd;

		private int voltageLevel;

		private int minimumCycleTime;

		private int minimumCycleTimeFine;

		private int minimumCasLatency;

		private int minimumCasLatencyFine;

		private int casLatencySupported1;

		private int casLatencySupported2;

		private int casLatencySupported3;

		private int casLatencySupported4;

		private int minimumRowPrechargeDelay;

		private int minimumRowPrechargeDelayFine;

		private int minimumRasToCasDelay;

		private int minimumRasToCasDelayFine;

		private int upperRas;

		private int ras;

		public double MTB
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return 0.125;
			}
		}

		public double FTB
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return 0.001;
			}
		}

		public long MemorySpeed
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// Hz to MHz, doubled: a 0.625 ns cycle time gives 1.6e9 Hz and 3200.
				return (long)(this.MaxClockSpeed / Math.Pow(10.0, 6.0) * 2.0);
			}
		}

		public double MaxClockSpeed
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return 1.0 / this.CalculateTxx(this.spd[this.minimumCycleTime], this.spd[this.minimumCycleTimeFine]) * Math.Pow(10.0, 9.0);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Ddr4Profile(byte[] spd, int voltageLevel, int minimumCycleTime, int minimumCycleTimeFine, int minimumCasLatency, int minimumCasLatencyFine, int casLatencySupported1, int casLatencySupported2, int casLatencySupported3, int casLatencySupported4, int minimumRowPrechargeDelay, int minimumRowPrechargeDelayFine, int minimumRasToCasDelay, int minimumRasToCasDelayFine, int upperRas, int ras)
		{
			this.voltageLevel = voltageLevel;
			this.minimumCycleTime = minimumCycleTime;
			this.minimumCycleTimeFine = minimumCycleTimeFine;
			this.minimumCasLatency = minimumCasLatency;
			this.minimumCasLatencyFine = minimumCasLatencyFine;
			this.casLatencySupported1 = casLatencySupported1;
			this.casLatencySupported2 = casLatencySupported2;
			this.casLatencySupported3 = casLatencySupported3;
			this.casLatencySupported4 = casLatencySupported4;
			this.minimumRowPrechargeDelay = minimumRowPrechargeDelay;
			this.minimumRowPrechargeDelayFine = minimumRowPrechargeDelayFine;
			this.minimumRasToCasDelay = minimumRasToCasDelay;
			this.minimumRasToCasDelayFine = minimumRasToCasDelayFine;
			this.upperRas = upperRas;
			this.ras = ras;
			this.spd = spd;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private double CalculateTxx(byte TxxMtb, byte TxxFtb)
		{
			short fine;
			// Fine byte is two's complement: 0xC2 gives -62, so MTB 5 with fine 0xC2 is 0.625 -
			// 0.062 = 0.563 ns.
			if ((TxxFtb & 128) != 0)
			{
				fine = (short)((~TxxFtb & 127) * -1 - 1);
			}
			else
			{
				fine = (short)(TxxFtb & 127);
			}
			return TxxMtb * this.MTB + fine * this.FTB;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private double RelateTxxToTimebase(int txx)
		{
			// A whole number of MTB units returns txx unchanged: 2 gives 16 units and 2.0.
			double units = txx / this.MTB;
			double fraction = units % 1.0;
			double gap = 1.0 - fraction;
			double mtbUnits;
			double ftbUnits;
			if (fraction == 0.0)
			{
				mtbUnits = (int)units;
				ftbUnits = 0.0;
			}
			else
			{
				mtbUnits = Math.Ceiling(units);
				ftbUnits = gap / this.FTB;
			}
			return mtbUnits * this.MTB + ftbUnits * this.FTB;
		}

		public int[] CasLatenciesSupported
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// The profile's first three CAS latency bytes are a bitmap starting at 7: bit i of the
				// first is CL 7+i, of the second 15+i, and only two bits of the third are read, 23
				// and 24.
				List<int> list = new List<int>();
				int i;
				for (i = 0; i < 8; i++)
				{
					if ((this.spd[this.casLatencySupported1] >> i & 1) == 1)
					{
						list.Add(7 + i);
					}
				}
				for (i = 0; i < 8; i++)
				{
					if ((this.spd[this.casLatencySupported2] >> i & 1) == 1)
					{
						list.Add(15 + i);
					}
				}
				for (i = 0; i < 2; i++)
				{
					if ((this.spd[this.casLatencySupported3] >> i & 1) == 1)
					{
						list.Add(23 + i);
					}
				}
				return list.ToArray();
			}
		}

		public byte MinCasLatency
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// Raw MTB byte from SPD, not converted to ns or cycles.
				return this.spd[this.minimumCasLatency];
			}
		}

		public double[] ClockSpeeds
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				int i;
				int[] casLatenciesSupported = this.CasLatenciesSupported;
				double[] clockSpeeds = new double[casLatenciesSupported.Length];
				// Each rate is the clock at which CL cycles exactly span the minimum CAS time:
				// 13.75 ns and CL 11 give 8e8 Hz.
				double minimumCasTime = this.CalculateTxx(this.spd[this.minimumCasLatency], this.spd[this.minimumCasLatencyFine]);
				for (i = 0; i < casLatenciesSupported.Length; i++)
				{
					clockSpeeds[i] = 1.0 / (minimumCasTime / casLatenciesSupported[i]) * Math.Pow(10.0, 9.0);
				}
				return clockSpeeds;
			}
		}

		public int[] RasToCasDelay
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				int i;
				double minimumTime = this.CalculateTxx(this.spd[this.minimumRasToCasDelay], this.spd[this.minimumRasToCasDelayFine]);
				double[] clockSpeeds = this.ClockSpeeds;
				int[] timings = new int[clockSpeeds.Length];
				for (i = 0; i < timings.Length; i++)
				{
					// 1/clock times 1e9 is the period in ns; 13.75 ns at 8e8 Hz (1.25 ns) needs 11
					// cycles.
					timings[i] = (int)Math.Ceiling(minimumTime / (1.0 / clockSpeeds[i] * Math.Pow(10.0, 9.0)));
				}
				return timings;
			}
		}

		public int[] Ras
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				int i;
				// Low nibble of the upper byte supplies bits 8 to 11 of a 12-bit MTB count with no
				// fine correction: upper 0x01 and low 0x00 give 256 units, 32 ns, 26 cycles at
				// 1.25 ns.
				double minimumRas = (this.spd[this.upperRas] & 15) << 8 | this.spd[this.ras];
				double[] clockSpeeds = this.ClockSpeeds;
				int[] timings = new int[clockSpeeds.Length];
				for (i = 0; i < timings.Length; i++)
				{
					timings[i] = (int)Math.Ceiling(minimumRas * this.MTB / (1.0 / clockSpeeds[i] * Math.Pow(10.0, 9.0)));
				}
				return timings;
			}
		}

		public int[] RasPrechargeDelay
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				int i;
				double minimumTime = this.CalculateTxx(this.spd[this.minimumRowPrechargeDelay], this.spd[this.minimumRowPrechargeDelayFine]);
				double[] clockSpeeds = this.ClockSpeeds;
				int[] timings = new int[clockSpeeds.Length];
				for (i = 0; i < timings.Length; i++)
				{
					timings[i] = (int)Math.Ceiling(minimumTime / (1.0 / clockSpeeds[i] * Math.Pow(10.0, 9.0)));
				}
				return timings;
			}
		}

		public float Voltage
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				byte voltageByte = this.spd[this.voltageLevel];
				// Bit 7 gives whole volts and the low 7 bits hundredths: 0x96 reads as 1 + 22 ×
				// 0.01 = 1.22 V.
				float voltage = (voltageByte & 128) >> 7;
				voltage += (voltageByte & 127) * 0.01f;
				return voltage;
			}
		}
	}
}
