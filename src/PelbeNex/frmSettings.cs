/*
 * Edits the temperature-monitoring settings in Settings.Default. The constructor loads saved
 * values into the controls, and each change handler then writes its control straight back, so
 * there is no separate save step. The warning and alarm thresholds limit each other through the
 * Minimum and Maximum of their spinners. Changing the unit converts both thresholds between
 * Celsius and Fahrenheit. While the form is open, it listens to Settings.PropertyChanged so the
 * log and widget toggles follow changes made elsewhere.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PelbeNex.Properties;

namespace PelbeNex
{
    public class frmSettings : Form
    {
        public frmSettings()
        {

            InitializeComponent();


            // This must be set before cboTempUnit gets its text, because that assignment can raise
            // SelectedIndexChanged and would otherwise convert the freshly loaded thresholds.
            firstChange = true;
            // The bounds are widened before loading. The alarm is assigned first, so its handler
            // lowers the warning Maximum before the warning value is set. For example, alarm 80
            // gives a warning Maximum of 79, and warning 60 then gives an alarm Minimum of 61.
            nudTempAlarm.Minimum = 0;
            nudTempWarning.Maximum = 500;
            nudTempAlarm.Value = Settings.Default.AlarmTemperature;
            nudTempWarning.Value = Settings.Default.WarningTemperature;

            // On a DropDownList, assigning Text selects the matching item. If nothing matches,
            // Text stays empty and the check below picks the first item.
            try
            {
                cboTempUnit.Text = Settings.Default.TemperatureUnit;
            }
            catch
            {
                cboTempUnit.SelectedIndex = 0;
            }

            if (cboTempUnit.Text == "")
                cboTempUnit.SelectedIndex = 0;

            chkLog.Checked = Settings.Default.LogTempToFile;

            cboTempWarningAction.Items.Add(Program.ACTION_NONE);
            cboTempWarningAction.Items.Add(Program.ACTION_BALLOON_TIP);
            cboTempWarningAction.Items.Add(Program.ACTION_FLASH_LIGHTS);

            cboTempWarningAction.Text = Settings.Default.WarningTemperatureAction;

            cboTempAlarmAction.Items.Add(Program.ACTION_NONE);
            cboTempAlarmAction.Items.Add(Program.ACTION_SHUTDOWN_COMPUTER);
            cboTempAlarmAction.Items.Add(Program.ACTION_FLASH_LIGHTS);

            cboTempAlarmAction.Text = Settings.Default.AlarmTemperatureAction;

            // The handlers are called directly because assigning a value equal to the designer
            // default (60 or 80) raises no ValueChanged. This applies the cross bounds in every
            // case and also writes both values back.
            nudTempWarning_ValueChanged(nudTempWarning, EventArgs.Empty);
            nudTempAlarm_ValueChanged(nudTempAlarm, EventArgs.Empty);

            chkTemperatureWidget.Checked = Settings.Default.ShowTemperatureWidget;
            tbTransparency.Value = Settings.Default.TemperatureWidgetTransparency;

            rpInner.BackColor = Program.BackgroundColor;
        }

        

        private void chkLog_CheckedChanged(object sender, EventArgs e)
        {
            Settings.Default.LogTempToFile = chkLog.Checked;

            // The open and delete buttons are shown only while logging is off.
            cmdOpenLogFile.Visible = !chkLog.Checked;
            cmdDeleteLogFile.Visible = !chkLog.Checked;

            if (chkLog.Checked)
                chkLog.Text = Program.MODE_ON;
            else
                chkLog.Text = Program.MODE_OFF;
        }


        private void cmdOpenLogFile_Click(object sender, EventArgs e)
        {
            // The inactive image stays in place while the shell starts the program associated with
            // the CSV file, and is restored afterwards.
            cmdOpenLogFile.BackgroundImage = Resources.button_inactive;

            try
            {
                Process.Start(Application.StartupPath + "\\HistoryLog.csv");
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Application.ProductName);
            }

            cmdOpenLogFile.BackgroundImage = Resources.button_active;
        }

        private void cmdDeleteLogFile_Click(object sender, EventArgs e)
        {
            try
            {
                // File.Delete does not throw when the file is absent, so the success message
                // appears in that case too.
                File.Delete(Application.StartupPath + "\\HistoryLog.csv");
                MessageBox.Show(Program.LOG_FILE_DELETED + Application.StartupPath + "\\HistoryLog.csv", Application.ProductName);
            }
            catch (Exception ex)
            {
                MessageBox.Show(Program.LOG_FILE_NOT_DELETED + ex.Message, Application.ProductName);
            }
        }


        private void frmSettings_Load(object sender, EventArgs e)
        {
            // The subscription lasts only while the form is open, so Settings.Default does not
            // keep calling into a closed form.
            Settings.Default.PropertyChanged += new PropertyChangedEventHandler(Default_PropertyChanged);
        }

        private void frmSettings_FormClosed(object sender, FormClosedEventArgs e)
        {
            // A new delegate still unsubscribes, since delegates compare equal by target and
            // method.
            Settings.Default.PropertyChanged -= new PropertyChangedEventHandler(Default_PropertyChanged);
        }



        /// <summary>
        /// Setting Checked runs the CheckedChanged handler, which writes the same value back. That
        /// cycle stops because assigning an unchanged Checked raises nothing.
        /// </summary>
        private void Default_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "LogTempToFile")
            {
                chkLog.Checked = Settings.Default.LogTempToFile;
            }
            else if (e.PropertyName == "ShowTemperatureWidget")
            {
                chkTemperatureWidget.Checked = Settings.Default.ShowTemperatureWidget;
            }
        }

        private void cboTempUnit_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Temp Unit automatically gets changed the first time this form is loaded, this prevents that.
            if (firstChange)
            {
                firstChange = false;
                return;
            }

            Settings.Default.TemperatureUnit = cboTempUnit.Text;

            // The cross limits are reset so that converted values are not clipped by the other
            // spinner's old bound.
            nudTempAlarm.Minimum = 0;
            nudTempWarning.Maximum = 500;

            // The new unit is Celsius, so both values go from Fahrenheit to Celsius. The warning
            // is lowered first so the alarm's new Minimum stays below the alarm's new value. For
            // example, 140°F becomes 60 and 176°F becomes 80.
            if (cboTempUnit.Text.Contains("Celsius"))
            {
                try
                {
                    // If either result is out of range, the exception is swallowed and any
                    // remaining assignment is skipped.
                    nudTempWarning.Value = Math.Round((nudTempWarning.Value - 32) * 5 / 9, 0);
                    nudTempAlarm.Value = Math.Round((nudTempAlarm.Value - 32) * 5 / 9, 0);
                }
                catch (ArgumentOutOfRangeException)
                {

                }
            }
            else
            {
                try
                {
                    // When going up, the alarm is raised first so the warning Maximum is already
                    // higher. For example, 80 becomes 176, which lifts the warning Maximum to 175,
                    // and then 60 becomes 140.
                    nudTempAlarm.Value = Math.Round((nudTempAlarm.Value * 9 / 5) + 32, 0);
                    nudTempWarning.Value = Math.Round((nudTempWarning.Value * 9 / 5) + 32, 0);
                }
                catch (ArgumentOutOfRangeException)
                {

                }
            }
        }

        private void cboTempWarningAction_SelectedIndexChanged(object sender, EventArgs e)
        {
            Settings.Default.WarningTemperatureAction = cboTempWarningAction.Text; 
        }

        private void cboTempAlarmAction_SelectedIndexChanged(object sender, EventArgs e)
        {
            Settings.Default.AlarmTemperatureAction = cboTempAlarmAction.Text;
        }

        private void nudTempWarning_ValueChanged(object sender, EventArgs e)
        {
            Settings.Default.WarningTemperature = nudTempWarning.Value;
            // This keeps the alarm at least one degree above the warning. If the new Minimum
            // exceeds the alarm's value, NumericUpDown raises that value to the Minimum.
            nudTempAlarm.Minimum = nudTempWarning.Value + 1;
        }

        private void nudTempAlarm_ValueChanged(object sender, EventArgs e)
        {
            Settings.Default.AlarmTemperature = nudTempAlarm.Value;
            nudTempWarning.Maximum = nudTempAlarm.Value - 1;
        }

        private void chkTemperatureWidget_CheckedChanged(object sender, EventArgs e)
        {
            Settings.Default.ShowTemperatureWidget = chkTemperatureWidget.Checked;

            if (chkTemperatureWidget.Checked)
                chkTemperatureWidget.Text = Program.MODE_ON;
            else
                chkTemperatureWidget.Text = Program.MODE_OFF;
        }

        private void tbTransparency_ValueChanged(object sender, EventArgs e)
        {
            // The designer limits the track bar to 0 through 80.
            Settings.Default.TemperatureWidgetTransparency = tbTransparency.Value;
        }

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// The components container owns the custom controls created with it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The two update-rate spinners are bound directly to their settings with
        /// OnPropertyChanged, unlike the rest, which rely on handlers. The chart rate runs from 0.5
        /// to 20 in steps of 0.5, and the file rate from 1 to 120.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmSettings));
            this.rpOuter = new RoundedPanel();
            this.rpInner = new RoundedPanel();
            this.grpTemperature = new System.Windows.Forms.GroupBox();
            this.lblTransparency = new System.Windows.Forms.Label();
            this.tbTransparency = new System.Windows.Forms.TrackBar();
            this.chkTemperatureWidget = new JalrevelCheckBox(this.components);
            this.chkLog = new JalrevelCheckBox(this.components);
            this.cmdDeleteLogFile = new JalrevelButton(this.components);
            this.cmdOpenLogFile = new JalrevelButton(this.components);
            this.label6 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.cboTempAlarmAction = new JalrevelComboBox(this.components);
            this.cboTempWarningAction = new JalrevelComboBox(this.components);
            this.nudTempAlarm = new System.Windows.Forms.NumericUpDown();
            this.lblTempAlarm = new System.Windows.Forms.Label();
            this.nudTempWarning = new System.Windows.Forms.NumericUpDown();
            this.lblTempWarning = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.nudFileUpdate = new System.Windows.Forms.NumericUpDown();
            this.lblUpdateRate = new System.Windows.Forms.Label();
            this.nudChartUpdate = new System.Windows.Forms.NumericUpDown();
            this.cboTempUnit = new JalrevelComboBox(this.components);
            this.label2 = new System.Windows.Forms.Label();
            this.rpOuter.SuspendLayout();
            this.rpInner.SuspendLayout();
            this.grpTemperature.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tbTransparency)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudTempAlarm)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudTempWarning)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudFileUpdate)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudChartUpdate)).BeginInit();
            this.SuspendLayout();
            // 
            // rpOuter
            // 
            this.rpOuter.ArcSize = 15;
            this.rpOuter.BackColor = System.Drawing.Color.White;
            this.rpOuter.BorderThickness = 3;
            this.rpOuter.Controls.Add(this.rpInner);
            this.rpOuter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rpOuter.ForeColor = System.Drawing.Color.FromArgb(126, 126, 126);
            this.rpOuter.Location = new System.Drawing.Point(0, 0);
            this.rpOuter.Name = "rpOuter";
            this.rpOuter.Padding = new System.Windows.Forms.Padding(5);
            this.rpOuter.Size = new System.Drawing.Size(714, 495);
            this.rpOuter.TabIndex = 4;
            this.rpOuter.Text = "";
            // 
            // rpInner
            // 
            this.rpInner.ArcSize = 12;
            this.rpInner.BorderThickness = 1;
            this.rpInner.Controls.Add(this.grpTemperature);
            this.rpInner.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rpInner.ForeColor = System.Drawing.Color.White;
            this.rpInner.Location = new System.Drawing.Point(5, 5);
            this.rpInner.Name = "rpInner";
            this.rpInner.Padding = new System.Windows.Forms.Padding(3);
            this.rpInner.Size = new System.Drawing.Size(704, 485);
            this.rpInner.TabIndex = 0;
            this.rpInner.Text = "";
            // 
            // grpTemperature
            // 
            this.grpTemperature.Controls.Add(this.lblTransparency);
            this.grpTemperature.Controls.Add(this.tbTransparency);
            this.grpTemperature.Controls.Add(this.chkTemperatureWidget);
            this.grpTemperature.Controls.Add(this.chkLog);
            this.grpTemperature.Controls.Add(this.cmdDeleteLogFile);
            this.grpTemperature.Controls.Add(this.cmdOpenLogFile);
            this.grpTemperature.Controls.Add(this.label6);
            this.grpTemperature.Controls.Add(this.label5);
            this.grpTemperature.Controls.Add(this.cboTempAlarmAction);
            this.grpTemperature.Controls.Add(this.cboTempWarningAction);
            this.grpTemperature.Controls.Add(this.nudTempAlarm);
            this.grpTemperature.Controls.Add(this.lblTempAlarm);
            this.grpTemperature.Controls.Add(this.nudTempWarning);
            this.grpTemperature.Controls.Add(this.lblTempWarning);
            this.grpTemperature.Controls.Add(this.label4);
            this.grpTemperature.Controls.Add(this.label3);
            this.grpTemperature.Controls.Add(this.label1);
            this.grpTemperature.Controls.Add(this.nudFileUpdate);
            this.grpTemperature.Controls.Add(this.lblUpdateRate);
            this.grpTemperature.Controls.Add(this.nudChartUpdate);
            this.grpTemperature.Controls.Add(this.cboTempUnit);
            this.grpTemperature.Controls.Add(this.label2);
            this.grpTemperature.Dock = System.Windows.Forms.DockStyle.Top;
            this.grpTemperature.ForeColor = System.Drawing.Color.Black;
            this.grpTemperature.Location = new System.Drawing.Point(3, 3);
            this.grpTemperature.Name = "grpTemperature";
            this.grpTemperature.Size = new System.Drawing.Size(698, 251);
            this.grpTemperature.TabIndex = 23;
            this.grpTemperature.TabStop = false;
            this.grpTemperature.Text = "";
            // 
            // lblTransparency
            // 
            this.lblTransparency.AutoSize = true;
            this.lblTransparency.Location = new System.Drawing.Point(175, 188);
            this.lblTransparency.Name = "lblTransparency";
            this.lblTransparency.Size = new System.Drawing.Size(72, 13);
            this.lblTransparency.TabIndex = 45;
            this.lblTransparency.Text = "";
            // 
            // tbTransparency
            // 
            this.tbTransparency.Location = new System.Drawing.Point(153, 204);
            this.tbTransparency.Maximum = 80;
            this.tbTransparency.Name = "tbTransparency";
            this.tbTransparency.Size = new System.Drawing.Size(144, 45);
            this.tbTransparency.TabIndex = 44;
            this.tbTransparency.TickFrequency = 10;
            this.tbTransparency.ValueChanged += new System.EventHandler(this.tbTransparency_ValueChanged);
            // 
            // chkTemperatureWidget
            // 
            this.chkTemperatureWidget.Appearance = System.Windows.Forms.Appearance.Button;
            this.chkTemperatureWidget.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("chkTemperatureWidget.BackgroundImage")));
            this.chkTemperatureWidget.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.chkTemperatureWidget.FlatAppearance.BorderSize = 0;
            this.chkTemperatureWidget.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.chkTemperatureWidget.ForeColor = System.Drawing.Color.White;
            this.chkTemperatureWidget.Location = new System.Drawing.Point(21, 188);
            this.chkTemperatureWidget.Name = "chkTemperatureWidget";
            this.chkTemperatureWidget.Size = new System.Drawing.Size(114, 40);
            this.chkTemperatureWidget.TabIndex = 43;
            this.chkTemperatureWidget.Text = "";
            this.chkTemperatureWidget.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.chkTemperatureWidget.UseVisualStyleBackColor = true;
            this.chkTemperatureWidget.CheckedChanged += new System.EventHandler(this.chkTemperatureWidget_CheckedChanged);
            // 
            // chkLog
            // 
            this.chkLog.Appearance = System.Windows.Forms.Appearance.Button;
            this.chkLog.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("chkLog.BackgroundImage")));
            this.chkLog.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.chkLog.FlatAppearance.BorderSize = 0;
            this.chkLog.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.chkLog.ForeColor = System.Drawing.Color.White;
            this.chkLog.Location = new System.Drawing.Point(21, 92);
            this.chkLog.Name = "chkLog";
            this.chkLog.Size = new System.Drawing.Size(80, 36);
            this.chkLog.TabIndex = 3;
            this.chkLog.Text = "";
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
            this.cmdDeleteLogFile.Location = new System.Drawing.Point(193, 92);
            this.cmdDeleteLogFile.Name = "cmdDeleteLogFile";
            this.cmdDeleteLogFile.Size = new System.Drawing.Size(80, 36);
            this.cmdDeleteLogFile.TabIndex = 5;
            this.cmdDeleteLogFile.Text = "";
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
            this.cmdOpenLogFile.Location = new System.Drawing.Point(107, 92);
            this.cmdOpenLogFile.Name = "cmdOpenLogFile";
            this.cmdOpenLogFile.Size = new System.Drawing.Size(80, 36);
            this.cmdOpenLogFile.TabIndex = 4;
            this.cmdOpenLogFile.Text = "";
            this.cmdOpenLogFile.UseVisualStyleBackColor = true;
            this.cmdOpenLogFile.Click += new System.EventHandler(this.cmdOpenLogFile_Click);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(203, 162);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(46, 13);
            this.label6.TabIndex = 42;
            this.label6.Text = "";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(203, 136);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(44, 13);
            this.label5.TabIndex = 41;
            this.label5.Text = "";
            // 
            // cboTempAlarmAction
            // 
            this.cboTempAlarmAction.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cboTempAlarmAction.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboTempAlarmAction.FormattingEnabled = true;
            this.cboTempAlarmAction.Location = new System.Drawing.Point(254, 159);
            this.cboTempAlarmAction.Name = "cboTempAlarmAction";
            this.cboTempAlarmAction.Size = new System.Drawing.Size(144, 21);
            this.cboTempAlarmAction.TabIndex = 9;
            this.cboTempAlarmAction.SelectedIndexChanged += new System.EventHandler(this.cboTempAlarmAction_SelectedIndexChanged);
            // 
            // cboTempWarningAction
            // 
            this.cboTempWarningAction.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cboTempWarningAction.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboTempWarningAction.FormattingEnabled = true;
            this.cboTempWarningAction.Location = new System.Drawing.Point(254, 134);
            this.cboTempWarningAction.Name = "cboTempWarningAction";
            this.cboTempWarningAction.Size = new System.Drawing.Size(144, 21);
            this.cboTempWarningAction.TabIndex = 7;
            this.cboTempWarningAction.SelectedIndexChanged += new System.EventHandler(this.cboTempWarningAction_SelectedIndexChanged);
            // 
            // nudTempAlarm
            // 
            this.nudTempAlarm.Location = new System.Drawing.Point(153, 160);
            this.nudTempAlarm.Maximum = new decimal(new int[] { 500, 0, 0, 0 });
            this.nudTempAlarm.Name = "nudTempAlarm";
            this.nudTempAlarm.Size = new System.Drawing.Size(44, 20);
            this.nudTempAlarm.TabIndex = 8;
            this.nudTempAlarm.Value = new decimal(new int[] { 80, 0, 0, 0 });
            this.nudTempAlarm.ValueChanged += new System.EventHandler(this.nudTempAlarm_ValueChanged);
            // 
            // lblTempAlarm
            // 
            this.lblTempAlarm.AutoSize = true;
            this.lblTempAlarm.Location = new System.Drawing.Point(18, 162);
            this.lblTempAlarm.Name = "lblTempAlarm";
            this.lblTempAlarm.Size = new System.Drawing.Size(136, 13);
            this.lblTempAlarm.TabIndex = 36;
            this.lblTempAlarm.Text = "";
            // 
            // nudTempWarning
            // 
            this.nudTempWarning.Location = new System.Drawing.Point(153, 134);
            this.nudTempWarning.Maximum = new decimal(new int[] { 500, 0, 0, 0 });
            this.nudTempWarning.Name = "nudTempWarning";
            this.nudTempWarning.Size = new System.Drawing.Size(44, 20);
            this.nudTempWarning.TabIndex = 6;
            this.nudTempWarning.Value = new decimal(new int[] { 60, 0, 0, 0 });
            this.nudTempWarning.ValueChanged += new System.EventHandler(this.nudTempWarning_ValueChanged);
            // 
            // lblTempWarning
            // 
            this.lblTempWarning.AutoSize = true;
            this.lblTempWarning.Location = new System.Drawing.Point(18, 136);
            this.lblTempWarning.Name = "lblTempWarning";
            this.lblTempWarning.Size = new System.Drawing.Size(136, 13);
            this.lblTempWarning.TabIndex = 34;
            this.lblTempWarning.Text = "";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(218, 68);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(49, 13);
            this.label4.TabIndex = 33;
            this.label4.Text = "";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(218, 42);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(49, 13);
            this.label3.TabIndex = 32;
            this.label3.Text = "";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(26, 68);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(87, 13);
            this.label1.TabIndex = 28;
            this.label1.Text = "";
            // 
            // nudFileUpdate
            // 
            this.nudFileUpdate.DataBindings.Add(new System.Windows.Forms.Binding("Value", Settings.Default, "TemperatureFileUpdateRate", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.nudFileUpdate.Location = new System.Drawing.Point(120, 66);
            this.nudFileUpdate.Maximum = new decimal(new int[] { 120, 0, 0, 0 });
            this.nudFileUpdate.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.nudFileUpdate.Name = "nudFileUpdate";
            this.nudFileUpdate.Size = new System.Drawing.Size(93, 20);
            this.nudFileUpdate.TabIndex = 2;
            this.nudFileUpdate.Value = Settings.Default.TemperatureFileUpdateRate;
            // 
            // lblUpdateRate
            // 
            this.lblUpdateRate.AutoSize = true;
            this.lblUpdateRate.Location = new System.Drawing.Point(17, 42);
            this.lblUpdateRate.Name = "lblUpdateRate";
            this.lblUpdateRate.Size = new System.Drawing.Size(96, 13);
            this.lblUpdateRate.TabIndex = 26;
            this.lblUpdateRate.Text = "";
            // 
            // nudChartUpdate
            // 
            this.nudChartUpdate.DataBindings.Add(new System.Windows.Forms.Binding("Value", Settings.Default, "TemperatureUpdateRate", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.nudChartUpdate.DecimalPlaces = 1;
            this.nudChartUpdate.Increment = new decimal(new int[] { 5, 0, 0, 65536 });
            this.nudChartUpdate.Location = new System.Drawing.Point(120, 40);
            this.nudChartUpdate.Maximum = new decimal(new int[] { 20, 0, 0, 0 });
            this.nudChartUpdate.Minimum = new decimal(new int[] { 5, 0, 0, 65536 });
            this.nudChartUpdate.Name = "nudChartUpdate";
            this.nudChartUpdate.Size = new System.Drawing.Size(93, 20);
            this.nudChartUpdate.TabIndex = 1;
            this.nudChartUpdate.Value = Settings.Default.TemperatureUpdateRate;
            // 
            // cboTempUnit
            // 
            this.cboTempUnit.DisplayMember = "";
            this.cboTempUnit.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cboTempUnit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboTempUnit.FormattingEnabled = true;
            this.cboTempUnit.Items.AddRange(new object[] {
            "",
            ""});
            this.cboTempUnit.Location = new System.Drawing.Point(120, 13);
            this.cboTempUnit.Name = "cboTempUnit";
            this.cboTempUnit.Size = new System.Drawing.Size(93, 21);
            this.cboTempUnit.TabIndex = 0;
            this.cboTempUnit.ValueMember = "";
            this.cboTempUnit.SelectedIndexChanged += new System.EventHandler(this.cboTempUnit_SelectedIndexChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(81, 16);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(33, 13);
            this.label2.TabIndex = 23;
            this.label2.Text = "";
            // 
            // frmSettings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(714, 495);
            this.Controls.Add(this.rpOuter);
            this.ForeColor = System.Drawing.Color.Black;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frmSettings";
            this.Text = "";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.frmSettings_FormClosed);
            this.Load += new System.EventHandler(this.frmSettings_Load);
            this.rpOuter.ResumeLayout(false);
            this.rpInner.ResumeLayout(false);
            this.grpTemperature.ResumeLayout(false);
            this.grpTemperature.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tbTransparency)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudTempAlarm)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudTempWarning)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudFileUpdate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudChartUpdate)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.GroupBox grpTemperature;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.NumericUpDown nudFileUpdate;
        private System.Windows.Forms.Label lblUpdateRate;
        private System.Windows.Forms.NumericUpDown nudChartUpdate;
        private JalrevelComboBox cboTempUnit;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.NumericUpDown nudTempAlarm;
        private System.Windows.Forms.Label lblTempAlarm;
        private System.Windows.Forms.NumericUpDown nudTempWarning;
        private System.Windows.Forms.Label lblTempWarning;
        private RoundedPanel rpOuter;
        private RoundedPanel rpInner;
        private JalrevelComboBox cboTempWarningAction;
        private JalrevelComboBox cboTempAlarmAction;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label5;
        private JalrevelCheckBox chkLog;
        private JalrevelButton cmdDeleteLogFile;
        private JalrevelButton cmdOpenLogFile;
        private System.Windows.Forms.TrackBar tbTransparency;
        private JalrevelCheckBox chkTemperatureWidget;
        private System.Windows.Forms.Label lblTransparency;
        /// <summary>
        /// This is true only until the first unit change raised during construction has been
        /// swallowed.
        /// </summary>
        private bool firstChange;
    }
}
