/*
 * Shows one list row per programmable tracer module and lays a pattern trackbar, a brightness
 * trackbar and two LED pickers over each row's columns. Row i, element i of the four control
 * arrays and module i of motherboard.ProgrammableTracerModules share one index: the constructor
 * adds one row per module and sizes the arrays to match. The constructor copies each module's
 * current settings into its controls and only then attaches the change handlers. User changes are
 * found by matching the sender against the arrays and are written back to the module through
 * Invoke. Overlays are repositioned on load and whenever a column width changes, and selecting a
 * row fills the status labels below the list.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using BraneNia.GalvaLix.Hardware;
using System.Timers;
using LEDControl;

namespace PelbeNex
{
    public partial class frmTracerLights : Form
    {
        /// <summary>
        /// Takes a row index; passed to Invoke so that ChangeBrightness or ChangeLightConfiguration
        /// runs synchronously on the form's thread.
        /// </summary>
        private delegate void ChangeLightConfigurationDelegate(int index);
        private Motherboard motherboard;
        /// <summary>
        /// Parallel per-row control arrays, all indexed like lvwSettings.Items and
        /// ProgrammableTracerModules.
        /// </summary>
        private TrackBar[] pattern;
        private ucLedPicker[] activity;
        private ucLedPicker[] running;
        private TrackBar[] brightness;
        /// <summary>
        /// Last brightness written for each row, kept so ChangeBrightness can tell when the value
        /// moves to or away from 255.
        /// </summary>
        private int[] currentBrightness;
        private Module selectedModule;

        public frmTracerLights(Motherboard motherboard)
        {
            this.motherboard = motherboard;
            // Creates lvwSettings and the other controls, so it must run before any rows are
            // added.
            InitializeComponent();

            foreach (Module module in motherboard.ProgrammableTracerModules)
            {
                // Image index 0 is the single module icon in imlSmall.
                lvwSettings.Items.Add(module.ToString(), 0);
            }
            if (lvwSettings.Items.Count > 0)
            {
                lvwSettings.Items[0].Selected = true;
            }

            // Sized from the row count, which at this point equals the module count, so the same
            // index addresses a row, its controls and its module.
            pattern = new TrackBar[lvwSettings.Items.Count];
            activity = new ucLedPicker[lvwSettings.Items.Count];
            running = new ucLedPicker[lvwSettings.Items.Count];
            brightness = new TrackBar[lvwSettings.Items.Count];
            currentBrightness = new int[lvwSettings.Items.Count];

            for (int index = 0; index < lvwSettings.Items.Count; index++)
            {
                pattern[index] = new TrackBar();
                activity[index] = new ucLedPicker();
                running[index] = new ucLedPicker();
                brightness[index] = new TrackBar();
            }

            // Adding the controls as children of the list places them in the list's client
            // coordinates, which the Position methods fill in.
            this.lvwSettings.Controls.AddRange(pattern);
            this.lvwSettings.Controls.AddRange(activity);
            this.lvwSettings.Controls.AddRange(running);
            this.lvwSettings.Controls.AddRange(brightness);

            for (int index = 0; index < lvwSettings.Items.Count; index++)
            {
                pattern[index].AutoSize = false;
                pattern[index].Size = new Size(40, 20);
                // Four patterns, values 0 to 3, matching the names GetPatternName returns.
                pattern[index].Maximum = 3;
                pattern[index].TickFrequency = 1;
                pattern[index].LargeChange = 1;
                brightness[index].AutoSize = false;
                brightness[index].Size = new Size(40, 20);
                // A value of 255 doubles as "dimming off": ChangeLightConfiguration clears
                // DimmingEnable exactly when the value equals Maximum.
                brightness[index].Maximum = 255;
                brightness[index].TickFrequency = 32;
                brightness[index].SmallChange = 16;
                brightness[index].LargeChange = 32;
                activity[index].Size = new Size(40, 16);
                running[index].Size = new Size(40, 16);
            }

            // Values are loaded before the handlers are attached below, so filling the controls
            // writes nothing back to the modules.
            for (int index = 0; index < motherboard.ProgrammableTracerModules.Count; index++)
            {
                LightConfiguration lightConfiguration = motherboard.ProgrammableTracerModules[index].LightConfiguration;
                pattern[index].Value = lightConfiguration.Pattern;

                running[index].Led1.State = lightConfiguration.RunningColor0;
                running[index].Led2.State = lightConfiguration.RunningColor1;
                // The picker colours come from the module's own colour properties, while the
                // on/off states come from its LightConfiguration.
                running[index].Led1.LedInactiveColor = GetLedInactiveColor(motherboard.ProgrammableTracerModules[index].RunningColor0);
                running[index].Led1.LedActiveColor = GetLedActiveColor(motherboard.ProgrammableTracerModules[index].RunningColor0);
                running[index].Led2.LedInactiveColor = GetLedInactiveColor(motherboard.ProgrammableTracerModules[index].RunningColor1);
                running[index].Led2.LedActiveColor = GetLedActiveColor(motherboard.ProgrammableTracerModules[index].RunningColor1);

                activity[index].Led1.State = lightConfiguration.ActivityColor0;
                activity[index].Led2.State = lightConfiguration.ActivityColor1;
                activity[index].Led1.LedInactiveColor = GetLedInactiveColor(motherboard.ProgrammableTracerModules[index].ActivityColor0);
                activity[index].Led1.LedActiveColor = GetLedActiveColor(motherboard.ProgrammableTracerModules[index].ActivityColor0);
                activity[index].Led2.LedInactiveColor = GetLedInactiveColor(motherboard.ProgrammableTracerModules[index].ActivityColor1);
                activity[index].Led2.LedActiveColor = GetLedActiveColor(motherboard.ProgrammableTracerModules[index].ActivityColor1);

                if (lightConfiguration.DimmingEnable)
                {
                    brightness[index].Value = currentBrightness[index] = motherboard.ProgrammableTracerModules[index].Brightness;
                }
                else
                {
                    // A module with dimming disabled is shown at full brightness, the same value
                    // that later turns dimming off again.
                    brightness[index].Value = currentBrightness[index] = brightness[index].Maximum;
                }
            }
            for (int index = 0; index < lvwSettings.Items.Count; index++)
            {
                pattern[index].ValueChanged += new EventHandler(frmTracerLights_ValueChanged);
                activity[index].ValueChanged += new EventHandler(frmTracerLights_ValueChanged);
                running[index].ValueChanged += new EventHandler(frmTracerLights_ValueChanged);
                // Brightness is written on MouseUp and KeyUp rather than on every value change, so
                // a drag sends one update when it ends.
                brightness[index].MouseUp += new MouseEventHandler(brightness_MouseUp);
                brightness[index].KeyUp += new KeyEventHandler(brightness_KeyUp);
            }

            lvwSettings.BackColor =
                rpInner.BackColor =
                Program.BackgroundColor;
        }

        /// <summary>
        /// Green becomes LimeGreen, Blue becomes RoyalBlue, Orange becomes DarkOrange, and every
        /// other colour becomes Red. Color equality also compares known-colour identity, so an
        /// ARGB-built colour with the same value falls through to Red.
        /// </summary>
        private Color GetLedActiveColor(Color color)
        {
            if (color == Color.Green)
            {
                return Color.LimeGreen;
            }

            if (color == Color.Blue)
            {
                return Color.RoyalBlue;
            }

            if (color == Color.Orange)
            {
                return Color.DarkOrange;
            }

            return Color.Red;
        }

        /// <summary>
        /// The argument is ignored; every LED uses the same grey when off.
        /// </summary>
        private Color GetLedInactiveColor(Color color)
        {
            return Color.FromArgb(126, 126, 126);
        }

        /// <summary>
        /// Finds the row by reference comparison with the brightness array and stops at the first
        /// match.
        /// </summary>
        private void brightness_KeyUp(object sender, KeyEventArgs e)
        {
            TrackBar trackBar = (TrackBar)sender;

            for (int index = 0; index < brightness.Length; index++)
            {
                if (trackBar == brightness[index])
                {
                    this.Invoke(new ChangeLightConfigurationDelegate(ChangeBrightness), index);
                    return;
                }
            }
        }

        private void brightness_MouseUp(object sender, MouseEventArgs e)
        {
            TrackBar trackBar = (TrackBar)sender;

            for (int index = 0; index < brightness.Length; index++)
            {
                if (trackBar == brightness[index])
                {
                    this.Invoke(new ChangeLightConfigurationDelegate(ChangeBrightness), index);
                    return;
                }
            }
        }
        /// <summary>
        /// Same row lookup as the KeyUp and MouseUp handlers, running ChangeBrightness for the
        /// matched row.
        /// </summary>
        private void brightness_ValueChanged(object sender, EventArgs e)
        {
            TrackBar trackBar = (TrackBar)sender;
            for (int index = 0; index < brightness.Length; index++)
            {
                if (trackBar == brightness[index])
                {
                    this.Invoke(new ChangeLightConfigurationDelegate(ChangeBrightness), index);
                    return;
                }
            }
        }

        /// <summary>
        /// The whole LightConfiguration is rewritten only when the old or new value is 255, because
        /// only then does DimmingEnable change. For example, 255 to 200 enables dimming and then
        /// writes 200; 200 to 150 writes only the brightness byte; 150 to 255 disables dimming and
        /// writes 255.
        /// </summary>
        private void ChangeBrightness(int index)
        {
            if ((currentBrightness[index] == 255) || (brightness[index].Value == 255))
            {
                ChangeLightConfiguration(index);
            }

            // The byte cast cannot overflow because the trackbar range is 0 to 255.
            motherboard.ProgrammableTracerModules[index].Brightness = (byte)brightness[index].Value;
            currentBrightness[index] = brightness[index].Value;
        }

        /// <summary>
        /// Dispatches on the exact runtime type, so subclasses of either control are not matched. A
        /// brightness trackbar has type TrackBar but is not in pattern, so it falls through without
        /// writing anything.
        /// </summary>
        private void frmTracerLights_ValueChanged(object sender, EventArgs e)
        {
            if (sender.GetType() == typeof(ucLedPicker))
            {
                ucLedPicker ledPicker = (ucLedPicker)sender;
                for (int index = 0; index < running.Length; index++)
                {
                    if (ledPicker == running[index])
                    {
                        this.Invoke(new ChangeLightConfigurationDelegate(ChangeLightConfiguration), index);
                        return;
                    }
                }
                for (int index = 0; index < activity.Length; index++)
                {
                    if (ledPicker == activity[index])
                    {
                        this.Invoke(new ChangeLightConfigurationDelegate(ChangeLightConfiguration), index);
                        return;
                    }
                }
            }
            else if(sender.GetType() == typeof(TrackBar))
            {
                TrackBar trackBar = (TrackBar)sender;
                for (int index = 0; index < pattern.Length; index++)
                {
                    if (trackBar == pattern[index])
                    {
                        // The tooltip is updated before the write, so it shows the new pattern
                        // name.
                        ttPattern.SetToolTip(trackBar, GetPatternName(trackBar.Value));
                        this.Invoke(new ChangeLightConfigurationDelegate(ChangeLightConfiguration), index);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Maps the 0 to 3 trackbar value to a one-based name; any other value gets no name.
        /// </summary>
        private string GetPatternName(int value)
        {
            switch(value)
            {
                case 0:
                    return "Pattern 1";
                case 1:
                    return "Pattern 2";
                case 2:
                    return "Pattern 3";
                case 3:
                    return "Pattern 4";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Builds a fresh configuration from all of the row's controls, so every field is rewritten
        /// on each call. Brightness itself is not part of it and is written separately by
        /// ChangeBrightness.
        /// </summary>
        private void ChangeLightConfiguration(int index)
        {
            LightConfiguration lightConfiguration = new LightConfiguration();
            
            lightConfiguration.Pattern            = (byte)pattern[index].Value;
            lightConfiguration.RunningColor0      = running[index].Led1.State;
            lightConfiguration.RunningColor1      = running[index].Led2.State;
            lightConfiguration.ActivityColor0     = activity[index].Led1.State;
            lightConfiguration.ActivityColor1     = activity[index].Led2.State;
            lightConfiguration.DimmingEnable      = !(brightness[index].Value == brightness[index].Maximum);

            motherboard.ProgrammableTracerModules[index].LightConfiguration = lightConfiguration;
        }

        /// <summary>
        /// Flips the clicked LED's state; the sender must be an LEDControl or the cast throws.
        /// </summary>
        private void frmTracerLights_Click(object sender, EventArgs e)
        {
            LEDControl.LEDControl ledControl = (LEDControl.LEDControl)sender;
            ledControl.State = (!ledControl.State);
        }

        /// <summary>
        /// Runs once items exist, because placement reads each item's Position.
        /// </summary>
        private void frmTracerLights_Load(object sender, EventArgs e)
        {
            PositionPattern();
            PositionBrightness();
            PositionRunning();
            PositionActivity();
        }

        /// <summary>
        /// Widening column c shifts every column at or after c, so each overlay whose column index
        /// is at least c is moved. A change to Pattern (index 1) moves all four sets of overlays; a
        /// change to Activity (index 4) moves only the activity pickers; a change to Module (index
        /// 0) moves all.
        /// </summary>
        private void lvwSettings_ColumnWidthChanged(object sender, ColumnWidthChangedEventArgs e)
        {
            if (e.ColumnIndex <= colPattern.Index)
            {
                PositionPattern();
            }
            if (e.ColumnIndex <= colBrightness.Index)
            {
                PositionBrightness();
            }
            if (e.ColumnIndex <= colRunning.Index)
            {
                PositionRunning();
            }
            if (e.ColumnIndex <= colActivity.Index)
            {
                PositionActivity();
            }
        }

        /// <summary>
        /// Uses the same rule as ColumnWidthChanged so the overlays follow the divider while it is
        /// being dragged.
        /// </summary>
        private void lvwSettings_ColumnWidthChanging(object sender, ColumnWidthChangingEventArgs e)
        {
            if (e.ColumnIndex <= colPattern.Index)
            {
                PositionPattern();
            }
            if (e.ColumnIndex <= colBrightness.Index)
            {
                PositionBrightness();
            }
            if (e.ColumnIndex <= colRunning.Index)
            {
                PositionRunning();
            }
            if (e.ColumnIndex <= colActivity.Index)
            {
                PositionActivity();
            }
        }

        /// <summary>
        /// x is the sum of the widths of the columns before Pattern; with the designer widths that
        /// is Module's 112. Each trackbar takes its row's y and the full column width.
        /// </summary>
        private void PositionPattern()
        {
            int x = 0;
            for (int index = 0; index < colPattern.Index; )
            {
                x += lvwSettings.Columns[index++].Width;
            }

            for (int index = 0; index < lvwSettings.Items.Count; index++)
            {
                int y = lvwSettings.Items[index].Position.Y;
                pattern[index].Location = new Point(x, y);
                pattern[index].Width = colPattern.Width;
            }
        }

        /// <summary>
        /// With the designer widths, x = 112 + 100 = 212.
        /// </summary>
        private void PositionBrightness()
        {
            int x = 0;
            for (int index = 0; index < colBrightness.Index; )
            {
                x += lvwSettings.Columns[index++].Width;
            }

            for (int index = 0; index < lvwSettings.Items.Count; index++)
            {
                int y = lvwSettings.Items[index].Position.Y;
                brightness[index].Location = new Point(x, y);
                brightness[index].Width = colBrightness.Width;
            }
        }

        private void PositionRunning()
        {
            int x = 0;
            for (int index = 0; index < colRunning.Index; )
            {
                x += lvwSettings.Columns[index++].Width;
            }
            // Centres the picker in the column: 112 + 100 + 110 = 322, plus (82 - 40) / 2 = 21,
            // gives 343. Every picker has width 40, so the first one's width serves for all.
            x += (colRunning.Width - running[0].Width) / 2;

            for (int index = 0; index < lvwSettings.Items.Count; index++)
            {
                int y = lvwSettings.Items[index].Position.Y;
                running[index].Location = new Point(x, y);
            }
        }

        private void PositionActivity()
        {
            int x = 0;
            for (int index = 0; index < colActivity.Index; )
            {
                x += lvwSettings.Columns[index++].Width;
            }
            // With the designer widths: 322 + 82 = 404, plus (83 - 40) / 2 = 21, gives 425.
            x += (colActivity.Width - activity[0].Width) / 2;

            for (int index = 0; index < lvwSettings.Items.Count; index++)
            {
                int y = lvwSettings.Items[index].Position.Y;
                activity[index].Location = new Point(x, y);
            }
        }

        private void lvwSettings_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The event also fires when the selection is cleared, leaving no index to read.
            if (lvwSettings.SelectedIndices.Count < 1)
            {
                return;
            }
            selectedModule = motherboard.ProgrammableTracerModules[lvwSettings.SelectedIndices[0]];

            lblVoltage.Text = selectedModule.Voltage.ToString();
            lblRevision.Text = selectedModule.Revision.ToString();
            double uptime = selectedModule.Uptime;
            double usage  = selectedModule.Usage;

            // Uptime is divided by 86400 seconds per day and truncated by the long cast, so 200000
            // shows "2 days".
            lblUptime.Text = String.Format("{0} days", ((long)(uptime / 86400)).ToString());
            // Double division, so an uptime of 0 gives infinity (labelled High) or NaN when usage
            // is also 0 (labelled Very Low).
            double usagePerSecond = usage / uptime;
            lblUsage.Text = usage.ToString();

            // Rate bands, each bound exclusive. For example, usage 1e12 over 200000 seconds gives
            // 5e6, which is labelled Typical.
            if (usagePerSecond > 7000000.0)
            {
                lblUsage.Text += " (High)";
            }
            else if (usagePerSecond > 4000000.0)
            {
                lblUsage.Text += " (Typical)";
            }
            else if (usagePerSecond > 1500000.0)
            {
                lblUsage.Text += " (Low)";
            }
            else
            {
                lblUsage.Text += " (Very Low)";
            }
        }


        /// <summary>
        /// Left empty because, in Details view, DrawSubItem paints every column.
        /// </summary>
        private void lvwSettings_DrawItem(object sender, DrawListViewItemEventArgs e)
        {
        }

        /// <summary>
        /// Column 0 is painted by hand with the icon and text; every other column falls back to
        /// default drawing.
        /// </summary>
        private void lvwSettings_DrawSubItem(object sender, DrawListViewSubItemEventArgs e)
        {
            if (sender.GetType() != typeof(ListView))
            {
                return;
            }

            ListView lv = (ListView)sender;

            if (e.ColumnIndex == 0)
            {
                int nudge = 4;
                // The cast applies before the halving, so the offset is truncated twice and may
                // sit one pixel high.
                int textDrawingOffset = (int)(e.Bounds.Height - lv.Font.GetHeight()) / 2;
                int imageOffset = (e.Bounds.Height - e.Item.ImageList.ImageSize.Height) / 2;

                Brush backgroundBrush, textBrush;
                
                if (e.Item.Selected)
                {
                    // A selected row gets a horizontal gradient between the two highlight colours
                    // and white text.
                    backgroundBrush = new System.Drawing.Drawing2D.LinearGradientBrush(
                        e.Bounds, Program.HilightColorDark, Program.HilightColorLight, System.Drawing.Drawing2D.LinearGradientMode.Horizontal);
                    textBrush = new SolidBrush(Color.White);
                }
                else
                {
                    backgroundBrush = new SolidBrush(lv.BackColor);
                    textBrush = new SolidBrush(lv.ForeColor);
                }

                // The fill spans the full width of column 0, so it covers any previous drawing
                // there.
                e.Graphics.FillRectangle(backgroundBrush, new Rectangle(e.Bounds.X, e.Bounds.Y, lvwSettings.Columns[0].Width, e.Bounds.Height));

                e.Graphics.DrawImage(e.Item.ImageList.Images[e.Item.ImageIndex], new Point(e.Bounds.X + nudge, e.Bounds.Y + imageOffset));
                e.Graphics.DrawString(e.Item.Text, lvwSettings.Font, textBrush,
                    new Rectangle(e.Bounds.X + e.Item.ImageList.ImageSize.Width + nudge,
                                  e.Bounds.Y + textDrawingOffset,
                                  lv.Columns[e.ColumnIndex].Width - (e.Item.ImageList.ImageSize.Width + nudge),
                                  e.Bounds.Height - textDrawingOffset * 2));
                // The brushes are created on every paint and disposed here.
                backgroundBrush.Dispose();
                textBrush.Dispose();
            }
            else
            {
                e.DrawDefault = true;
            }
        }

        private void lvwSettings_DrawColumnHeader(object sender, DrawListViewColumnHeaderEventArgs e)
        {
            e.DrawDefault = true;
        }
    }
}
