/*
 * A two-LED selector in which at most one LED is lit. Clicking an LED toggles it, and turning one
 * on switches the other off. Each state change raises ValueChanged, and each handler is started
 * asynchronously. Resizing keeps both LEDs square at the control's height and places the second
 * one.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using LEDControl;

namespace PelbeNex
{
    public class ucLedPicker : UserControl
    {
        private IContainer components;
        private LEDControl.LEDControl ledControl1;
        private LEDControl.LEDControl ledControl2;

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
            this.ledControl1 = new LEDControl.LEDControl();
            this.ledControl2 = new LEDControl.LEDControl();
            this.SuspendLayout();
            // 
            // ledControl1
            // 
            this.ledControl1.BorderSize = 1;
            this.ledControl1.LedActiveColor = System.Drawing.Color.Red;
            this.ledControl1.LedInactiveColor = System.Drawing.Color.DarkRed;
            this.ledControl1.Location = new System.Drawing.Point(0, 0);
            this.ledControl1.Name = "ledControl1";
            this.ledControl1.Size = new System.Drawing.Size(15, 15);
            this.ledControl1.TabIndex = 0;
            this.ledControl1.LedStateChanged += new System.EventHandler(this.ledControl1_LedStateChanged);
            this.ledControl1.Click += new System.EventHandler(this.ledControl1_Click);
            // 
            // ledControl2
            // 
            this.ledControl2.BorderSize = 1;
            this.ledControl2.LedActiveColor = System.Drawing.Color.Lime;
            this.ledControl2.LedColor = LEDControl.LEDColor.Custom;
            this.ledControl2.LedInactiveColor = System.Drawing.Color.DarkOrange;
            this.ledControl2.Location = new System.Drawing.Point(24, 0);
            this.ledControl2.Name = "ledControl2";
            this.ledControl2.Size = new System.Drawing.Size(15, 15);
            this.ledControl2.TabIndex = 1;
            this.ledControl2.LedStateChanged += new System.EventHandler(this.ledControl2_LedStateChanged);
            this.ledControl2.Click += new System.EventHandler(this.ledControl2_Click);
            // 
            // ucLedPicker
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.ledControl2);
            this.Controls.Add(this.ledControl1);
            this.Name = "ucLedPicker";
            this.Size = new System.Drawing.Size(40, 15);
            this.Resize += new System.EventHandler(this.ucLedPicker_Resize);
            this.ResumeLayout(false);

        }

        public ucLedPicker()
        {
            InitializeComponent();
        }

        public event EventHandler ValueChanged;

        public LEDControl.LEDControl Led1
        {
            get { return ledControl1; }
        }

        public LEDControl.LEDControl Led2
        {
            get { return ledControl2; }
        }

        private void ledControl1_Click(object sender, EventArgs e)
        {
            ledControl1.State = !ledControl1.State;
        }

        private void ledControl2_Click(object sender, EventArgs e)
        {
            ledControl2.State = !ledControl2.State;
        }

        /// <summary>
        /// With Height 15: a width of 30 or less gives Left 15, so the LEDs touch; a width of 37.5
        /// or more gives Left 22; a width of 35 gives Left 20, which aligns the second LED to the
        /// right edge.
        /// </summary>
        private void ucLedPicker_Resize(object sender, EventArgs e)
        {
            ledControl1.Size = new Size(this.Height, this.Height);
            ledControl2.Size = new Size(this.Height, this.Height);
            if (this.Width <= this.Height * 2)
            {
                ledControl2.Left = this.Height;
            }
            else if (this.Width >= this.Height * 2.5)
            {
                ledControl2.Left = (int)(this.Height * 1.5);
            }
            else
            {
                ledControl2.Left = this.Width - this.Height;
            }
        }

        private void ledControl1_LedStateChanged(object sender, EventArgs e)
        {
            if (ledControl1.State == true)
            {
                // The other LED's handler is detached while it is forced off, so that forced
                // change does not run its handler and raise a second ValueChanged.
                ledControl2.LedStateChanged -= new System.EventHandler(this.ledControl2_LedStateChanged);
                ledControl2.State = false;
                ledControl2.LedStateChanged += new System.EventHandler(this.ledControl2_LedStateChanged);
            }
            OnValueChanged();
        }

        private void ledControl2_LedStateChanged(object sender, EventArgs e)
        {
            if (ledControl2.State == true)
            {
                ledControl1.LedStateChanged -= new System.EventHandler(this.ledControl1_LedStateChanged);
                ledControl1.State = false;
                ledControl1.LedStateChanged += new System.EventHandler(this.ledControl1_LedStateChanged);
            }
            OnValueChanged();
        }

        protected void OnValueChanged()
        {
            // Copying the event to a local before the null check keeps a concurrent unsubscribe
            // from nulling it between the check and the loop.
            EventHandler local = ValueChanged;
            if (local != null)
            {
                // Each handler is started with BeginInvoke on a thread-pool thread and never
                // awaited, so handlers run off the UI thread and must marshal to touch controls.
                foreach (Delegate handler in local.GetInvocationList())
                {
                    ((EventHandler)handler).BeginInvoke(this, EventArgs.Empty, null, null);
                }
            }
        }
    }
}
