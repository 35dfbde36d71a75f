using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using BraneNia.GalvaLix.Hardware;
using PelbeNex.Properties;
using PelbeNex.Runtime;

[assembly: InternalsVisibleTo("PelbeNex.Tests")]

namespace PelbeNex
{
    /// <summary>
    /// The start of the program, and the colours and texts that the forms share.
    /// </summary>
    public static class Program
    {
        public static readonly Color BackgroundColor = Color.FromArgb(216, 216, 216);
        public static readonly Color BorderColor = Color.FromArgb(126, 126, 126);
        public static readonly Color HilightColorDark = Color.FromArgb(0, 70, 140);
        public static readonly Color HilightColorLight = Color.FromArgb(90, 160, 230);

        public const string ACTION_NONE = "None";
        public const string ACTION_BALLOON_TIP = "Balloon Tip";
        public const string ACTION_FLASH_LIGHTS = "Flash Lights";
        public const string ACTION_SHUTDOWN_COMPUTER = "Shutdown Computer";

        public const string MODE_ON = "ON";
        public const string MODE_OFF = "OFF";

        public const string LOG_FILE_DELETED = "File successfully deleted : ";
        public const string LOG_FILE_NOT_DELETED = "Error Deleting File : ";

        /// <summary>
        /// Finds the modules behind the splash screen and runs the main window; when the driver,
        /// the chipset or the modules are missing, the message says why and the program ends.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            RuntimeInitializer.Initialize();
            Application.EnableVisualStyles();

            Motherboard motherboard;
            try
            {
                motherboard = FindModules();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Application.ProductName);
                return;
            }

            Application.Run(new frmMain(motherboard));
            // Mono saves a setting that was never assigned as empty, and an empty unit would read
            // back as Fahrenheit, so the unit is assigned its own value first.
            Settings.Default.TemperatureUnit = Settings.Default.TemperatureUnit;
            Settings.Default.Save();
        }

        internal static Motherboard FindModules()
        {
            SplashScreen.Show();
            try
            {
                SplashScreen.SetStatus("Detecting the chipset and the memory modules...");
                return new Motherboard();
            }
            finally
            {
                SplashScreen.Close();
            }
        }
    }
}
