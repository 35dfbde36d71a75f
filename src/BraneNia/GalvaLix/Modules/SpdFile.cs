using System;
using System.Collections.Generic;
using System.Text;

namespace BraneNia.GalvaLix.Modules {
	/// <summary>
	/// Acts as an easy, human readable interface to an SPD serial presence detect file.
	/// This class can contain both DDR and DDR2 and DDR3 specifications.
	/// </summary>
	public class Spd {
		protected byte[] spd;
		public readonly SpdProperty Byte;
		public readonly Xmp XmpCertified;
		public readonly Xmp XmpExtreme;

		/// <summary>
		/// The array is kept, not copied, so Byte and both XMP profiles read these same bytes and
		/// see any later change to them.
		/// </summary>
		public Spd(byte[] spd) {
			this.spd = spd;
			this.Byte = new SpdProperty(this.spd);

			// XmpCertified and XmpExtreme stay null when the XMP signature is absent.
			if (SupportsXmp) {
				// Offsets follow the Xmp constructor order: timebase dividend, divisor, voltage,
				// cycle time, CAS, CAS low byte, CAS high byte, precharge, RAS-to-CAS, upper RAS,
				// RAS.
				this.XmpCertified = new Xmp(this.spd, 180, 181, 185, 186, 187, 188, 189, 191, 192, 194, 195);
				this.XmpExtreme = new Xmp(this.spd, 182, 183, 220, 221, 222, 223, 224, 226, 227, 229, 230);
			}
		}

		/// <summary>
		/// Two hex characters per byte, so "0A1F" gives { 0x0A, 0x1F }; a trailing odd character is
		/// ignored and a non-hex pair throws FormatException.
		/// </summary>
		public Spd(String spd) {
			this.spd = new byte[spd.Length / 2];

			for (int i = 1; i < spd.Length; i += 2) {
				this.spd[i / 2] = byte.Parse(spd.Substring(i - 1, 2), System.Globalization.NumberStyles.HexNumber);
			}

			this.Byte = new SpdProperty(this.spd);
			if (SupportsXmp) {
				this.XmpCertified = new Xmp(this.spd, 180, 181, 185, 186, 187, 188, 189, 191, 192, 194, 195);
				this.XmpExtreme = new Xmp(this.spd, 182, 183, 220, 221, 222, 223, 224, 226, 227, 229, 230);
			}
		}

		private void Init() {
		}

		public String[] Description {
			get { return null; }
		}

		public bool EPP {
			get {
				if (this.ModuleType == ModuleType.DDR3) {
					return spd[150] == 0x9c;
				} else {
					return spd[99] == 109;
				}
			}
		}

		/// <summary>
		/// Gets the memory type encoded in the specification.
		/// </summary>
		public ModuleType ModuleType {
			get {
				// Only 7 and 11 are told apart; every other value is reported as DDR2.
				if (spd[2] == 7) { return ModuleType.DDR; }
				if (spd[2] == 11) { return ModuleType.DDR3; }
				return ModuleType.DDR2;

			}
		}

		/// <summary>
		/// Gets the number of banks supported by the memory chips.
		/// </summary>
		public uint Banks {
			get {
				// Bits 4-6 of byte 4; codes above 3 give 0.
				switch ((spd[4] & 0x70) >> 4) {
					case 0x0:
						return 8;
					case 0x1:
						return 16;
					case 0x2:
						return 32;
					case 0x3:
						return 64;
					default:
						return 0;
				}
			}
		}

		/// <summary>
		/// Gets the number of bits on a per chip basis.
		/// </summary>
		public long Density {
			get {
				// Low nibble of byte 4, counted in decimal steps; codes above 6 give 0.
				switch (spd[4] & 0x0F) {
					case 0x0:
						return 256000000;
					case 0x1:
						return 512000000;
					case 0x2:
						return 1000000000;
					case 0x3:
						return 2000000000;
					case 0x4:
						return 4000000000;
					case 0x5:
						return 8000000000;
					case 0x6:
						return 16000000000;
					default:
						return 0;
				}
			}
		}

