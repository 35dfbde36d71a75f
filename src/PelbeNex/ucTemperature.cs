/*
 * Shows one module's name and temperature, reading the module when constructed and then at every
 * tick of its own timer. The reading is kept in Celsius and converted only when painted, so
 * changing the unit repaints at once without a new reading. While UpdateUi is false the readings
 * still refresh but the label keeps its last text; turning it back on paints the latest value.
 * Convert and Format are static and used by the main window too.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BraneNia.GalvaLix.Hardware;

namespace PelbeNex
{
    /// <summary>
    /// Shows one module and its temperature in the chosen unit, read again every UpdateRate
    /// milliseconds and painted only while UpdateUi is true.
    /// </summary>
    public class ucTemperature : UserControl
    {
        private Module module;
        private TemperatureUnit temperatureUnit;
        // The last reading, in Celsius.
        private decimal temperature;
        /// <summary>
        /// When false, ReadTemperature stores readings without touching the label.
        /// </summary>
        private bool updateUi;

        private IContainer components;
        private Timer tmrUpdate;
        protected Label lblModule;
        protected Label lblTemperature;

        public ucTemperature(Module module, TemperatureUnit temperatureUnit)
        {
            this.module = module;
            this.temperatureUnit = temperatureUnit;
            this.updateUi = true;
            InitializeComponent();
            this.lblModule.Text = module.ToString();
            // Reads at once so the label is filled before the first tick, 1000 milliseconds later
            // by default.
            ReadTemperature();
            this.tmrUpdate.Enabled = true;
        }

        public TemperatureUnit TemperatureUnit
        {
            get { return temperatureUnit; }
            set
            {
                temperatureUnit = value;
                // The stored value is Celsius, so only the text needs redrawing in the new unit.
                ShowTemperature();
            }
        }

        public bool UpdateUi
        {
            get { return updateUi; }
            set
            {
                updateUi = value;
                if (updateUi)
                {
                    // Paints the latest stored reading without waiting for the next tick.
                    ShowTemperature();
                }
            }
        }

        /// <summary>
        /// Milliseconds between two readings.
        /// </summary>
        public int UpdateRate
        {
            get { return tmrUpdate.Interval; }
            // Defaults to 1000 from InitializeComponent; ucTemperatureWidget sets it from the
            // update-rate setting.
            set { tmrUpdate.Interval = value; }
        }

        /// <summary>
        /// Celsius as it is, or Fahrenheit: Celsius x 9 / 5 + 32.
        /// </summary>
        public static decimal Convert(decimal celsius, TemperatureUnit temperatureUnit)
        {
            // 25 Celsius gives 25 x 9 / 5 + 32 = 77; decimal keeps 36.6 exact as 97.88.
            return temperatureUnit == TemperatureUnit.Celsius ? celsius : celsius * 9 / 5 + 32;
        }

        public static string Format(decimal celsius, TemperatureUnit temperatureUnit)
        {
            // One decimal place, so 97.88 is shown as "97.9 °F".
            return String.Format("{0:0.0} {1}", Convert(celsius, temperatureUnit),
                temperatureUnit == TemperatureUnit.Celsius ? "\u00B0C" : "\u00B0F");
        }

        internal void ReadTemperature()
        {
            // Read on every tick even while painting is off, so the value is current when UpdateUi
            // turns true.
            temperature = module.Temperature;
            if (updateUi)
            {
                ShowTemperature();
            }
        }

        private void ShowTemperature()
        {
            this.lblTemperature.Text = Format(temperature, temperatureUnit);
        }

        private void tmrUpdate_Tick(object sender, EventArgs e)
        {
            ReadTemperature();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.tmrUpdate = new System.Windows.Forms.Timer(this.components);
            this.lblModule = new System.Windows.Forms.Label();
            this.lblTemperature = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // tmrUpdate
            // 
            this.tmrUpdate.Interval = 1000;
            this.tmrUpdate.Tick += new System.EventHandler(this.tmrUpdate_Tick);
            // 
            // lblModule
            // 
            this.lblModule.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblModule.Name = "lblModule";
            this.lblModule.Size = new System.Drawing.Size(160, 20);
            this.lblModule.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblTemperature
            // 
            this.lblTemperature.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblTemperature.Font = new System.Drawing.Font("Arial", 20F, System.Drawing.FontStyle.Bold);
            this.lblTemperature.Name = "lblTemperature";
            this.lblTemperature.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // ucTemperature
            // 
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.lblTemperature);
            this.Controls.Add(this.lblModule);
            this.Name = "ucTemperature";
            this.Size = new System.Drawing.Size(160, 80);
            this.ResumeLayout(false);
        }
    }
}
