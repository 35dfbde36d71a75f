using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using BraneNia.GalvaLix.Hardware;
using Xunit;

namespace PelbeNex.Tests
{
    public class TracerLightsTests
    {
        [Fact]
        public void LedBorderSizeResetsToItsStartValue()
        {
            using (LEDControl.LEDControl led = new LEDControl.LEDControl())
            {
                // The descriptor runs the same default-value logic the designer uses, so the test
                // checks both the serialize check and the reset.
                PropertyDescriptor borderSize = TypeDescriptor.GetProperties(led)["BorderSize"];
                Assert.False(borderSize.ShouldSerializeValue(led));
                led.BorderSize = 3;
                borderSize.ResetValue(led);
                Assert.Equal(1, led.BorderSize);
            }
        }

        [Fact]
        public void LightsScreenWritesTheModuleAndReadsItBack()
        {
            // Each Motherboard reads the description named in OLS_MACHINE, so it must be set
            // before construction.
            TestMachine.Use(TestMachine.Standard);
            Motherboard motherboard = new Motherboard();
            Module tracer = motherboard.ProgrammableTracerModules.Single();
            using (frmTracerLights lights = new frmTracerLights(motherboard))
            {
                lights.Show();
                // The labels are filled from the standard description when the form is shown.
                Assert.Equal("1500", TestMachine.Find<Label>(lights, "lblVoltage").Text);
                Assert.Equal("5", TestMachine.Find<Label>(lights, "lblRevision").Text);
                Assert.Equal("2 days", TestMachine.Find<Label>(lights, "lblUptime").Text);

                // 0xAA: pattern 1, running light 0, activity light 1, dimming on.
                TrackBar pattern = TestMachine.FindAll<TrackBar>(lights).Single(bar => bar.Maximum == 3);
                pattern.Value = 2;
                Assert.Equal(2, tracer.LightConfiguration.Pattern);

                // The activity pickers are added before the running ones.
                ucLedPicker activity = TestMachine.FindAll<ucLedPicker>(lights).First();
                activity.Led1.State = true;
                // The picker change reaches the module only once the message loop runs, so the
                // loop is pumped for up to five seconds.
                Assert.True(TestMachine.PumpUntil(() => tracer.LightConfiguration.ActivityColor0));
                Assert.False(tracer.LightConfiguration.ActivityColor1);

                TrackBar brightness = TestMachine.FindAll<TrackBar>(lights).Single(bar => bar.Maximum == 255);
                brightness.Value = 200;
                // Setting Value does not raise mouse events, so the handler that writes brightness
                // is invoked directly through reflection.
                TestMachine.Call(lights, "brightness_MouseUp", brightness, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
                Assert.Equal(200, tracer.Brightness);
                Assert.True(tracer.LightConfiguration.DimmingEnable);

                // Full brightness turns dimming off.
                brightness.Value = 255;
                TestMachine.Call(lights, "brightness_MouseUp", brightness, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
                Assert.False(tracer.LightConfiguration.DimmingEnable);
                // With the pattern still 2 and only the first activity LED on, these are the only
                // bits left once dimming is cleared.
                Assert.Equal(0x40 | 0x10 | 0x08, tracer.LightConfiguration.Configuration);
            }
        }

        [Fact]
        public void LightConfigurationPacksItsSplitPatternBits()
        {
            LightConfiguration configuration = new LightConfiguration();
            // The input sets the low bit, yet Clear reads false and the byte reads back as 0xC2,
            // so that bit is not kept from a written value.
            configuration.Configuration = 0xC3;
            Assert.Equal(3, configuration.Pattern);
            Assert.True(configuration.DimmingEnable);
            Assert.False(configuration.Clear);
            Assert.Equal(0xC2, configuration.Configuration);

            configuration.Pattern = 1;
            configuration.ActivityColor0 = true;
            configuration.RunningColor1 = true;
            configuration.Clear = true;
            Assert.Equal(0x80 | 0x10 | 0x04 | 0x02 | 0x01, configuration.Configuration);
            // Pattern must stay within 0 to 3, the same range as the pattern slider.
            Assert.Throws<System.ArgumentOutOfRangeException>(() => configuration.Pattern = 4);
        }

        [Theory]
        [InlineData(600, 0xC0000000, "3221225472 (Typical)")]
        [InlineData(600, 0xFFFFFFFF, "4294967295 (High)")]
        [InlineData(1200, 0xC0000000, "3221225472 (Low)")]
        [InlineData(172800, 0x12345678, "305419896 (Very Low)")]
        public void UsageIsRatedPerSecondOfUptime(int uptime, uint usage, string shown)
        {
            TestMachine.Use(TestMachine.Standard);
            Motherboard motherboard = new Motherboard();
            // Uptime is three bytes, high first: 600 becomes 0x00, 0x02, 0x58, and 172800, which
            // is two days, becomes 0x02, 0xA3, 0x00.
            byte[] uptimeBytes = { (byte)(uptime >> 16), (byte)(uptime >> 8), (byte)uptime };
            byte[] usageBytes = { (byte)(usage >> 24), (byte)(usage >> 16), (byte)(usage >> 8), (byte)usage };
            for (int i = 0; i < 3; i++)
                motherboard.SetSPDByte(1, ModuleFunction.EPROM, (byte)(TracerProgramArea.UptimeByte2 + i), uptimeBytes[i]);
            for (int i = 0; i < 4; i++)
                motherboard.SetSPDByte(1, ModuleFunction.EPROM, (byte)(TracerProgramArea.UsageByte3 + i), usageBytes[i]);

            using (frmTracerLights lights = new frmTracerLights(motherboard))
            {
                lights.Show();
                ListView list = TestMachine.Find<ListView>(lights);
                // Clearing and then setting the selection makes the list raise a change, so the
                // form reads the new bytes and refreshes the usage label.
                list.Items[0].Selected = false;
                list.Items[0].Selected = true;
                Assert.Equal(shown, TestMachine.Find<Label>(lights, "lblUsage").Text);
            }
        }
    }
}
