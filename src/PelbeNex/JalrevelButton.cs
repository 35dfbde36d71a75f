using System.ComponentModel;
using System.Windows.Forms;

namespace PelbeNex
{
    /// <summary>
    /// The push-button twin of JalrevelCheckBox; the designers give it the flat style and the
    /// program's button image.
    /// </summary>
    public class JalrevelButton : Button
    {
        public JalrevelButton(IContainer container)
        {
            // Adding to the container lets it dispose this control together with its other
            // components.
            container.Add(this);
        }
    }
}
