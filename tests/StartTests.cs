/*
 * Covers start-up. The main window must switch screens from its buttons, the splash screen must
 * close straight after it is shown, and the start must fail with the driver's status when no
 * machine description is set.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BraneNia.GalvaLix.Hardware;
using Xunit;

namespace PelbeNex.Tests
{
    public class StartTests
    {
        [Fact]
        public void MainWindowShowsEachScreenFromItsButton()
        {
            TestMachine.Use(TestMachine.Standard);
            using (frmMain main = new frmMain(new Motherboard()))
            {
                main.Show();
                // Right after Show, exactly one child form, the SPD screen, is visible, and Single
                // throws if more than one is.
                Assert.IsType<frmSpd>(TestMachine.FindAll<Form>(main).Single(screen => screen.Visible));

                foreach (var pair in new[] {
                    Tuple.Create("Temperature", typeof(frmTemperature)),
                    Tuple.Create("Lights", typeof(frmTracerLights)),
                    Tuple.Create("Settings", typeof(frmSettings)),
                    Tuple.Create("SPD", typeof(frmSpd)) })
                {
                    TestMachine.FindAll<Button>(main).Single(button => button.Text == pair.Item1).PerformClick();
                    // Each click must leave only the matching screen visible, which hides the
                    // previous one.
                    Assert.IsType(pair.Item2, TestMachine.FindAll<Form>(main).Single(screen => screen.Visible));
                }
                main.Close();
            }
        }

        [Fact]
        public void SplashClosesRightAfterItShows()
        {
            // Close comes before the splash thread has made the window.
            SplashScreen.Show();
            SplashScreen.Close();

            // The start in another test shows the same splash again once this one has gone.
            Form splash = (Form)typeof(SplashScreen).GetField("splashForm", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            while (splash.Created)
                System.Threading.Thread.Sleep(10);
        }

        [Fact]
        public void WithoutTheDriverTheStartEndsWithTheReason()
        {
            // Clearing OLS_MACHINE removes the machine description, and the library then reports
            // the driver as not loaded.
            Environment.SetEnvironmentVariable("OLS_MACHINE", null);
            Exception error = Assert.Throws<Exception>(() => Program.FindModules());
            Assert.Equal("DLL status: driver not loaded", error.Message);
        }
    }
}
