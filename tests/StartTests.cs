using System;
using System.Linq;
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
                Assert.IsType<frmSpd>(TestMachine.FindAll<Form>(main).Single(screen => screen.Visible));

                foreach (var pair in new[] {
                    Tuple.Create("Temperature", typeof(frmTemperature)),
                    Tuple.Create("Lights", typeof(frmTracerLights)),
                    Tuple.Create("Settings", typeof(frmSettings)),
                    Tuple.Create("SPD", typeof(frmSpd)) })
                {
                    TestMachine.FindAll<Button>(main).Single(button => button.Text == pair.Item1).PerformClick();
                    Assert.IsType(pair.Item2, TestMachine.FindAll<Form>(main).Single(screen => screen.Visible));
                }
                main.Close();
            }
        }

        [Fact]
        public void SplashClosesRightAfterItShows()
        {
            // The second Close comes before the splash, closed once, has its window again.
            for (int i = 0; i < 2; i++)
            {
                SplashScreen.Show();
                SplashScreen.Close();
            }
        }

        [Fact]
        public void WithoutTheDriverTheStartEndsWithTheReason()
        {
            Environment.SetEnvironmentVariable("OLS_MACHINE", null);
            Exception error = Assert.Throws<Exception>(() => Program.FindModules());
            Assert.Equal("DLL status: driver not loaded", error.Message);
        }
    }
}
