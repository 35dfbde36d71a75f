namespace BraneNia.GalvaLix.Modules
{
    public interface IProfile
    {
        /// <summary>
        /// Gets the timebase in nanoseconds.
        /// </summary>
        double MTB { get; }
        /// <summary>
        /// Gets the memory speed (double the max clock speed, in MHz).
        /// </summary>
        long MemorySpeed { get; }
        /// <summary>
        /// Gets the max clock speed.
        /// </summary>
        double MaxClockSpeed { get; }
        /// <summary>
        /// Gets the cas latencies supported.
        /// </summary>
        int[] CasLatenciesSupported { get; }
        /// <summary>
        /// Gets the minimum cas latency.
        /// </summary>
        byte MinCasLatency { get; }

        /// <summary>
        /// Values are in Hz, one per entry of CasLatenciesSupported and in the same order.
        /// </summary>
        double[] ClockSpeeds { get; }

        /// <summary>
        /// The delay arrays are in clock cycles and parallel to ClockSpeeds.
        /// </summary>
        int[] RasToCasDelay { get; }

        int[] Ras { get; }

        int[] RasPrechargeDelay { get; }

        /// <summary>
        /// The voltage is in volts.
        /// </summary>
        float Voltage { get; }
    }
}