		/// <summary>
		/// Gets the width of the MCP in bits.
		/// </summary>
		public byte DeviceWidth {
			get {
				// Codes 4-7 give 0, which makes Capacity divide by zero.
				switch (spd[7] & 0x07) {
					case 0x0:
						return 4;
					case 0x1:
						return 8;
					case 0x2:
						return 16;
					case 0x3:
						return 32;
					default:
						return 0;
				}
			}
		}

		public byte Ranks {
			get {
				// Bits 3-5 of byte 7 hold ranks minus one, so the result is 1..8; 0x09 gives 2
				// ranks.
				return (byte)(((spd[7] & 0x38) >> 3) + 1);
			}
		}

		public byte BusWidth {
			get {
				byte result;
				switch (spd[8] & 0x07) {
					case 0x00:
						result = 8;
						break;
					case 0x01:
						result = 16;
						break;
					case 0x02:
						result = 32;
						break;
					case 0x03:
						result = 64;
						break;
					default:
						result = 0;
						break;
				}

				// Bit 3 adds 8 bits, so 0x0B gives 64 + 8 = 72.
				if ((spd[8] & 0x08) == 0x08) {
					result += 8;
				}
				return result;
			}
		}

		public Int64 Capacity {
			get {
				// Bytes per chip times data chips per rank (the 8 ECC bits of bit 3 left out) times
				// ranks, in integer division: code 3 gives 250000000 bytes, 64 / 8 = 8 chips, 2
				// ranks, so 4000000000.
				return ((Density / 8) * ((BusWidth - (spd[8] & 0x08)) / DeviceWidth) * (Ranks));
			}
		}

		public String LotNumber {
			get {
				string inString; // holds the ASCII string
				string onlyGoodChars = ""; // will hold only alpha numeric characters
				Int32 loc;

				if (this.ModuleType == ModuleType.DDR3) {
					if (EPP) {
						loc = 176;
					} else {
						loc = 150;
					}
				} else {
					if (EPP) {
						loc = 128;
					} else {
						loc = 100;
					}
				}

				ASCIIEncoding enc = new ASCIIEncoding();
				// Reads 22 bytes from loc, so the array must reach loc + 22.
				inString = enc.GetString(spd, loc, 22);
				for (int i = 0; i < inString.Length; i++) {
					// Padding and other characters are dropped, so the result may be shorter than
					// 22 or empty.
					if (Char.IsLetterOrDigit(inString, i) || inString[i] == '.') {
						onlyGoodChars += inString[i];
					}
				}
				return onlyGoodChars;
			}
		}

		public String SerialNumber {
			get {
				Int32 offset;

				if (this.ModuleType == ModuleType.DDR3) {
					offset = 122;
				} else {
					offset = 95;
				}

				/*  
				 *    This returns the HEX number of 
				 *    the seial number.  
				 */

				String result = "";
				for (int i = offset; i < offset + 4; i++) {
					// Two digits a byte, so { 0x01, 0x0A, 0x10, 0xFF } gives "010A10FF".
					result = result + spd[i].ToString("X2"); // The ToString converts the hex value to a string hex value
				} // for i

				return result;
			} // end SerialNumber getter
		} // End SerialNumber

		public String PartNumber {
			get {
				Int32 start, stop;

				start = 0;
				stop = 0;

				if (this.ModuleType == ModuleType.DDR3) {
					start = 128;
					stop = 145;
				} else {
					start = 73;
					stop = 90;
				}

				ASCIIEncoding enc = new ASCIIEncoding();
				// Stop is inclusive, so DDR3 reads the 18 bytes 128-145 (DDR and DDR2 73-90) as is,
				// without trimming.
				return enc.GetString(spd, start, stop - start + 1);
			} // end PartNumber getter
		}

