/*
 * A TrackBar limited to positions 0 and 1 and exposed as a bool. Value hides the base integer
 * property: any nonzero position reads as true, and true is written as 1.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace PelbeNex
{
    public class ucToggle : TrackBar
    {
        private IContainer components;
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
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // ucToggle
            // 
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Size = new System.Drawing.Size(80, 45);
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);

        }

        public ucToggle()
        {
            InitializeComponent();
            // The 0–1 range is set after InitializeComponent so that it replaces the TrackBar
            // defaults.
            Minimum = 0;
            Maximum = 1;
        }

        /// <summary>
        /// This property hides TrackBar.Value rather than overriding it, so code that holds the
        /// control as a TrackBar still reads and writes the integer.
        /// </summary>
        public bool Value
        {
            get
            {
                if (base.Value == 0)
                    return false;
                else
                    return true;
            }
            set
            {
                base.Value = value ? 1 : 0;
            }
        }
    }
}
