using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PelbeNex.Properties;

namespace PelbeNex
{
    /// <summary>
    /// Flat button drawn with the program's button image, the push-button twin of
    /// JalrevelCheckBox.
    /// </summary>
    public class JalrevelButton : Button
    {
        public JalrevelButton(IContainer container)
        {
            // Adding to the container lets it dispose this control together with its other
            // components.
            container.Add(this);

            this.BackgroundImage = Resources.button_active;
            this.BackgroundImageLayout = ImageLayout.Stretch;
            this.ForeColor = Color.White;
            this.FlatAppearance.BorderSize = 0;
            this.FlatStyle = FlatStyle.Flat;
        }
    }
}