		public String Manufacturer {
			get {
				int start, stop;
				long result = 0;

				if (this.ModuleType == ModuleType.DDR3) {
					start = 117;
					stop = 118;
				} else {
					start = 64;
					stop = 71;
				}
				// Each byte of the field has its own place, the first at bits 8-15, so DDR3's 0x85, 0x9B
				// give 0x9B8500; the eighth byte of a DDR or DDR2 field goes to bits 0-7.
				for (int i = start; i <= stop; i++) {
					result += ((long)spd[i] << ((i - start + 1) % 8 * 8));
				}

				string mfgString;

				// Any other code is reported as "Unknown".
				switch (result) {
					case 0x9B8500:
						mfgString = "Nornetra";
						break;
					default:
						mfgString = "Unknown";
						break;
				}

				return mfgString;
			} // end Manufacturer getter
		} // end Manufacturer

		public bool HasTemperatureSensor {
			get {
				return ((spd[32] & 0x80) == 0x80);
			} // end HasTemperatureSensor getter
		} // end HasTemperatureSensor

		/// <summary>
		/// Parses the whole hex string just to read this one field.
		/// </summary>
		public static String GetLotNumber(String spd) {
			return new Spd(spd).LotNumber;
		} // end GetLotNumber

		public static String GetSerialNumber(String spd) {
			return new Spd(spd).SerialNumber;
		} // end GetSerialNumber

		/// <summary>
		/// Gets the medium timebase, the first step in determining any memory timings that may not be native to SPD.
		/// </summary>
		public double MTB {
			get {
				// Medium timebase in nanoseconds: 1 / 8 gives 0.125 ns; a zero divisor gives
				// Infinity or NaN rather than throwing.
				return ((float)spd[10] / spd[11]);
			}
		}


		public double MaxClockSpeed {
			get {
				// Cycle time is spd[12] timebases, in Hz: 12 * 0.125 = 1.5 ns gives about 666.7
				// MHz.
				return ((1.0 / (spd[12] * MTB)) * Math.Pow(10, 9));
			} // End MaxClockSpeed getter
		} // End MaxClockSpeed

		/// <summary>
		/// Determines the supported CAS Latencies.
		/// </summary>
		public int[] CasLatenciesSupported {
			get {
				List<Int32> results = new List<int>();

				// Byte 14 bits 7 down to 1 give CL 11 down to 5, then byte 15 bits 0-7 give CL
				// 12-19, so the list is not in ascending order.
				for (int i = 7; i > 0; i--) {
					if ((((spd[14]) >> i) & 0x01) == 0x01) {
						results.Add(4 + i);
					}
				}
				for (int i = 0; i < 8; i++) {
					if ((((spd[15]) >> i) & 0x01) == 0x01) {
						results.Add(4 + 8 + i);
					}
				}
				return results.ToArray();
			}
		}

		public byte MinCasLatency {
			get {
				return spd[16];
			}
		}

		/// <summary>
		/// Determines the speeds at which the device may operate as according to the SPD.
		/// </summary>
		public double[] ClockSpeeds {
			get {
				int i;
				int[] casCaps = CasLatenciesSupported;
				double[] speeds = new double[casCaps.Length];
				// Minimum CAS time in ns; each latency over it gives a clock: 105 * 0.125 = 13.125
				// ns and CL 9 give about 685.7 MHz.
				double minimumCas = MinCasLatency * MTB;
				for (i = 0; i < casCaps.Length; i++) {
					speeds[i] = (1.0 / (minimumCas / casCaps[i])) * Math.Pow(10, 9);
				}

				return speeds;
			} // End ClockSpeeds getter
		} // end ClockSpeeds

		/// <summary>
		/// Gets the Tras to Tcas delay
		/// </summary>
		public int[] RasToCasDelay {
			get {
				int i;
				Byte minRasToCasDelay = spd[18];
				double[] clocks = ClockSpeeds;
				int[] speeds = new Int32[clocks.Length];
				for (i = 0; i < speeds.Length; i++) {
					// Delay in ns over the cycle time, rounded, indexed like ClockSpeeds: 13.125
					// ns at 1.458 ns per cycle gives 9.
					speeds[i] = (int)Math.Round((double)(minRasToCasDelay * MTB) / (1.0 / clocks[i] * Math.Pow(10, 9)), 0);
				}

				return speeds;
			}
		}

