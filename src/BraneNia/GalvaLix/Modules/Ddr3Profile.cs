using System;
using System.Collections.Generic;

namespace BraneNia.GalvaLix.Modules
{
    public class Ddr3Profile : IProfile
    {
        private byte[] spd;
        private int mediumTimebaseDividend, mediumTimebaseDivisor, voltageLevel, minimumCycleTime, minimumCasLatency,
            casLatencySupportedLsB, casLatencySupportedMsB, minimumRowPrechargeDelay, minimumRasToCasDelay, upperRas, ras;

        /// <summary>
        ///     Initializes a new instance of the <see cref="Ddr3Profile" /> class.
        /// </summary>
        /// <param name="spd">The SPD array.</param>
        /// <param name="mediumTimebaseDividend">The medium timebase dividend index.</param>
        /// <param name="mediumTimebaseDivisor">The medium timebase divisor index.</param>
        /// <param name="voltageLevel">The voltage level index.</param>
        /// <param name="minimumCycleTime">The minimum cycle time index.</param>
        /// <param name="minimumCasLatency">The minimum cas latency index.</param>
        /// <param name="casLatencySupportedLsB">The cas latency supported lsB index.</param>
        /// <param name="casLatencySupportedMsB">The cas latency supported msB index.</param>
        /// <param name="minimumRowPrechargeDelay">The minimum row precharge delay index.</param>
        /// <param name="minimumRasToCasDelay">The minimum ras to cas delay index.</param>
        /// <param name="upperRas">The upper ras index.</param>
        /// <param name="ras">The ras index.</param>
        public Ddr3Profile(byte[] spd, int mediumTimebaseDividend, int mediumTimebaseDivisor, int voltageLevel,
            int minimumCycleTime, int minimumCasLatency, int casLatencySupportedLsB,
            int casLatencySupportedMsB, int minimumRowPrechargeDelay, int minimumRasToCasDelay, int upperRas, int ras)
        {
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

        /// <summary>
        ///     Gets the timebase in nanoseconds.
        /// </summary>
        public double MTB
        {
            // The float cast forces real division, so dividend 1 and divisor 8 give 0.125 ns. A
            // zero divisor yields infinity or NaN rather than an exception.
            get { return (float) spd[mediumTimebaseDividend]/spd[mediumTimebaseDivisor]; }
        }

        /// <summary>
        ///     Gets the memory speed (double the max clock speed, in MHz).
        /// </summary>
        public long MemorySpeed
        {
            // MaxClockSpeed is in Hz, so 8e8 Hz gives 800 × 2 = 1600. The cast to long truncates
            // any fraction.
            get { return (long) ((this.MaxClockSpeed/Math.Pow(10, 6))*2); }
        }

        /// <summary>
        ///     Gets the max clock speed.
        /// </summary>
        public double MaxClockSpeed
        {
            // The cycle-time byte counts timebase units. Byte 10 at 0.125 ns is 1.25 ns, which
            // gives 8e8 Hz. A zero byte gives infinity.
            get { return 1/(spd[minimumCycleTime]*MTB)*Math.Pow(10, 9); }
        }

        /// <summary>
        ///     Gets the cas latencies supported.
        /// </summary>
        public int[] CasLatenciesSupported
        {
            get
            {
                var list = new List<int>();
                // Bit 0 of the low byte is never read, and bits 7 down to 1 map to latencies 11
                // down to 5 in descending order. The high byte then adds 12 to 19 in ascending
                // order. The result is not sorted overall, for example [6, 5, 12], and it is empty
                // when no bit is set.
                for (var i = 7; i > 0; i--)
                {
                    if (((spd[casLatencySupportedLsB] >> i) & 1) == 1)
                        list.Add(4 + i);
                }
                for (var i = 0; i < 8; i++)
                {
                    if (((spd[casLatencySupportedMsB] >> i) & 1) == 1)
                        list.Add(12 + i);
                }
                return list.ToArray();
            }
        }

        /// <summary>
        ///     Gets the minimum cas latency.
        /// </summary>
        public byte MinCasLatency
        {
            get { return spd[minimumCasLatency]; }
        }

        #region Clock sepeds

        /// <summary>
        ///     Gets the clock speeds supported.
        /// </summary>
        public double[] ClockSpeeds
        {
            get
            {
                var casLatenciesSupported = CasLatenciesSupported;
                var output = new double[casLatenciesSupported.Length];

                // This is the minimum CAS time in ns. Byte 110 at 0.125 ns gives 13.75 ns.
                var mcl = MinCasLatency*MTB;
                for (var i = 0; i < casLatenciesSupported.Length; i++)
                {
                    // The clock in Hz is latency divided by the CAS time. CL 11 over 13.75 ns
                    // gives 8e8 Hz. Entries stay in the same order as CasLatenciesSupported and
                    // are not capped at MaxClockSpeed.
                    output[i] = 1/((mcl)/casLatenciesSupported[i])*Math.Pow(10, 9);
                }

                return output;
            }
        }

        #endregion

        #region RAS to CAS

        /// <summary>
        ///     Gets the RAS to CAS delay in clock cycles.
        /// </summary>
        public int[] RasToCasDelay
        {
            get
            {
                var mrd = spd[minimumRasToCasDelay];
                var output = ClockSpeeds;
                var timings = new int[output.Length];

                for (var i = 0; i < timings.Length; i++)
                    timings[i] = (int) Math.Round(mrd*MTB/(1/output[i]*Math.Pow(10, 9)), 0);

                return timings;
            }
        }

        #endregion

        #region RAS

        /// <summary>
        ///     Gets the minimum active to precharge delay in clock cycles.
        /// </summary>
        public int[] Ras
        {
            get
            {
                // The value is 12 bits: the low nibble of the upper byte above the full low byte.
                // Upper 0x01 and low 0x18 give 280 units, which is 35 ns at 0.125 ns.
                var minRas = (((spd[upperRas] & 0x0f) << 8) | this.spd[this.ras]);
                var output = ClockSpeeds;
                var timings = new int[output.Length];

                for (var i = 0; i < timings.Length; i++)
                    timings[i] = (int) Math.Round(minRas*MTB/(1/output[i]*Math.Pow(10, 9)), 0);

                return timings;
            }
        }

        #endregion

        #region RAS Precharge

        public int[] RasPrechargeDelay
        {
            get
            {
                var mrp = spd[minimumRowPrechargeDelay];
                var output = ClockSpeeds;
                var timings = new int[output.Length];

                // This uses the same ns-to-cycles conversion and rounding as RasToCasDelay.
                for (var i = 0; i < timings.Length; i++)
                    timings[i] = (int) Math.Round(mrp*MTB/(1/output[i]*Math.Pow(10, 9)), 0);

                return timings;
            }
        }

        #endregion

        #region Voltage

        /// <summary>
        ///     Gets the voltage the module is set to run on.
        /// </summary>
        public float Voltage
        {
            get
            {
                var volt = spd[voltageLevel];
                // Bits 5–6 give whole volts and bits 0–4 add 0.05 V steps, while bit 7 is ignored.
                // Byte 0x2A gives 1 + 10 × 0.05 = 1.5 V.
                float voltage = (volt & 0x60) >> 5;
                voltage += ((volt & 0x1F))*0.05f;

                return voltage;
            }
        }

        #endregion
    }
}
