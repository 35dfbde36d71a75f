// Stand-in, not the real driver: the machine description that the port-driver stand-in (Ols) and
// the WMI stand-in answer from. It is the text file named by the environment variable OLS_MACHINE;
// README.md and machine.txt describe its lines.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace OpenLibSys
{
    internal class Machine
    {
        public uint Chipset;
        public bool SmBusBaseThroughPmPorts;
        public bool SmBusHung;
        public byte[] SmBios;
        public readonly Dictionary<int, byte[]> Spd = new Dictionary<int, byte[]>();
        private readonly string path;

        private Machine(string path)
        {
            this.path = path;
            foreach (string[] words in Lines())
            {
                if (words[0] == "chipset")
                    Chipset = ParseHex(words[1]) | ParseHex(words[2]) << 16;
                else if (words[0] == "smbus-base" && words[1] == "pm-ports")
                    SmBusBaseThroughPmPorts = true;
                else if (words[0] == "smbus" && words[1] == "hung")
                    SmBusHung = true;
                else if (words[0] == "smbios")
                    SmBios = ParseBytes(words, 1);
                else if (words[0] == "slot" && words[2] == "spd")
                    Spd[int.Parse(words[1])] = ParseBytes(words, 3);
            }
        }

        /// <summary>
        /// The description named by OLS_MACHINE, or null when none is set or the file is missing.
        /// </summary>
        public static Machine Load()
        {
            string path = Environment.GetEnvironmentVariable("OLS_MACHINE");
            return string.IsNullOrEmpty(path) || !File.Exists(path) ? null : new Machine(path);
        }

        /// <summary>
        /// The slot's temperature in Celsius, read from the file again at each call so that an
        /// edit shows at the next reading.
        /// </summary>
        public decimal Temperature(int slot)
        {
            decimal result = 0;
            foreach (string[] words in Lines())
            {
                if (words[0] == "slot" && words[2] == "temperature" && int.Parse(words[1]) == slot)
                    result = decimal.Parse(words[3], CultureInfo.InvariantCulture);
            }
            return result;
        }

        private IEnumerable<string[]> Lines()
        {
            foreach (string line in File.ReadAllLines(path))
            {
                int comment = line.IndexOf('#');
                string[] words = (comment < 0 ? line : line.Substring(0, comment))
                    .Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length > 0)
                    yield return words;
            }
        }

        private static uint ParseHex(string text)
        {
            return uint.Parse(text, NumberStyles.HexNumber);
        }

        private static byte[] ParseBytes(string[] words, int first)
        {
            string hex = string.Join("", words, first, words.Length - first);
            byte[] bytes = new byte[hex.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
                bytes[i] = byte.Parse(hex.Substring(i * 2, 2), NumberStyles.HexNumber);
            return bytes;
        }
    }
}
