/*
 * Draws each list entry itself. A selected entry gets a horizontal dark-to-light highlight
 * gradient with white text, and any other entry gets the control's own colours. The base handler
 * runs afterwards for every call.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace PelbeNex
{
    /// <summary>
    /// Combo box that draws its own items (the designers set DrawMode to OwnerDrawFixed), the
    /// selected one in the highlight gradient of the program's lists.
    /// </summary>
    public class JalrevelComboBox : ComboBox
    {
        public JalrevelComboBox(IContainer container)
        {
            container.Add(this);
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            // An index of -1 means there is no entry to paint, so only the base call runs.
            if (e.Index >= 0)
            {
                Brush background, text;
                // State holds flags, so the Selected bit is masked out of it.
                if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
                {
                    background = new LinearGradientBrush(e.Bounds, Program.HilightColorDark, Program.HilightColorLight, LinearGradientMode.Horizontal);
                    text = new SolidBrush(Color.White);
                }
                else
                {
                    background = new SolidBrush(this.BackColor);
                    text = new SolidBrush(this.ForeColor);
                }

                e.Graphics.FillRectangle(background, e.Bounds);
                e.Graphics.DrawString(this.GetItemText(this.Items[e.Index]), this.Font, text, e.Bounds);
                // New brushes are made on every draw and disposed here, so they do not pile up.
                background.Dispose();
                text.Dispose();
            }
            // The base handler raises the DrawItem event, so handlers attached to it still run.
            base.OnDrawItem(e);
        }
    }
}
