/*
 * A check box drawn as a flat, stretched button whose background image switches between two
 * resource bitmaps as Checked changes. Both bitmaps are loaded in each constructor, kept for the
 * control's lifetime and disposed with it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PelbeNex.Properties;

namespace PelbeNex
{
    public class JalrevelCheckBox : CheckBox
    {
        Bitmap inactive;
        Bitmap active;
        Container components;

        public JalrevelCheckBox()
        {
            inactive = Resources.button_inactive;
            active = Resources.button_active;
            InitializeComponent();
            this.BackgroundImage = inactive;
            this.BackgroundImageLayout = ImageLayout.Stretch;
            this.ForeColor = Color.White;
            this.FlatAppearance.BorderSize = 0;
            this.FlatStyle = FlatStyle.Flat;
            this.Appearance = Appearance.Button;
            this.AutoSize = false;
        }

        /// <summary>
        /// This constructor sets no background image or flat styling, so the control keeps the
        /// plain CheckBox look until Checked first changes and an image is assigned.
        /// </summary>
        public JalrevelCheckBox(IContainer container)
        {
            inactive = Resources.button_inactive;
            active = Resources.button_active;
            container.Add(this);
            InitializeComponent();
        }

        /// <summary>
        /// The image is swapped before the base call, so CheckedChanged handlers already see the
        /// new background.
        /// </summary>
        protected override void OnCheckedChanged(EventArgs e)
        {
            if (this.Checked)
            {
                this.BackgroundImage = active;
            }
            else
            {
                this.BackgroundImage = inactive;
            }
            base.OnCheckedChanged(e);
        }

        private void InitializeComponent()
        {
            components = new Container();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // The bitmaps are released only on explicit disposal, not during finalization.
            if (disposing)
            {
                inactive.Dispose();
                active.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
