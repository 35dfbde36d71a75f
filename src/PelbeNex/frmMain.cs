/*
 * Runs the main window, which hosts every screen as a borderless child form in one panel and
 * switches between them with the button row. The same window runs two timers whose intervals come
 * from the settings in seconds: one checks each temperature module against the warning and alarm
 * thresholds and runs the chosen action, and the other appends readings to a CSV file while
 * logging is on. A handler on Settings.Default, attached at Load and removed at FormClosed,
 * reapplies the timer intervals and the widget state when those settings change.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using BraneNia.GalvaLix.Hardware;
using PelbeNex.Properties;

namespace PelbeNex
{
    /// <summary>
    /// The main window: shows the borderless screens inside itself, one at a time, and runs what
    /// the temperature settings ask for: the history log, the warning and alarm actions and the
    /// temperature widget.
    /// </summary>
    public class frmMain : Form
    {
        /// <summary>
        /// Passed in from Program; its TemperatureModules feed the timers and the widget, and its
        /// ProgrammableTracerModules feed the lights screen and the flash action.
        /// </summary>
        private Motherboard motherboard;
        private frmSpd spd;
        private frmTemperature temperature;
        private frmTracerLights tracerLights;
        private frmSettings settings;
        /// <summary>
        /// Null until first shown; a closed widget is disposed rather than nulled, so
        /// UpdateTemperatureWidget tests IsDisposed as well.
        /// </summary>
        private frmTemperatureWidget temperatureWidget;

        private IContainer components;
        private RoundedPanel rpButtons;
        private FlowLayoutPanel pnlButtons;
        private Panel pnlScreen;
        private Button cmdSpd;
        private Button cmdTemperature;
        private Button cmdTracerLights;
        private Button cmdSettings;
        private NotifyIcon niTray;
        /// <summary>
        /// Both timers are created enabled; their intervals are set from the settings in
        /// milliseconds.
        /// </summary>
        private Timer tmrLog;
        private Timer tmrCheck;

        public frmMain(Motherboard motherboard)
        {
            this.motherboard = motherboard;
            // Must run before AddScreen, which needs pnlScreen, and before cmdTracerLights is
            // hidden below.
            InitializeComponent();

            this.spd = (frmSpd)AddScreen(new frmSpd(motherboard));
            this.temperature = (frmTemperature)AddScreen(new frmTemperature(motherboard));
            // The lights screen lays its controls out on the first tracer module, so it is offered
            // only when there is one.
            if (motherboard.ProgrammableTracerModules.Count > 0)
            {
                // When this branch is skipped, tracerLights stays null and its button is hidden,
                // so cmdTracerLights_Click cannot pass null to ShowScreen.
                this.tracerLights = (frmTracerLights)AddScreen(new frmTracerLights(motherboard));
            }
            else
            {
                this.cmdTracerLights.Visible = false;
            }
            this.settings = (frmSettings)AddScreen(new frmSettings());

            this.rpButtons.BackColor = this.pnlButtons.BackColor = Program.BackgroundColor;
            this.rpButtons.ForeColor = Program.BorderColor;
            // The timers were enabled with their default interval in InitializeComponent; this
            // gives them the setting values before the message loop can raise a tick.
            SetTimerIntervals();
        }

        #region Screens
        /// <summary>
        /// TopLevel false lets a Form sit inside a panel as a control; all screens are stacked
        /// filling pnlScreen, and ShowScreen keeps just one visible.
        /// </summary>
        private Form AddScreen(Form screen)
        {
            screen.TopLevel = false;
            screen.Dock = DockStyle.Fill;
            this.pnlScreen.Controls.Add(screen);
            return screen;
        }

        /// <summary>
        /// Shows one screen and hides the others; each button's image is active while its screen
        /// shows.
        /// </summary>
        internal void ShowScreen(Form screen)
        {
            foreach (Control control in this.pnlScreen.Controls)
            {
                // Every child of pnlScreen is a screen, so the one passed in shows and all others
                // hide.
                control.Visible = control == screen;
            }

            this.cmdSpd.BackgroundImage = screen == this.spd ? Resources.spd_active : Resources.spd_inactive;
            this.cmdTemperature.BackgroundImage = screen == this.temperature ? Resources.temp_active : Resources.temp_inactive;
            // Without tracer modules tracerLights is null, so no screen equals it and the hidden
            // lights button keeps the inactive image.
            this.cmdTracerLights.BackgroundImage = screen == this.tracerLights ? Resources.light_active : Resources.light_inactive;
            this.cmdSettings.BackgroundImage = screen == this.settings ? Resources.button_active : Resources.button_inactive;
        }

        private void cmdSpd_Click(object sender, EventArgs e)
        {
            ShowScreen(this.spd);
        }

        private void cmdTemperature_Click(object sender, EventArgs e)
        {
            ShowScreen(this.temperature);
        }

        private void cmdTracerLights_Click(object sender, EventArgs e)
        {
            ShowScreen(this.tracerLights);
        }

        private void cmdSettings_Click(object sender, EventArgs e)
        {
            ShowScreen(this.settings);
        }
        #endregion

        #region Temperature Settings
        private void frmMain_Load(object sender, EventArgs e)
        {
            // Settings.Default outlives this window, so the handler is removed again in
            // frmMain_FormClosed.
            Settings.Default.PropertyChanged += Default_PropertyChanged;
            // Opens the widget at start when the saved setting is already on.
            UpdateTemperatureWidget();

            // A screen follows the settings from its Load on, and a hidden screen has not loaded,
            // so every screen loads with this window before the SPD screen shows.
            foreach (Control screen in this.pnlScreen.Controls)
            {
                screen.Visible = true;
            }
            ShowScreen(this.spd);
        }

        private void frmMain_FormClosed(object sender, FormClosedEventArgs e)
        {
            Settings.Default.PropertyChanged -= Default_PropertyChanged;
            this.niTray.Visible = false;
        }

        /// <summary>
        /// Only these three settings need a reaction; thresholds, actions, unit and the log switch
        /// are read again at every tick.
        /// </summary>
        private void Default_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ShowTemperatureWidget")
            {
                UpdateTemperatureWidget();
            }
            else if (e.PropertyName == "TemperatureUpdateRate" || e.PropertyName == "TemperatureFileUpdateRate")
            {
                SetTimerIntervals();
            }
        }

        private void SetTimerIntervals()
        {
            // Seconds to milliseconds: a rate of 1 gives 1000 and 0.5 gives 500. The cast
            // truncates, so a rate must be at least 0.001 for the positive interval that
            // Timer.Interval requires.
            this.tmrCheck.Interval = (int)(Settings.Default.TemperatureUpdateRate * 1000);
            this.tmrLog.Interval = (int)(Settings.Default.TemperatureFileUpdateRate * 1000);
        }

        /// <summary>
        /// Shows the widget over the temperature modules while the setting is on and there are
        /// any, and closes it when the setting is turned off. The widget is owned by this window,
        /// so closing the program is no close by the user and leaves the setting on.
        /// </summary>
        private void UpdateTemperatureWidget()
        {
            // True only while a widget exists and has not been closed.
            bool open = this.temperatureWidget != null && !this.temperatureWidget.IsDisposed;
            if (Settings.Default.ShowTemperatureWidget && motherboard.TemperatureModules.Count > 0)
            {
                if (!open)
                {
                    this.temperatureWidget = new frmTemperatureWidget(motherboard.TemperatureModules);
                    this.temperatureWidget.Owner = this;
                    this.temperatureWidget.Show();
                }
            }
            else if (open)
            {
                this.temperatureWidget.Close();
            }
        }

        private static TemperatureUnit TemperatureUnit
        {
            // Any unit text containing "Celsius" gives Celsius; every other text gives the
            // Fahrenheit value.
            get { return Settings.Default.TemperatureUnit.Contains("Celsius") ? TemperatureUnit.Celsius : TemperatureUnit.Farenheight; }
        }

        private void tmrLog_Tick(object sender, EventArgs e)
        {
            // The timer keeps running while logging is off, so turning the setting on resumes
            // logging at the next tick.
            if (Settings.Default.LogTempToFile)
            {
                LogTemperatures(motherboard.TemperatureModules);
            }
        }

        private void tmrCheck_Tick(object sender, EventArgs e)
        {
            CheckTemperatures(motherboard.TemperatureModules);
        }

        /// <summary>
        /// Appends a line for each module to HistoryLog.csv, the file that the temperature and
        /// settings screens open and delete: date and time, module, reading in the chosen unit.
        /// </summary>
        internal void LogTemperatures(List<Module> modules)
        {
            // AppendText creates the file when it is absent; the using block closes it after each
            // tick, so the file is not held open between writes.
            using (StreamWriter writer = File.AppendText(Application.StartupPath + "\\HistoryLog.csv"))
            {
                foreach (Module module in modules)
                {
                    // Each line holds the time, the module's ToString and the formatted reading,
                    // for example 45 Celsius in Celsius gives "45.0 °C" as the last field.
                    writer.WriteLine("{0},{1},{2}", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), module,
                        ucTemperature.Format(module.Temperature, TemperatureUnit));
                }
            }
        }

        /// <summary>
        /// A reading at or over the alarm temperature runs the alarm action, else one at or over
        /// the warning temperature runs the warning action; both thresholds are in the chosen unit.
        /// </summary>
        internal void CheckTemperatures(List<Module> modules)
        {
            foreach (Module module in modules)
            {
                // Read once, so the threshold test and the action's message use the same value.
                decimal celsius = module.Temperature;
                // With the Fahrenheit unit, 50 Celsius gives 50 x 9 / 5 + 32 = 122, which passes
                // an alarm threshold of 80, since that threshold is compared in Fahrenheit.
                decimal reading = ucTemperature.Convert(celsius, TemperatureUnit);
                if (reading >= Settings.Default.AlarmTemperature)
                {
                    // The action receives Celsius and formats it in the chosen unit itself.
                    RunAction(Settings.Default.AlarmTemperatureAction, module, celsius);
                }
                else if (reading >= Settings.Default.WarningTemperature)
                {
                    RunAction(Settings.Default.WarningTemperatureAction, module, celsius);
                }
            }
        }

        private void RunAction(string action, Module module, decimal celsius)
        {
            // Matched against the exact action texts in Program; "None" or any other text matches
            // no case and does nothing.
            switch (action)
            {
                case Program.ACTION_BALLOON_TIP:
                    this.niTray.BalloonTipTitle = Application.ProductName;
                    this.niTray.BalloonTipText = String.Format("{0}: {1}", module, ucTemperature.Format(celsius, TemperatureUnit));
                    this.niTray.BalloonTipIcon = ToolTipIcon.Warning;
                    // The balloon is shown for 5000 milliseconds and is shown again at each check
                    // over the threshold.
                    this.niTray.ShowBalloonTip(5000);
                    break;
                case Program.ACTION_FLASH_LIGHTS:
                    // Each call flips the four colour flags of every tracer module, so readings
                    // that stay over the threshold make the lights alternate at the check
                    // interval.
                    foreach (Module tracer in motherboard.ProgrammableTracerModules)
                    {
                        LightConfiguration lightConfiguration = tracer.LightConfiguration;
                        lightConfiguration.RunningColor0 = !lightConfiguration.RunningColor0;
                        lightConfiguration.RunningColor1 = !lightConfiguration.RunningColor1;
                        lightConfiguration.ActivityColor0 = !lightConfiguration.ActivityColor0;
                        lightConfiguration.ActivityColor1 = !lightConfiguration.ActivityColor1;
                        tracer.LightConfiguration = lightConfiguration;
                    }
                    break;
                case Program.ACTION_SHUTDOWN_COMPUTER:
                    // Runs the shutdown program directly with an immediate shutdown at the first
                    // check over the threshold.
                    Process.Start(new ProcessStartInfo("shutdown", "/s /t 0") { UseShellExecute = false });
                    break;
            }
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                // The container owns the tray icon and both timers, so disposing it stops the
                // timers.
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds one flat, borderless navigation button; its stretched background image is set
        /// later by ShowScreen.
        /// </summary>
        private Button CreateButton(string text, EventHandler click)
        {
            Button button = new Button();
            button.BackgroundImageLayout = ImageLayout.Stretch;
            button.FlatAppearance.BorderSize = 0;
            button.FlatStyle = FlatStyle.Flat;
            button.ForeColor = Color.White;
            button.Size = new Size(100, 40);
            button.Text = text;
            button.Click += click;
            return button;
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.rpButtons = new RoundedPanel();
            this.pnlButtons = new System.Windows.Forms.FlowLayoutPanel();
            this.pnlScreen = new System.Windows.Forms.Panel();
            this.cmdSpd = CreateButton("SPD", this.cmdSpd_Click);
            this.cmdTemperature = CreateButton("Temperature", this.cmdTemperature_Click);
            this.cmdTracerLights = CreateButton("Lights", this.cmdTracerLights_Click);
            this.cmdSettings = CreateButton("Settings", this.cmdSettings_Click);
            this.niTray = new System.Windows.Forms.NotifyIcon(this.components);
            this.tmrLog = new System.Windows.Forms.Timer(this.components);
            this.tmrCheck = new System.Windows.Forms.Timer(this.components);
            this.rpButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // rpButtons
            // 
            this.rpButtons.ArcSize = 15;
            this.rpButtons.BorderThickness = 3;
            this.rpButtons.Controls.Add(this.pnlButtons);
            this.rpButtons.Dock = System.Windows.Forms.DockStyle.Top;
            this.rpButtons.Size = new System.Drawing.Size(745, 64);
            // 
            // pnlButtons
            // 
            this.pnlButtons.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.cmdSpd,
            this.cmdTemperature,
            this.cmdTracerLights,
            this.cmdSettings});
            this.pnlButtons.Dock = System.Windows.Forms.DockStyle.Fill;
            // 
            // pnlScreen
            // 
            this.pnlScreen.Dock = System.Windows.Forms.DockStyle.Fill;
            // 
            // niTray
            // 
            this.niTray.Icon = System.Drawing.SystemIcons.Application;
            this.niTray.Text = "PelbeNex";
            this.niTray.Visible = true;
            // 
            // tmrLog
            // 
            this.tmrLog.Enabled = true;
            this.tmrLog.Tick += new System.EventHandler(this.tmrLog_Tick);
            // 
            // tmrCheck
            // 
            this.tmrCheck.Enabled = true;
            this.tmrCheck.Tick += new System.EventHandler(this.tmrCheck_Tick);
            // 
            // frmMain
            // 
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(725, 560);
            // The screens draw their own rounded frames, so they sit on the form itself.
            this.Controls.Add(this.pnlScreen);
            this.Controls.Add(this.rpButtons);
            this.Name = "frmMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "PelbeNex";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.frmMain_FormClosed);
            this.Load += new System.EventHandler(this.frmMain_Load);
            this.rpButtons.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
