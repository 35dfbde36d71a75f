/*
 * Reads the raw SMBIOS table through WMI and turns each type 17 structure in it into an
 * SmbMemoryDevice. The constructor does all the work. For each query result it walks the byte
 * array one structure at a time, copies the formatted area including its four-byte header, and
 * collects the strings that follow. It then hands the handle, bytes and strings to the
 * SmbMemoryDevice constructor, which picks fields by fixed offsets; other structure types are read
 * only to be stepped over.
 */
using System.Collections.Generic;
using System.Management;
using System.Text;

namespace BraneNia.GalvaLix.Hardware
{
    public class WmiSmBios
    {
        /// <summary>
        /// Holds the SmbiosData array of the query result being walked; after construction it is
        /// the last one read.
        /// </summary>
        byte[] raw;
        /// <summary>
        /// Filled only in the constructor, in table order, across every query result.
        /// </summary>
        public readonly List<SmbMemoryDevice> MemoryDevices;

        public WmiSmBios()
        {
            MemoryDevices = new List<SmbMemoryDevice>();

            ManagementObjectSearcher moSearcher = new ManagementObjectSearcher(
                  "root\\WMI",
                  "SELECT * FROM MSSmBios_RawSMBiosTables");

            ManagementObjectCollection queryResults = moSearcher.Get();
            foreach (ManagementObject queryObj in queryResults)
            {
                raw = (byte[])queryObj["SmbiosData"];
                if (raw != null && raw.Length > 0)
                {
                    int index = 0;
                    byte type = raw[index];
                    // The test sees the type of the structure just parsed, so a type 127 structure
                    // is itself read before the loop stops; the first check uses raw[0].
                    while (index < raw.Length && type != 127)
                    {
                        type = raw[index];
                        index++;
                        int length = raw[index];
                        index++;
                        // Little-endian: header bytes 0x34, 0x12 give handle 0x1234.
                        ushort handle = (ushort)(raw[index + 1] << 8 | raw[index]);
                        index += 2;
                        byte[] data = new byte[length];
                        // Copying from index - 4 starts at the type byte, so data[n] is offset n
                        // of the structure; with length 0x28, data holds 40 bytes and index then
                        // lands just past the formatted area.
                        System.Array.Copy(raw, index - 4, data, 0, length);
                        index += length - 4;

                        List<string> stringsList = new List<string>();

                        // a structure without strings starts its terminator with an extra zero
                        if (raw[index] == 0)
                        {
                            index++;
                        }

                        // Each string ends in one zero byte and the set ends with a second zero;
                        // each byte becomes the char of the same code value.
                        while (raw[index] != 0)
                        {
                            StringBuilder sb = new StringBuilder();
                            while (raw[index] != 0)
                            {
                                sb.Append((char)raw[index]);
                                index++;
                            }
                            index++;

                            stringsList.Add(sb.ToString());
                        }

                        // Skips the closing zero so index points at the next structure's type
                        // byte; for a stringless structure this is the second of its two zeros.
                        if (raw[index] == 0)
                        {
                            index++;
                        }

                        // create a structure from the various data and strings collected above
                        switch (type)
                        {
                            case 17:
                                // String number n in the structure sits at array index n - 1.
                                MemoryDevices.Add(new SmbMemoryDevice(handle, data, stringsList.ToArray()));
                                break;
                        }
                    }
                }

            }
            queryResults.Dispose();
            moSearcher.Dispose();
        }

    }

    /// <summary>
    /// Expects data to reach offset 22; each string is the one its number byte names.
    /// </summary>
    public struct SmbMemoryDevice
    {
        public readonly ushort Handle;
        public readonly ushort MemoryArrayHandle;
        public readonly ushort MemoryErrorHandle;
        public readonly ushort TotalWidth;
        public readonly ushort DataWidth;
        public readonly ushort Size;
        public readonly byte FormFactor;
        public readonly byte DeviceSet;
        public readonly string DeviceLocator;
        public readonly string Bank;
        public readonly byte MemoryType;
        public readonly ushort TypeDetail;
        public readonly ushort Speed;
        public readonly string Manufacturer;
        public readonly string SerialNumber;
        public readonly string AssetTag;
        public readonly string PartNumber;

        /// <summary>
        /// Word fields take the higher offset as high byte: data[12] = 0x00 and data[13] = 0x10
        /// give Size 0x1000, which is 4096. The four strings at offsets 23 to 26 go through
        /// StringAt, so a structure ending at offset 22 still builds, with those strings empty.
        /// </summary>
        public SmbMemoryDevice(ushort handle, byte[] data, string[] strings)
        {
            Handle = handle;
            MemoryArrayHandle = (ushort)(data[5] << 8 | data[4]);
            MemoryErrorHandle = (ushort)(data[7] << 8 | data[6]);
            TotalWidth = (ushort)(data[9] << 8 | data[8]);
            DataWidth = (ushort)(data[11] << 8 | data[10]);
            Size = (ushort)(data[13] << 8 | data[12]);
            FormFactor = data[14];
            DeviceSet = data[15];
            DeviceLocator = StringAt(data, strings, 16);
            Bank = StringAt(data, strings, 17);
            MemoryType = data[18];
            TypeDetail = (ushort)(data[20] << 8 | data[19]);
            Speed = (ushort)(data[22] << 8 | data[21]);
            Manufacturer = StringAt(data, strings, 23);
            SerialNumber = StringAt(data, strings, 24);
            AssetTag = StringAt(data, strings, 25);
            PartNumber = StringAt(data, strings, 26);
        }

        /// <summary>
        /// The string numbered (from 1) by the byte at offset; number 0, or a field that the
        /// structure is too short to hold, gives "".
        /// </summary>
        private static string StringAt(byte[] data, string[] strings, int offset)
        {
            // Example: data[23] = 2 with strings {"A", "B"} gives "B"; a number of 3 there is past
            // the list and also gives "".
            int number = offset < data.Length ? data[offset] : 0;
            return number > 0 && number <= strings.Length ? strings[number - 1] : "";
        }
    }

}
