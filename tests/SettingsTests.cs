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
            TestMachine.Use(TestMachine.Standard);
            Settings.Default.TemperatureUnit = "Celsius";
            Settings.Default.WarningTemperature = 60;
            Settings.Default.AlarmTemperature = 80;
            Settings.Default.LogTempToFile = false;
            using (frmTemperature temperature = new frmTemperature(new Motherboard()))
            using (frmSettings settings = new frmSettings())
            {
                temperature.Show();
                settings.Show();
                NumericUpDown warning = TestMachine.Find<NumericUpDown>(settings, "nudTempWarning");
                NumericUpDown alarm = TestMachine.Find<NumericUpDown>(settings, "nudTempAlarm");
                Assert.Equal(79, warning.Maximum);
                Assert.Equal(61, alarm.Minimum);

                warning.Value = 70;
                Assert.Equal(70, Settings.Default.WarningTemperature);
                Assert.Equal(71, alarm.Minimum);

                TestMachine.Find<ComboBox>(settings, "cboTempAlarmAction").SelectedItem = Program.ACTION_SHUTDOWN_COMPUTER;
                Assert.Equal(Program.ACTION_SHUTDOWN_COMPUTER, Settings.Default.AlarmTemperatureAction);

                // The temperature screen's log button follows the settings screen's.
                TestMachine.Find<CheckBox>(settings, "chkLog").Checked = true;
                Assert.True(Settings.Default.LogTempToFile);
                Assert.True(TestMachine.Find<CheckBox>(temperature, "chkLog").Checked);
                TestMachine.Find<CheckBox>(settings, "chkLog").Checked = false;

                // Another unit converts both thresholds: 70 and 80 Celsius are 158 and 176 Fahrenheit.
                TestMachine.Find<ComboBox>(settings, "cboTempUnit").SelectedIndex = 1;
                Assert.Equal(158, Settings.Default.WarningTemperature);
                Assert.Equal(176, Settings.Default.AlarmTemperature);
                settings.Close();
                temperature.Close();
            }

            Settings.Default.Save();
            Settings.Default.Reload();
            Assert.Equal(Program.ACTION_SHUTDOWN_COMPUTER, Settings.Default.AlarmTemperatureAction);
            Assert.Equal(158, Settings.Default.WarningTemperature);
            Settings.Default.Reset();
        }
    }
}
