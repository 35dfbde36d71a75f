/*
 * Checks temperature reading and the actions built on it. These are the reading control's unit and
 * refresh switch, reads after a failed or hung SMBus transfer, the CSV history log, the warning
 * and alarm actions, the shutdown command and the widget. Most tests use the modules after
 * Skip(1), which are slots 1 and 3, reading 45.5 and 38.25 degrees Celsius. The unit and
 * thresholds live on the shared Settings.Default, so each test sets the values it depends on
 * first.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BraneNia.GalvaLix.Hardware;
using BraneNia.GalvaLix.Hardware.SmBus;
using PelbeNex.Properties;
using Xunit;

namespace PelbeNex.Tests
{
    public class TemperatureTests
    {
        [Fact]
        public void ReadingIsShownInTheChosenUnitWhileUpdateUiIsOn()
        {
            string path = TestMachine.Use(TestMachine.Standard);
            Motherboard motherboard = new Motherboard();
            using (ucTemperature temperature = new ucTemperature(motherboard.Modules[1], TemperatureUnit.Celsius))
            {
                Label reading = TestMachine.Find<Label>(temperature, "lblTemperature");
                Assert.Equal("Slot 1", TestMachine.Find<Label>(temperature, "lblModule").Text);
                Assert.Equal("45.5 \u00B0C", reading.Text);
                // 45.5 × 9 / 5 + 32 = 113.9, shown with one decimal.
                temperature.TemperatureUnit = TemperatureUnit.Farenheight;
                Assert.Equal("113.9 \u00B0F", reading.Text);

                temperature.UpdateUi = false;
                temperature.UpdateRate = 50;
                File.WriteAllText(path, File.ReadAllText(path).Replace("slot 1 temperature 45.5", "slot 1 temperature 50"));
                // Pumping messages for 300 ms lets several 50 ms ticks pass, and the label must
                // keep its old value while UpdateUi is off.
                TestMachine.PumpUntil(() => false, 300);
                Assert.Equal("113.9 \u00B0F", reading.Text);
                temperature.UpdateUi = true;
                // Turning UpdateUi back on refreshes at once, and 50 °C is 122.0 °F.
                Assert.Equal("122.0 \u00B0F", reading.Text);
            }
        }

        [Fact]
        public void TemperatureIsReadAfterAFailedOrHungTransfer()
        {
            // NVIDIA: the empty slot leaves NACK set, which the next read waits out first.
            TestMachine.Use(TestMachine.Standard.Replace("chipset 8086 0150", "chipset 10DE 0369"));
            Motherboard motherboard = new Motherboard();
            // The empty slot's SPD byte comes back as 0xFF.
            Assert.Equal(0xFF, motherboard.GetSPDByte(2, ModuleFunction.EPROM, 0));
            Assert.Equal(45.5m, motherboard.GetModuleTemperature(1));

            // Intel: the host stays busy until the read resets it. 45.5 degrees is 0x2D8
            // sixteenths, sent high byte first.
            TestMachine.Use(TestMachine.Standard + "\nsmbus hung\n");
            OpenLibSys.Ols ols = new OpenLibSys.Ols();
            // The host's base is read from PCI configuration offset 0x20 of bus 0, device 31,
            // function 3. Subtracting 1 drops the low bit that marks an I/O-space address.
            IntelSmBus smBus = new IntelSmBus(ols, (ushort)(ols.ReadPciConfigDword(ols.PciBusDevFunc(0, 31, 3), 0x20) - 1));
            // 45.5 × 16 = 728 = 0x02D8. The first byte sent, 0x02, lands in the low half of the
            // returned word and 0xD8 in the high half, giving 0xD802.
            Assert.Equal(0xD802, smBus.ReadModuleWord(1, ModuleFunction.Temperature, 5));
        }

        [Fact]
        public void HistoryLogGetsALineForEachModule()
        {
            TestMachine.Use(TestMachine.Standard);
            Motherboard motherboard = new Motherboard();
            string log = Application.StartupPath + "\\HistoryLog.csv";
            File.Delete(log);
            Settings.Default.TemperatureUnit = "Celsius";
            using (frmMain main = new frmMain(motherboard))
            {
                // The log gets one CSV line per module, in list order, holding a timestamp, the
                // module name and the reading in the chosen unit.
                main.LogTemperatures(motherboard.Modules.Skip(1).ToList());
            }
            string[] lines = File.ReadAllLines(log);
            Assert.Matches("^\\d{4}-\\d\\d-\\d\\d \\d\\d:\\d\\d:\\d\\d,Slot 1,45\\.5 \u00B0C$", lines[0]);
            // 38.25 is written with one decimal as 38.3.
            Assert.EndsWith(",Slot 3,38.3 \u00B0C", lines[1]);
            File.Delete(log);
        }

        [Fact]
        public void WarningAndAlarmActionsRunAtTheirThresholds()
        {
            TestMachine.Use(TestMachine.Standard);
            Motherboard motherboard = new Motherboard();
            List<Module> modules = motherboard.Modules.Skip(1).ToList();
            Settings.Default.TemperatureUnit = "Celsius";
            Settings.Default.WarningTemperatureAction = Program.ACTION_BALLOON_TIP;
            Settings.Default.AlarmTemperatureAction = Program.ACTION_FLASH_LIGHTS;
            using (frmMain main = new frmMain(motherboard))
            {
                NotifyIcon tray = (NotifyIcon)TestMachine.Field(main, "niTray");

                // 45.5 reaches the alarm: the tracer module's running and activity lights invert.
                Settings.Default.WarningTemperature = 40;
                Settings.Default.AlarmTemperature = 45;
                main.CheckTemperatures(modules);
                // The flash action XORs the configuration with 0x3C, so 0xAA becomes 0x96. The
                // alarm does not also raise the warning's balloon tip.
                Assert.Equal(0xAA ^ 0x3C, motherboard.ProgrammableTracerModules[0].LightConfiguration.Configuration);
                Assert.Equal("", tray.BalloonTipText);

                // Under the alarm, at the warning: the balloon tip names the module.
                Settings.Default.AlarmTemperature = 50;
                // Only slot 1 is at or over 40, since slot 3 reads 38.25.
                main.CheckTemperatures(modules);
                Assert.Equal("Slot 1: 45.5 \u00B0C", tray.BalloonTipText);

                // Thresholds are in the unit shown: 45.5 C is 113.9 F, over an alarm of 112.
                Settings.Default.TemperatureUnit = "";
                Settings.Default.AlarmTemperature = 112;
                main.CheckTemperatures(modules);
                // Running the flash action again inverts the same bits, so the configuration
                // returns to 0xAA.
                Assert.Equal(0xAA, motherboard.ProgrammableTracerModules[0].LightConfiguration.Configuration);
            }
            Settings.Default.TemperatureUnit = "Celsius";
        }

        [Fact]
        public void ShutdownActionRunsTheShutdownCommand()
        {
            TestMachine.Use(TestMachine.Standard);
            Motherboard motherboard = new Motherboard();
            string path = Environment.GetEnvironmentVariable("PATH");
            string log = Path.Combine(Path.GetTempPath(), "pelbenex-shutdown.log");
            File.Delete(log);
            Settings.Default.TemperatureUnit = "Celsius";
            Settings.Default.WarningTemperature = 40;
            Settings.Default.AlarmTemperature = 45;
            Settings.Default.AlarmTemperatureAction = Program.ACTION_SHUTDOWN_COMPUTER;
            try
            {
                // Only the stand-in script can be found.
                Environment.SetEnvironmentVariable("PATH", TestMachine.Stubs());
                // The test expects the command's arguments in the file named by SHUTDOWN_LOG.
                Environment.SetEnvironmentVariable("SHUTDOWN_LOG", log);
                using (frmMain main = new frmMain(motherboard))
                {
                    // Slot 1's 45.5 reaches the alarm of 45, which starts the shutdown action.
                    main.CheckTemperatures(new List<Module> { motherboard.Modules[1] });
                }
                Stopwatch watch = Stopwatch.StartNew();
                // The command runs in its own process, so the test polls for the log for up to 5
                // seconds.
                while (!File.Exists(log) && watch.ElapsedMilliseconds < 5000)
                    System.Threading.Thread.Sleep(20);
                Assert.Equal("/s /t 0", File.ReadAllText(log).Trim());
            }
            finally
            {
                Environment.SetEnvironmentVariable("PATH", path);
                // Setting the action back to none keeps a later alarm in another test from running
                // the shutdown.
                Settings.Default.AlarmTemperatureAction = Program.ACTION_NONE;
            }
        }

        [Fact]
        public void WidgetShowsTheModulesAndAUserCloseTurnsItOff()
        {
            TestMachine.Use(TestMachine.Standard);
            Motherboard motherboard = new Motherboard();
            Settings.Default.TemperatureUnit = "Celsius";
            Settings.Default.TemperatureWidgetTransparency = 30;
            Settings.Default.ShowTemperatureWidget = true;
            using (frmTemperatureWidget widget = new frmTemperatureWidget(motherboard.Modules.Skip(1).ToList()))
            {
                widget.Show();
                // Opacity is 1 − transparency / 100, so 30 gives 0.7, compared to two decimal
                // places.
                Assert.Equal(0.7, widget.Opacity, 2);
                Assert.Equal(new[] { "45.5 \u00B0C", "38.3 \u00B0C" },
                    TestMachine.FindAll<ucTemperatureWidget>(widget).Select(reading => TestMachine.Find<Label>(reading, "lblTemperature").Text));

                Settings.Default.TemperatureWidgetTransparency = 50;
                // A change of the setting reaches the open widget without reopening it, and 50
                // gives 0.5.
                Assert.Equal(0.5, widget.Opacity, 2);
                widget.Close();
            }
            Assert.False(Settings.Default.ShowTemperatureWidget);
        }
    }
}
