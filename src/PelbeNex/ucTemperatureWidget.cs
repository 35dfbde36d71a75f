using System.Drawing;
using System.Windows.Forms;
using BraneNia.GalvaLix.Hardware;
using PelbeNex.Properties;

namespace PelbeNex
{
    /// <summary>
    /// The compact, one-line ucTemperature of the temperature widget, read at the
    /// TemperatureUpdateRate setting.
    /// </summary>
    public class ucTemperatureWidget : ucTemperature
    {
        public ucTemperatureWidget(Module module, TemperatureUnit temperatureUnit)
            : base(module, temperatureUnit)
        {
            this.Size = new Size(150, 24);
            this.lblModule.Dock = DockStyle.Left;
            this.lblModule.Width = 60;
            this.lblTemperature.Font = new Font("Arial", 10F, FontStyle.Bold);
            this.UpdateRate = (int)(Settings.Default.TemperatureUpdateRate * 1000);
        }
    }
}