		/// <summary>
		/// Gets the Tras min timing
		/// </summary>
		public int[] Ras {
			get {
				int i;
				// 12 bits: low nibble of byte 21 above byte 22, so 0x01, 0x2C gives 300 timebases.
				double minRas = ((spd[21] & 0x0F) << 8) | spd[22];
				double[] clocks = ClockSpeeds;
				int[] speeds = new Int32[clocks.Length];
				for (i = 0; i < speeds.Length; i++) {
					speeds[i] = (int)Math.Round((double)(minRas * MTB) / (1.0 / clocks[i] * Math.Pow(10, 9)), 0);
				}

				return speeds;
			}
		}

		/// <summary>
		/// Gets the Tras precharge delay timings
		/// </summary>
		public int[] RasPrechargeDelay {
			get {
				int i;
				Byte minRasPrechargeDelay = spd[20];
				double[] clocks = ClockSpeeds;
				int[] speeds = new Int32[clocks.Length];
				for (i = 0; i < speeds.Length; i++) {
					speeds[i] = (int)Math.Round((double)(minRasPrechargeDelay * MTB) / (1.0 / clocks[i] * Math.Pow(10, 9)), 0);
				}

				return speeds;
			}
		}

		public bool SupportsXmp {
			get {
				// XMP is supported
				if (spd[176] == 0x0C && spd[177] == 0x4A) {
					return true;
				} else {
					return false;
				}
			}
		}
	} // end Spd Class

	/// <summary>
	/// Read-only indexer over the shared array.
	/// </summary>
	public class SpdProperty {
		byte[] spd;
		internal SpdProperty(byte[] spd) {
			this.spd = spd;
		}
		public byte this[int index] {
			get {
				return spd[index];
			}
		}
	}

	public class XmpCertified {
		byte[] spd;
		public XmpCertified(byte[] spd) {
			this.spd = spd;
		}

		public float Voltage {
			get {
				byte vdd = spd[185];
				// Bits 5-6 are whole volts and bits 0-4 add 0.05 V steps: 0x2C gives 1 + 12 * 0.05
				// = 1.6 V.
				float voltage = (vdd & 0x60) >> 5;
				voltage += (vdd & 0x1F) * 0.05f;
				return voltage;
			}
		}
	}

	public class Xmp {
		byte[] spd;
		int mediumTimebaseDividend;
		int mediumTimebaseDivisor;
		int voltageLevel;
		int minimumCycleTime;
		int minimumCasLatency;
		int casLatencySupportedLsB;
		int casLatencySupportedMsB;
		int minimumRowPrechargeDelay;
		int minimumRasToCasDelay;
		int upperRas;
		int ras;

		/// <summary>
		/// Stores offsets, not values; every getter reads the array at call time, so one class
		/// serves both profiles.
		/// </summary>
		public Xmp(byte[] spd, int mediumTimebaseDividend, int mediumTimebaseDivisor, int voltageLevel, int minimumCycleTime, int minimumCasLatency, int casLatencySupportedLsB, int casLatencySupportedMsB, int minimumRowPrechargeDelay, int minimumRasToCasDelay, int upperRas, int ras) {
			this.mediumTimebaseDividend = mediumTimebaseDividend;
			this.mediumTimebaseDivisor = mediumTimebaseDivisor;
			this.voltageLevel = voltageLevel;
			this.minimumCycleTime = minimumCycleTime;
			this.minimumCasLatency = minimumCasLatency;
			this.casLatencySupportedLsB = casLatencySupportedLsB;
			this.casLatencySupportedMsB = casLatencySupportedMsB;
			this.minimumRowPrechargeDelay = minimumRowPrechargeDelay;
			this.minimumRasToCasDelay = minimumRasToCasDelay;
			this.upperRas = upperRas;
			this.ras = ras;
			this.spd = spd;
		}

