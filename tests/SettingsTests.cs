/*
 * Drives the settings screen, the main window and a full program start against the standard
 * machine, then checks what reaches Settings.Default. Each threshold bounds the other, a change of
 * unit converts both thresholds, and the log check box is shared with temperature screens,
 * including ones opened later. Values must also survive Save and Reload. Settings.Default is
 * shared by all tests, so each test first sets the values it depends on and calls Reset or Reload
 * when it is done.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BraneNia.GalvaLix.Hardware;
using PelbeNex.Properties;
using Xunit;

namespace PelbeNex.Tests
{
    public class SettingsTests
    {
        [Fact]
        public void SettingsScreenStoresEachValueWithinItsBounds()
        {
            // Fixing the unit and both thresholds first makes the bounds known: the warning
            // maximum is 80 − 1 = 79 and the alarm minimum is 60 + 1 = 61.
            TestMachine.Use(TestMachine.Standard);
            Settings.Default.TemperatureUnit = "Celsius";
            Settings.Default.WarningTemperature = 60;
            Settings.Default.AlarmTemperature = 80;
            Settings.Default.LogTempToFile = false;
            using (frmTemperature temperature = new frmTemperature(new Motherboard()))
            using (frmSettings settings = new frmSettings())
            {
                // Both screens are shown, so the temperature screen already exists when the
                // settings screen's log box changes.
                temperature.Show();
                settings.Show();
                NumericUpDown warning = TestMachine.Find<NumericUpDown>(settings, "nudTempWarning");
                NumericUpDown alarm = TestMachine.Find<NumericUpDown>(settings, "nudTempAlarm");
                Assert.Equal(79, warning.Maximum);
                Assert.Equal(61, alarm.Minimum);

                warning.Value = 70;
                Assert.Equal(70, Settings.Default.WarningTemperature);
                // Raising the warning to 70 moves the alarm's minimum to 71 straight away.
                Assert.Equal(71, alarm.Minimum);

                TestMachine.Find<ComboBox>(settings, "cboTempAlarmAction").SelectedItem = Program.ACTION_SHUTDOWN_COMPUTER;
                Assert.Equal(Program.ACTION_SHUTDOWN_COMPUTER, Settings.Default.AlarmTemperatureAction);

                // The temperature screen's log button follows the settings screen's.
                TestMachine.Find<CheckBox>(settings, "chkLog").Checked = true;
                Assert.True(Settings.Default.LogTempToFile);
                Assert.True(TestMachine.Find<CheckBox>(temperature, "chkLog").Checked);
                // Unchecking again leaves logging off before the unit is changed.
                TestMachine.Find<CheckBox>(settings, "chkLog").Checked = false;

                // Another unit converts both thresholds: 70 and 80 Celsius are 158 and 176 Fahrenheit.
                TestMachine.Find<ComboBox>(settings, "cboTempUnit").SelectedIndex = 1;
                Assert.Equal(158, Settings.Default.WarningTemperature);
                Assert.Equal(176, Settings.Default.AlarmTemperature);
                settings.Close();
                temperature.Close();
            }

            // Save followed by Reload reads the values back from storage, so the action and the
            // converted warning are shown to be persisted and not only held in memory.
            Settings.Default.Save();
            Settings.Default.Reload();
            Assert.Equal(Program.ACTION_SHUTDOWN_COMPUTER, Settings.Default.AlarmTemperatureAction);
            Assert.Equal(158, Settings.Default.WarningTemperature);
            // Reset returns the shared settings to their defaults for later tests.
            Settings.Default.Reset();
        }

        [Fact]
        public void ChangeOnOneScreenShowsOnScreensNotYetOpened()
        {
            TestMachine.Use(TestMachine.Standard);
            Settings.Default.LogTempToFile = false;
            using (frmMain main = new frmMain(new Motherboard()))
            {
                main.Show();
                // The Settings button opens frmSettings as a form found under main.
                TestMachine.FindAll<Button>(main).Single(button => button.Text == "Settings").PerformClick();
                TestMachine.Find<CheckBox>(TestMachine.FindAll<frmSettings>(main).Single(), "chkLog").Checked = true;
                // The temperature screen is only created by this click, so it must take the log
                // setting changed earlier on the settings screen.
                TestMachine.FindAll<Button>(main).Single(button => button.Text == "Temperature").PerformClick();
                Assert.True(TestMachine.Find<CheckBox>(TestMachine.FindAll<frmTemperature>(main).Single(), "chkLog").Checked);
                main.Close();
            }
            Settings.Default.Reset();
        }

        [Fact]
        public void DefaultUnitIsKeptAcrossRestarts()
        {
            // A first start: no settings file, so no setting has been assigned.
            string settings = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            // Deleting every user.config of the test assembly under LocalApplicationData and then
            // calling Reload makes Settings.Default act as on a first start.
            foreach (string file in Directory.GetFiles(settings, "user.config", SearchOption.AllDirectories).Where(file => file.Contains("PelbeNex.Tests")))
                File.Delete(file);
            Settings.Default.Reload();

            TestMachine.Use(TestMachine.Standard);
            // Application.Idle fires once Program.Main's message loop is running, so this handler
            // closes the main window and lets Main return.
            EventHandler close = (sender, e) => Application.OpenForms.OfType<frmMain>().ToList().ForEach(main => main.Close());
            Application.Idle += close;
            Program.Main();
            Application.Idle -= close;

            Settings.Default.Reload();
            // The unit is read back from storage, so Main must have saved Celsius even though the
            // test never assigned it.
            Assert.Equal("Celsius", Settings.Default.TemperatureUnit);
        }
    }
}
