/*
 * Checks SPD decoding and module detection. This covers the SPD screen's rows for the chosen
 * module, detection through each supported chipset's SMBus host, the failure messages, module
 * temperature, and the Spd class's timings, organisation and identity fields. Row returns the
 * cells of one list item, chosen by group header and field text, and its index picks among
 * repeated rows such as the frequencies. Tests that alter bytes start from slot 0's array from
 * TestMachine.Spd and change only the bytes under test.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using BraneNia.GalvaLix.Hardware;
using BraneNia.GalvaLix.Modules;
using Xunit;

namespace PelbeNex.Tests
{
    public class SpdTests
    {
        /// <summary>
        /// SubItems begins with the item's own text, so element 0 is the field name and the values
        /// follow. ElementAt throws when fewer than index + 1 rows match, so a missing row fails
        /// the test.
        /// </summary>
        private static string[] Row(ListView list, string group, string field, int index = 0)
        {
            return list.Items.Cast<ListViewItem>()
                .Where(item => item.Group.Header == group && item.Text == field)
                .ElementAt(index).SubItems.Cast<ListViewItem.ListViewSubItem>().Select(sub => sub.Text).ToArray();
        }

        [Fact]
        public void SpdScreenShowsTheChosenModule()
        {
            TestMachine.Use(TestMachine.Standard);
            using (frmSpd spd = new frmSpd(new Motherboard()))
            {
                spd.Show();
                ComboBox modules = TestMachine.Find<JalrevelComboBox>(spd);
                ListView list = TestMachine.Find<ListView>(spd);
                // Slot 2 is empty and has no entry.
                Assert.Equal(new[] { "Slot 0", "Slot 1", "Slot 3" }, modules.Items.Cast<object>().Select(module => module.ToString()));

                Assert.Equal(new[] { "Type", "DDR3" }, Row(list, "General", "Type"));
                // Capacity is shown in decimal gigabytes: slot 0's 4000000000 bytes read as 4 GB.
                Assert.Equal(new[] { "Capacity", "4 GB" }, Row(list, "General", "Capacity"));
                Assert.Equal("NRN-DDR3-1333-2GB ", Row(list, "General", "Part Number")[1]);
                Assert.Equal("2", Row(list, "General", "Ranks")[1]);
                Assert.Equal("64-bit", Row(list, "General", "Bus Width")[1]);
                Assert.Equal(new[] { "Frequency", "685.7MHz", "9", "9", "9", "25" }, Row(list, "Supported Frequencies", "Frequency"));
                // Frequency rows run from the highest CAS latency down. The fourth row, at 6
                // clocks, is 685.7 × 6 / 9 = 457.1 MHz, because the same access time spans fewer
                // clocks.
                Assert.Equal(new[] { "Frequency", "457.1MHz", "6", "6", "6", "16" }, Row(list, "Supported Frequencies", "Frequency", 3));
                // The profile row gives the data rate and its clock, 1600 and 800 MHz.
                Assert.Equal("1600 - 800MHz", Row(list, "XMP Certified", "Profile")[1]);
                Assert.Equal(new[] { "Max Speed", "800MHz", "9", "9", "9", "27" }, Row(list, "XMP Certified", "Max Speed"));
                Assert.Equal("2000 - 1000MHz", Row(list, "XMP Extreme", "Profile")[1]);

                modules.SelectedIndex = 2;
                Assert.Equal("1 GB", Row(list, "General", "Capacity")[1]);
                // Slot 3's SPD has no XMP data, so only the first two groups are built after
                // switching to it.
                Assert.Equal(new[] { "General", "Supported Frequencies" }, list.Groups.Cast<ListViewGroup>().Select(group => group.Header));
                // SubItems[2] is the first value after the frequency; slot 3's rows go from 8 down
                // to 5.
                Assert.Equal(new[] { "8", "7", "6", "5" }, list.Items.Cast<ListViewItem>().Where(item => item.Text == "Frequency").Select(item => item.SubItems[2].Text));
            }
        }

        [Theory]
        [InlineData("chipset 1022 1450")]
        [InlineData("chipset 1002 5A11\nsmbus-base pm-ports")]
        [InlineData("chipset 10DE 0754")]
        [InlineData("chipset 10DE 0369")]
        [InlineData("chipset 8086 0150\nsmbus hung")]
        public void OtherChipsetsFindTheModulesThroughTheirSmBusHost(string chipset)
        {
            // Only the chipset line changes, while the modules and SPD contents stay those of the
            // standard description. Every host must therefore report the same three slots and the
            // same tracer part number. Extra lines such as smbus hung ride along in the
            // replacement.
            TestMachine.Use(TestMachine.Standard.Replace("chipset 8086 0150", chipset));
            Motherboard motherboard = new Motherboard();
            Assert.Equal(new[] { "Slot 0", "Slot 1", "Slot 3" }, motherboard.Modules.Select(module => module.ToString()));
            Assert.Equal("TRACER_PART_PREFIX", motherboard.ProgrammableTracerModules.Single().Spd.PartNumber);
        }

        [Fact]
        public void TracerModuleClockIsSetExceptOnNvidia()
        {
            TestMachine.Use(TestMachine.Standard);
            // The same byte reads 0x01 on the standard chipset and 0x00 on 10DE 0369.
            Assert.Equal(0x01, new Motherboard().GetSPDByte(1, ModuleFunction.EPROM, TracerProgramArea.GeneralPurpose));
            TestMachine.Use(TestMachine.Standard.Replace("chipset 8086 0150", "chipset 10DE 0369"));
            Assert.Equal(0x00, new Motherboard().GetSPDByte(1, ModuleFunction.EPROM, TracerProgramArea.GeneralPurpose));
        }

        [Theory]
        [InlineData("chipset 1106 3401", true, "Unsupported chipset")]
        [InlineData("chipset 8086 0150", false, "No modules found")]
        [InlineData("chipset 1002 5A11", false, "No modules found")]
        public void DetectionFailsWithItsReason(string chipset, bool withModules, string message)
        {
            string description = withModules ? TestMachine.Standard : string.Empty;
            // The standard chipset line is removed and the chosen one appended on its own line.
            // With withModules false, the description holds only that line.
            TestMachine.Use(description.Replace("chipset 8086 0150", string.Empty) + "\n" + chipset + "\n");
            // The constructor throws a plain Exception whose message is the reason: a chipset with
            // no host, or a host that finds no module.
            Exception error = Assert.Throws<Exception>(() => new Motherboard());
            Assert.Equal(message, error.Message);
        }

        [Fact]
        public void ModuleTemperatureIsDecodedFromSixteenthsOfADegree()
        {
            string path = TestMachine.Use(TestMachine.Standard);
            Motherboard motherboard = new Motherboard();
            Assert.Equal(45.5m, motherboard.GetModuleTemperature(1));
            // The file is rewritten after the Motherboard is built, and the new value must show,
            // so the temperature is read again on each access. 127.9375 is 2047 sixteenths, so it
            // decodes exactly.
            File.WriteAllText(path, File.ReadAllText(path).Replace("slot 3 temperature 38.25", "slot 3 temperature 127.9375"));
            Assert.Equal(127.9375m, motherboard.Modules[2].Temperature);
        }

        [Fact]
        public void SpdTimingsFollowTheTimebaseAndTheCasLatencies()
        {
            Spd spd = new Spd(TestMachine.Spd(0));
            Assert.Equal(ModuleType.DDR3, spd.ModuleType);
            Assert.Equal(4000000000L, spd.Capacity);
            Assert.Equal(new[] { 9, 8, 7, 6 }, spd.CasLatenciesSupported);
            // Slot 0's RCD list matches its CAS list, 9 down to 6 clocks.
            Assert.Equal(new[] { 9, 8, 7, 6 }, spd.RasToCasDelay);
            Assert.Equal(new[] { 25, 22, 19, 16 }, spd.Ras);
            Assert.Equal(1600, spd.XmpCertified.MemorySpeed);
            Assert.Equal(new[] { 10, 9, 8, 7, 6 }, spd.XmpCertified.CasLatenciesSupported);
            // Slot 3 is the module the SPD screen shows without XMP groups.
            Assert.False(new Spd(TestMachine.Spd(3)).SupportsXmp);
        }

        [Fact]
        public void SpdOrganisationCodes()
        {
            byte[] bytes = TestMachine.Spd(0);
            bytes[2] = 7;
            bytes[4] = 0x14;
            bytes[7] = 0x1A;
            bytes[8] = 0x0B;
            bytes[15] = 0x01;
            // Later assertions change bytes 2 and 7 after construction and expect new results from
            // the same object, so Spd must read this array on each access.
            Spd spd = new Spd(bytes);
            Assert.Equal(ModuleType.DDR, spd.ModuleType);
            Assert.Equal(16u, spd.Banks);
            Assert.Equal(4, spd.Ranks);
            Assert.Equal(72, spd.BusWidth);
            // Assert.Equal compares in order, so 12 must come after 6.
            Assert.Equal(new[] { 9, 8, 7, 6, 12 }, spd.CasLatenciesSupported);
            bytes[2] = 9;
            Assert.Equal(ModuleType.DDR2, spd.ModuleType);

            // Eight x8 chips carry the 64 data bits; the ECC chip adds no capacity.
            bytes[7] = 0x01;
            Assert.Equal(4000000000L, spd.Capacity);
        }

        [Fact]
        public void SpdIdentityFieldsAreReadFromTheirBytes()
        {
            byte[] bytes = TestMachine.Spd(0);
            bytes[122] = 0x01;
            bytes[123] = 0x0A;
            Spd spd = new Spd(bytes);
            // 0x01 and 0x0A give the leading 010A; the rest of the serial number comes from slot
            // 0's own bytes.
            Assert.Equal("010A5678", spd.SerialNumber);
            Assert.Equal("Nornetra", spd.Manufacturer);

            // DDR2: part number at bytes 73-90, manufacturer in the eight bytes 64-71.
            bytes[2] = 8;
            // With byte 2 now giving DDR2, the part number is read from the DDR2 position, keeping
            // the trailing spaces of all 18 characters.
            Encoding.ASCII.GetBytes("NRN-DDR2-800-1GB  ").CopyTo(bytes, 73);
            bytes[69] = 0x85;
            bytes[70] = 0x9B;
            Assert.Equal("NRN-DDR2-800-1GB  ", spd.PartNumber);
            // With these two bytes, the manufacturer reads as Unknown.
            Assert.Equal("Unknown", spd.Manufacturer);
        }
    }
}