		public double MTB {
			get {
				return ((float)spd[this.mediumTimebaseDividend] / spd[this.mediumTimebaseDivisor]);
			}
		}

		public long MemorySpeed {
			get {
				// MHz doubled and truncated: 666.67 MHz gives 1333.
				return (long)((this.MaxClockSpeed / Math.Pow(10, 6)) * 2.0);
			}
		}

		public double MaxClockSpeed {
			get {
				return ((1.0 / (spd[minimumCycleTime] * MTB)) * Math.Pow(10, 9));
			} // End MaxClockSpeed getter
		} // End MaxClockSpeed

		/// <summary>
		/// Determines the supported CAS Latencies.
		/// </summary>
		public int[] CasLatenciesSupported {
			get {
				List<Int32> results = new List<int>();

				for (int i = 7; i > 0; i--) {
					if ((((spd[casLatencySupportedLsB]) >> i) & 0x01) == 0x01) {
						results.Add(4 + i);
					}
				}
				for (int i = 0; i < 8; i++) {
					if ((((spd[casLatencySupportedMsB]) >> i) & 0x01) == 0x01) {
						results.Add(4 + 8 + i);
					}
				}
				return results.ToArray();
			}
		}

		public byte MinCasLatency {
			get {
				return spd[minimumCasLatency];
			}
		}

		/// <summary>
		/// Determines the speeds at which the device may operate as according to the SPD.
		/// </summary>
		public double[] ClockSpeeds {
			get {
				int i;
				int[] casCaps = CasLatenciesSupported;
				double[] speeds = new double[casCaps.Length];
				double minimumCas = MinCasLatency * MTB;
				for (i = 0; i < casCaps.Length; i++) {
					speeds[i] = (1.0 / (minimumCas / casCaps[i])) * Math.Pow(10, 9);
				}

				return speeds;
			} // End ClockSpeeds getter
		} // end ClockSpeeds

		/// <summary>
		/// Gets the Tras to Tcas delay
		/// </summary>
		public int[] RasToCasDelay {
			get {
				int i;
				Byte minRasToCasDelay = spd[minimumRasToCasDelay];
				double[] clocks = ClockSpeeds;
				int[] speeds = new Int32[clocks.Length];
				for (i = 0; i < speeds.Length; i++) {
					speeds[i] = (int)Math.Round((double)(minRasToCasDelay * MTB) / (1.0 / clocks[i] * Math.Pow(10, 9)), 0);
				}

				return speeds;
			}
		}

		/// <summary>
		/// Gets the Tras min timing
		/// </summary>
		public int[] Ras {
			get {
				int i;
				double minRas = ((spd[upperRas] & 0x0F) << 8) | spd[ras];
				double[] clocks = ClockSpeeds;
				int[] speeds = new Int32[clocks.Length];
				for (i = 0; i < speeds.Length; i++) {
					speeds[i] = (int)Math.Round((double)(minRas * MTB) / (1.0 / clocks[i] * Math.Pow(10, 9)), 0);
				}

				return speeds;
			}
		}

		/// <summary>
		/// Gets the Tras precharge delay timings
		/// </summary>
		public int[] RasPrechargeDelay {
			get {
				int i;
				Byte minRasPrechargeDelay = spd[minimumRowPrechargeDelay];
				double[] clocks = ClockSpeeds;
				int[] speeds = new Int32[clocks.Length];
				for (i = 0; i < speeds.Length; i++) {
					speeds[i] = (int)Math.Round((double)(minRasPrechargeDelay * MTB) / (1.0 / clocks[i] * Math.Pow(10, 9)), 0);
				}

				return speeds;
			}
		}

		/// <summary>
		/// Gets the voltage of the XMP profile.
		/// </summary>
		public float Voltage {
			get {
				byte vdd = spd[this.voltageLevel];
				float voltage = (vdd & 0x60) >> 5;
				voltage += (vdd & 0x1F) * 0.05f;
				return voltage;
			}
		}
	}
}
