/*
 * Shows one ucTemperature control for each temperature module of the given motherboard in a flow
 * panel, and keeps those controls in step with the application settings. The constructor builds
 * the designer controls first, then the per-module controls, then applies the saved log flag and
 * update rate. While the form is loaded it listens for settings changes to switch the unit, the
 * log checkbox or the rate, and Activated/Deactivate switch UI updates on and off for every
 * control. The log buttons open or delete HistoryLog.csv in the startup folder and are hidden
 * while logging is on.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using BraneNia.GalvaLix.Hardware;

namespace PelbeNex
{
    public class frmTemperature : Form
    {
        private Motherboard motherboard;
        /// <summary>
        /// One entry per element of motherboard.TemperatureModules, in the same order.
        /// </summary>
        private ucTemperature[] temperature;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.FlowLayoutPanel pnlTemp;
        private System.Windows.Forms.Panel pnlTop;
        private RoundedPanel rpOuter;
        private RoundedPanel rpInner;
        private JalrevelCheckBox chkLog;
        private JalrevelButton cmdDeleteLogFile;
        private JalrevelButton cmdOpenLogFile;

        /// <summary>
        /// Creates an instance of the form.
        /// </summary>
        /// <param name="motherboard">The motherboard to which temperature sensors are connected.</param>
        public frmTemperature(Motherboard motherboard)
        {
            this.motherboard = motherboard;
            // Elements stay null until InitializeManualComponents runs. That call must follow
            // InitializeComponent, because it adds the controls to pnlTemp.
            this.temperature = new ucTemperature[motherboard.TemperatureModules.Count];
            InitializeComponent();
            InitializeManualComponents();

            // Checked starts false, so CheckedChanged fires here only when the saved flag is true.
            // The handler then sets the button visibility and caption.
            this.chkLog.Checked = Properties.Settings.Default.LogTempToFile;
            // The setting is in seconds and the controls take milliseconds, so a setting of 1.5
            // gives 1500. The cast drops any fraction of a millisecond.
            SetTemperatureUpdateRate((int)(Properties.Settings.Default.TemperatureUpdateRate * 1000));

            this.rpInner.BackColor = Program.BackgroundColor;
        }

        private void InitializeManualComponents()
        {
            this.SuspendLayout();

            for (int i = 0; i < temperature.Length; ++i)
            {
                // Any unit text containing "Celsius" selects Celsius, and every other value falls
                // to TemperatureUnit.Farenheight.
                if (Properties.Settings.Default.TemperatureUnit.Contains("Celsius"))
                {
                    this.temperature[i] = new ucTemperature(motherboard.TemperatureModules[i], TemperatureUnit.Celsius);
                }
                else
                {
                    this.temperature[i] = new ucTemperature(motherboard.TemperatureModules[i], TemperatureUnit.Farenheight);
                }

                this.temperature[i].TabStop = false;
            }

            // AddRange keeps the array order, which is the order the flow panel lays the controls
            // out in.
            this.pnlTemp.Controls.AddRange(this.temperature);

            this.ResumeLayout(false);
        }

        private void frmTemperature_Load(object sender, EventArgs e)
        {
            // Subscribed on Load and removed on FormClosed, so the shared settings object stops
            // calling into a closed form.
            Properties.Settings.Default.PropertyChanged += Default_PropertyChanged;
        }

        private void frmTemperature_FormClosed(object sender, FormClosedEventArgs e)
        {
            Properties.Settings.Default.PropertyChanged -= Default_PropertyChanged;
        }

        private void Default_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "TemperatureUnit")
            {
                if (Properties.Settings.Default.TemperatureUnit.Contains("Celsius"))
                {
                    for (int i = 0; i < temperature.Length; ++i)
                    {
                        temperature[i].TemperatureUnit = TemperatureUnit.Celsius;
                    }
                }
                else
                {
                    for (int i = 0; i < temperature.Length; ++i)
                    {
                        temperature[i].TemperatureUnit = TemperatureUnit.Farenheight;
                    }
                }
            }
            else if (e.PropertyName == "LogTempToFile")
            {
                // Checked changes only when the value differs, so the write-back in
                // chkLog_CheckedChanged does not start a loop.
                this.chkLog.Checked = Properties.Settings.Default.LogTempToFile;
            }
            else if (e.PropertyName == "TemperatureUpdateRate")
            {
                SetTemperatureUpdateRate((int)(Properties.Settings.Default.TemperatureUpdateRate * 1000));
            }
        }

        private void chkLog_CheckedChanged(object sender, EventArgs e)
        {
            Properties.Settings.Default.LogTempToFile = this.chkLog.Checked;
            // The open and delete buttons are shown only while logging is off.
            this.cmdOpenLogFile.Visible = !this.chkLog.Checked;
            this.cmdDeleteLogFile.Visible = !this.chkLog.Checked;
            if (this.chkLog.Checked)
            {
                this.chkLog.Text = "Turn OFF History Log File";
            }
            else
            {
                this.chkLog.Text = "Turn ON History Log File";
            }
        }

        private void frmTemperature_Deactivate(object sender, EventArgs e)
        {
            foreach (ucTemperature temp in this.temperature)
            {
                // Stops each control refreshing its display while the form is not the active
                // window.
                temp.UpdateUi = false;
            }
        }

        private void frmTemperature_Activated(object sender, EventArgs e)
        {
            foreach (ucTemperature temp in this.temperature)
            {
                temp.UpdateUi = true;
            }
        }

        private void cmdOpenLogFile_Click(object sender, EventArgs e)
        {
            try
            {
                // Opens the file with its associated program. A missing file or a missing
                // association ends in the message box.
                Process.Start(Application.StartupPath + "\\HistoryLog.csv");
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Application.ProductName);
            }

        }

        private void cmdDeleteLogFile_Click(object sender, EventArgs e)
        {
            try
            {
                // File.Delete does not throw when the file is absent, so the success message also
                // appears when there was nothing to delete.
                File.Delete(Application.StartupPath + "\\HistoryLog.csv");
                MessageBox.Show("File successfully deleted : " + Application.StartupPath + "\\HistoryLog.csv", Application.ProductName);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error Deleting File : " + ex.Message, Application.ProductName);
            }

        }

        /// <summary>
        /// Pushes the same interval to every module control. It needs the array filled, which the
        /// constructor ensures before its first call.
        /// </summary>
        private void SetTemperatureUpdateRate(int milliseconds)
        {
            foreach (ucTemperature t in this.temperature)
            {
                t.UpdateRate = milliseconds;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// pnlTop is docked at the top with the three log controls, and pnlTemp fills the rest. The
        /// form-level Activated, Deactivate, Load and FormClosed handlers are wired here.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmTemperature));
            this.rpOuter = new PelbeNex.RoundedPanel();
            this.rpInner = new PelbeNex.RoundedPanel();
            this.pnlTemp = new System.Windows.Forms.FlowLayoutPanel();
            this.pnlTop = new System.Windows.Forms.Panel();
            this.chkLog = new JalrevelCheckBox(this.components);
            this.cmdDeleteLogFile = new JalrevelButton(this.components);
            this.cmdOpenLogFile = new JalrevelButton(this.components);
            this.rpOuter.SuspendLayout();
            this.rpInner.SuspendLayout();
            this.pnlTop.SuspendLayout();
            this.SuspendLayout();
            // 
            // rpOuter
            // 
            this.rpOuter.ArcSize = 15;
            this.rpOuter.BackColor = System.Drawing.Color.White;
            this.rpOuter.BorderThickness = 3;
            this.rpOuter.Controls.Add(this.rpInner);
            this.rpOuter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rpOuter.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(126)))), ((int)(((byte)(126)))), ((int)(((byte)(126)))));
            this.rpOuter.Location = new System.Drawing.Point(0, 0);
            this.rpOuter.Name = "rpOuter";
            this.rpOuter.Padding = new System.Windows.Forms.Padding(5);
            this.rpOuter.Size = new System.Drawing.Size(697, 467);
            this.rpOuter.TabIndex = 5;
            this.rpOuter.Text = "roundedPanel1";
            // 
            // rpInner
            // 
            this.rpInner.ArcSize = 12;
            this.rpInner.BorderThickness = 1;
            this.rpInner.Controls.Add(this.pnlTemp);
            this.rpInner.Controls.Add(this.pnlTop);
            this.rpInner.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rpInner.ForeColor = System.Drawing.Color.White;
            this.rpInner.Location = new System.Drawing.Point(5, 5);
            this.rpInner.Name = "rpInner";
            this.rpInner.Padding = new System.Windows.Forms.Padding(3);
            this.rpInner.Size = new System.Drawing.Size(687, 457);
            this.rpInner.TabIndex = 0;
            this.rpInner.Text = "roundedPanel2";
            // 
            // pnlTemp
            // 
            this.pnlTemp.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlTemp.ForeColor = System.Drawing.Color.Black;
            this.pnlTemp.Location = new System.Drawing.Point(3, 45);
            this.pnlTemp.Name = "pnlTemp";
            this.pnlTemp.Size = new System.Drawing.Size(681, 409);
            this.pnlTemp.TabIndex = 9;
            // 
            // pnlTop
            // 
            this.pnlTop.Controls.Add(this.chkLog);
            this.pnlTop.Controls.Add(this.cmdDeleteLogFile);
            this.pnlTop.Controls.Add(this.cmdOpenLogFile);
            this.pnlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlTop.ForeColor = System.Drawing.Color.Black;
            this.pnlTop.Location = new System.Drawing.Point(3, 3);
            this.pnlTop.Name = "pnlTop";
            this.pnlTop.Size = new System.Drawing.Size(681, 42);
            this.pnlTop.TabIndex = 8;
            // 
            // chkLog
            // 
            this.chkLog.Appearance = System.Windows.Forms.Appearance.Button;
            this.chkLog.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("chkLog.BackgroundImage")));
            this.chkLog.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.chkLog.FlatAppearance.BorderSize = 0;
            this.chkLog.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.chkLog.ForeColor = System.Drawing.Color.White;
            this.chkLog.Location = new System.Drawing.Point(3, 3);
            this.chkLog.Name = "chkLog";
            this.chkLog.Size = new System.Drawing.Size(80, 36);
            this.chkLog.TabIndex = 6;
            this.chkLog.Text = "Turn ON History Log File";
            this.chkLog.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.chkLog.UseVisualStyleBackColor = true;
            this.chkLog.CheckedChanged += new System.EventHandler(this.chkLog_CheckedChanged);
            // 
            // cmdDeleteLogFile
            // 
            this.cmdDeleteLogFile.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("cmdDeleteLogFile.BackgroundImage")));
            this.cmdDeleteLogFile.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.cmdDeleteLogFile.FlatAppearance.BorderSize = 0;
            this.cmdDeleteLogFile.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cmdDeleteLogFile.ForeColor = System.Drawing.Color.White;
            this.cmdDeleteLogFile.Location = new System.Drawing.Point(175, 3);
            this.cmdDeleteLogFile.Name = "cmdDeleteLogFile";
            this.cmdDeleteLogFile.Size = new System.Drawing.Size(80, 36);
            this.cmdDeleteLogFile.TabIndex = 8;
            this.cmdDeleteLogFile.Text = "Delete Log File";
            this.cmdDeleteLogFile.UseVisualStyleBackColor = true;
            this.cmdDeleteLogFile.Click += new System.EventHandler(this.cmdDeleteLogFile_Click);
            // 
            // cmdOpenLogFile
            // 
            this.cmdOpenLogFile.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("cmdOpenLogFile.BackgroundImage")));
            this.cmdOpenLogFile.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.cmdOpenLogFile.FlatAppearance.BorderSize = 0;
            this.cmdOpenLogFile.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cmdOpenLogFile.ForeColor = System.Drawing.Color.White;
            this.cmdOpenLogFile.Location = new System.Drawing.Point(89, 3);
            this.cmdOpenLogFile.Name = "cmdOpenLogFile";
            this.cmdOpenLogFile.Size = new System.Drawing.Size(80, 36);
            this.cmdOpenLogFile.TabIndex = 7;
            this.cmdOpenLogFile.Text = "Open Log File";
            this.cmdOpenLogFile.UseVisualStyleBackColor = true;
            this.cmdOpenLogFile.Click += new System.EventHandler(this.cmdOpenLogFile_Click);
            // 
            // frmTemperature
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(697, 467);
            this.Controls.Add(this.rpOuter);
            this.ForeColor = System.Drawing.Color.Black;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frmTemperature";
            this.Text = "SPD PelbeNex Temperature Monitor";
            this.Activated += new System.EventHandler(this.frmTemperature_Activated);
            this.Deactivate += new System.EventHandler(this.frmTemperature_Deactivate);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.frmTemperature_FormClosed);
            this.Load += new System.EventHandler(this.frmTemperature_Load);
            this.rpOuter.ResumeLayout(false);
            this.rpInner.ResumeLayout(false);
            this.pnlTop.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
