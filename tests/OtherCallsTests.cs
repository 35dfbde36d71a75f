/*
 * Checks smaller parts of the program against the machine description that TestMachine sets up.
 * These are the SMBIOS memory device list, JEDEC and XMP profile decoding for DDR3 and for
 * hand-built DDR4 bytes, the toggle control's value, and the hosting process entry's handshake on
 * its two wait handles. The SMBIOS check builds a fresh WmiSmBios after each TestMachine.Use, so
 * the second object sees the changed table.
 */
using System.Linq;
using System.Threading;
using BraneNia.GalvaLix.Hardware;
using BraneNia.GalvaLix.Modules;
using Microsoft.VisualStudio.HostingProcess;
using Xunit;

namespace PelbeNex.Tests
{
    public class OtherCallsTests
    {
        [Fact]
        public void SmBiosListsTheMemoryDevices()
        {
            TestMachine.Use(TestMachine.Standard);
            WmiSmBios smBios = new WmiSmBios();
            Assert.Equal(new[] { "DIMM0", "DIMM1" }, smBios.MemoryDevices.Select(device => device.DeviceLocator));
            Assert.Equal("TRACER_PART_PREFIX", smBios.MemoryDevices[1].PartNumber);
            Assert.Equal(4096, smBios.MemoryDevices[0].Size);
            Assert.Equal(1333, smBios.MemoryDevices[0].Speed);

            // An empty slot names only its locator and bank; its other string numbers are 0.
            const string emptySlot = "111B00120010FEFF000000000000090001020200000000000000000044494D4D320042414E4B20320000";
            // Inserting the empty-slot structure just before the 7F04FFFF0000 sequence of the
            // standard description adds a third memory device after the existing two.
            TestMachine.Use(TestMachine.Standard.Replace("7F04FFFF0000", emptySlot + "7F04FFFF0000"));
            smBios = new WmiSmBios();
            Assert.Equal(new[] { "DIMM0", "DIMM1", "DIMM2" }, smBios.MemoryDevices.Select(device => device.DeviceLocator));
            Assert.Equal("BANK 2", smBios.MemoryDevices[2].Bank);
            // A string number of 0 reads back as the empty string, not null.
            Assert.Equal("", smBios.MemoryDevices[2].PartNumber);
        }

        [Fact]
        public void Ddr3ProfilesReadTheJedecAndXmpBytes()
        {
            Profiles profiles = new Profiles(TestMachine.Spd(0));
            Assert.Equal(1333, profiles.Jedec.MemorySpeed);
            Assert.Equal(1600, profiles.XmpCertified.MemorySpeed);
            Assert.Equal(2000, profiles.XmpExtreme.MemorySpeed);
            Assert.Equal(new[] { 9, 8 }, profiles.XmpExtreme.CasLatenciesSupported);
        }

        [Fact]
        public void Ddr4ProfilesUseTheFineRcdByteAndTheXmpCasLatencies()
        {
            // Every byte left unset stays 0, so only the bytes assigned below feed the profiles.
            byte[] spd = new byte[512];
            spd[2] = 12;
            spd[18] = 5;            // tCK 0.625 ns
            spd[20] = 0x00;
            spd[21] = 0x7F;         // CL 15 to 21
            spd[24] = 105;          // tAA 13.125 ns
            spd[25] = 105;          // tRCD 13.125 ns ...
            spd[122] = 0x9C;        // ... less 0.100 ns: 13.025 ns
            spd[393] = 0x87;        // 1.07 V
            // Byte 396 is read in the same units as byte 18: 5 × 0.125 ns = 0.625 ns, a 1600 MHz
            // clock and 3200 transfers a second, which is the XMP speed asserted below.
            spd[396] = 5;
            spd[398] = 0xC0;        // XMP: CL 21 and 22
            spd[401] = 105;
            spd[402] = 105;
            Profiles profiles = new Profiles(spd);

            Assert.Equal(new[] { 15, 16, 17, 18, 19, 20, 21 }, profiles.Jedec.CasLatenciesSupported);
            // The fine byte brings tRCD to 13.025 ns, and 13.025 ÷ 0.625 = 20.84, which must come
            // out as 21 clocks.
            Assert.Equal(21, profiles.Jedec.RasToCasDelay.Last());
            Assert.Equal(new[] { 21, 22 }, profiles.XmpCertified.CasLatenciesSupported);
            Assert.Equal(3200, profiles.XmpCertified.MemorySpeed);
        }

        [Fact]
        public void ToggleReadsBackWhatWasSet()
        {
            // The using block disposes the control after both reads.
            using (ucToggle toggle = new ucToggle())
            {
                toggle.Value = true;
                Assert.True(toggle.Value);
                toggle.Value = false;
                Assert.False(toggle.Value);
            }
        }

        [Fact]
        public void HostingProcessEntryWaitsOnlyWhenTheHostSetItsHandles()
        {
            // Neither handle is set yet, so Main must return without waiting.
            EntryPoint.Main();

            Synchronize.HostingProcessInitialized = new ManualResetEvent(false);
            // StartRunningUsersAssembly starts signalled, so Main cannot block on it, and Main
            // must signal HostingProcessInitialized itself.
            Synchronize.StartRunningUsersAssembly = new ManualResetEvent(true);
            EntryPoint.Main();
            Assert.True(Synchronize.HostingProcessInitialized.WaitOne(0));
            // Clearing both handles restores the unset state for other tests.
            Synchronize.HostingProcessInitialized = Synchronize.StartRunningUsersAssembly = null;
        }
    }
}
