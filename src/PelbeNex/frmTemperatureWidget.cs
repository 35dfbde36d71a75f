/*
 * A topmost, semi-transparent tool window that stacks one ucTemperatureWidget per hardware module
 * in a flow panel and sizes itself to fit them. The unit, opacity and location come from
 * application settings. While the form is open it listens to Settings.Default.PropertyChanged to
 * update the unit and opacity. On closing it saves its position and, when the user closed it,
 * clears ShowTemperatureWidget. Maximize commands are dropped in WndProc.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using PelbeNex.Properties;

namespace PelbeNex
{
    public class frmTemperatureWidget : Form
    {
        private static int WM_SYSCOMMAND = 0x0112;
        private static int SC_MAXIMIZE = 0xF030;

        private const int MIN_CELSIUS_TEMP = 10;
        private const int MAX_CELSIUS_TEMP = 90;
        private const int MIN_FARENHEIGHT_TEMP = 50;
        private const int MAX_FARENHEIGHT_TEMP = 194;

        Container components;
        FlowLayoutPanel pnlTemperature;
        List<BraneNia.GalvaLix.Hardware.Module> tempModules;
        ucTemperatureWidget[] temperature;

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
            this.pnlTemperature = new System.Windows.Forms.FlowLayoutPanel();
            this.SuspendLayout();
            // 
            // pnlTemperature
            // 
            this.pnlTemperature.BackColor = System.Drawing.SystemColors.Window;
            this.pnlTemperature.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlTemperature.Location = new System.Drawing.Point(0, 0);
            this.pnlTemperature.Name = "pnlTemperature";
            this.pnlTemperature.Size = new System.Drawing.Size(310, 172);
            this.pnlTemperature.TabIndex = 0;
            // 
            // frmTemperatureWidget
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(216)))), ((int)(((byte)(216)))), ((int)(((byte)(216)))));
            this.ClientSize = new System.Drawing.Size(310, 172);
            this.Controls.Add(this.pnlTemperature);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "frmTemperatureWidget";
            this.Opacity = 0.5D;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Temperature Modules";
            this.TopMost = true;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmTemperatureWidget_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.frmTemperatureWidget_FormClosed);
            this.Load += new System.EventHandler(this.frmTemperatureWidget_Load);
            this.ResumeLayout(false);

        }

        public frmTemperatureWidget(List<BraneNia.GalvaLix.Hardware.Module> tempModules)
        {
            // With no modules the form closes before InitializeComponent runs, so tempModules,
            // temperature and the child controls are never created.
            if (tempModules.Count == 0)
            {
                this.Close();
                return;
            }

            this.tempModules = tempModules;
            // The array is sized here and filled in InitializeManualComponents, which must run
            // after InitializeComponent because it adds the widgets to pnlTemperature.
            temperature = new ucTemperatureWidget[tempModules.Count];

            InitializeComponent();
            InitializeManualComponents();
            this.BackColor = Program.BackgroundColor;
        }

        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_SYSCOMMAND)
            {
                // The low four bits of a system command's WParam are masked off before comparing
                // with SC_MAXIMIZE, and a match returns without calling the base, so the form
                // never maximizes.
                if ((m.WParam.ToInt32() & 0xFFF0) == SC_MAXIMIZE)
                    return;
            }

            base.WndProc(ref m);
        }

        private void InitializeManualComponents()
        {
            this.SuspendLayout();
            int i;
            for (i = 0; i < temperature.Length; i++)
            {
                // Any unit setting that contains "Celsius" selects Celsius; every other value
                // selects Farenheight.
                if (Settings.Default.TemperatureUnit.Contains("Celsius"))
                {
                    temperature[i] = new ucTemperatureWidget(tempModules[i], TemperatureUnit.Celsius);
                }
                else
                {
                    temperature[i] = new ucTemperatureWidget(tempModules[i], TemperatureUnit.Farenheight);
                }
            }

            pnlTemperature.Controls.AddRange(temperature);
            // After the loop, i equals temperature.Length, so i - 1 is the last widget. The width
            // comes from that widget and the height from its bottom edge, plus the panel margins.
            // The constructor guarantees at least one widget.
            ClientSize = new System.Drawing.Size(temperature[i - 1].Width + pnlTemperature.Margin.Left + pnlTemperature.Margin.Right,
                temperature[i - 1].Top + temperature[i - 1].Height + pnlTemperature.Margin.Top + pnlTemperature.Margin.Bottom);
            this.ResumeLayout(false);
        }

        private void frmTemperatureWidget_Load(object sender, EventArgs e)
        {
            // The transparency setting is a percentage subtracted from 100, so 30 gives an opacity
            // of 0.7.
            Opacity = ((double)(100 - Settings.Default.TemperatureWidgetTransparency)) / 100;
            Location = Settings.Default.TemperatureWidgetLocation;
            // This subscription to the shared settings object is removed in FormClosed, so a
            // closed form stops receiving setting changes.
            Settings.Default.PropertyChanged += Default_PropertyChanged;
        }

        private void frmTemperatureWidget_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Only a close by the user turns the widget off; the location is saved for every close
            // reason.
            if (e.CloseReason == CloseReason.UserClosing)
                Settings.Default.ShowTemperatureWidget = false;
            Settings.Default.TemperatureWidgetLocation = Location;
        }

        private void frmTemperatureWidget_FormClosed(object sender, FormClosedEventArgs e)
        {
            Settings.Default.PropertyChanged -= Default_PropertyChanged;
        }

        private void Default_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "TemperatureUnit")
            {
                if (Settings.Default.TemperatureUnit.Contains("Celsius"))
                {
                    foreach (var widget in temperature)
                    {
                        widget.TemperatureUnit = TemperatureUnit.Celsius;
                    }
                }
                else
                {
                    foreach (var widget in temperature)
                    {
                        widget.TemperatureUnit = TemperatureUnit.Farenheight;
                    }
                }
            }
            else if (e.PropertyName == "TemperatureWidgetTransparency")
            {
                try
                {
                    // Invoke runs SetTransparency on the form's thread; any exception, for example
                    // when the form's handle no longer exists, is ignored.
                    this.Invoke(new VoidDelegate(SetTransparency));
                }
                catch (Exception)
                { }
            }
        }

        private void SetTransparency()
        {
            try
            {
                this.Opacity = ((double)(100 - Settings.Default.TemperatureWidgetTransparency)) / 100;
            }
            catch (Exception)
            { }
        }
    }
}
