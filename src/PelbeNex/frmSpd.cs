/*
 * Shows SPD data for the memory modules of the Motherboard passed to the constructor, in a
 * borderless form. On load the combo box is filled with the motherboard's modules and its first
 * entry is selected. Setting the selection raises SelectedIndexChanged, which rebuilds the list
 * view with a General group, a Supported Frequencies group and, when present, the XMP profile
 * groups. The list view is owner-drawn: lvwSpd_DrawItem paints each row's background, icon and
 * every column itself. FormatBytes and FormatHertz turn raw byte counts and hertz values into
 * display text.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Management;

using BraneNia.GalvaLix.Hardware;
using BraneNia.GalvaLix.Modules;

#endregion

namespace PelbeNex
{
    public class frmSpd : Form
    {
        #region Initialize

        #region Declarations

        // Motherboard object reference, set in the constructor.
        private Motherboard motherboard;

        /// <summary>
        /// Container that owns imlSmall and cboModule, so Dispose releases them together.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ListView lvwSpd;
        private System.Windows.Forms.ColumnHeader colField;
        private System.Windows.Forms.ColumnHeader colValue;
        private System.Windows.Forms.ColumnHeader colCL;
        private System.Windows.Forms.ColumnHeader colRCD;
        private System.Windows.Forms.ColumnHeader colRPD;
        private System.Windows.Forms.ColumnHeader colRAS;
        private System.Windows.Forms.ImageList imlSmall;
        private RoundedPanel rpOuter;
        private RoundedPanel rpInner;
        private System.Windows.Forms.Panel pnlTop;
        private System.Windows.Forms.Label lblModule;
        private JalrevelComboBox cboModule;
        #endregion

        #region Dispose Implementation
        /// <summary>
        /// Releases the designer components before the base form is disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Component Designer Implementation
        /// <summary>
        /// Builds the layout: rpOuter holds rpInner, which holds pnlTop docked at the top and
        /// lvwSpd filling the rest. lvwSpd has OwnerDraw set, so its three draw events do all the
        /// row painting.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmSpd));
            this.imlSmall = new System.Windows.Forms.ImageList(this.components);
            this.rpOuter = new PelbeNex.RoundedPanel();
            this.rpInner = new PelbeNex.RoundedPanel();
            this.lvwSpd = new System.Windows.Forms.ListView();
            this.colField = new System.Windows.Forms.ColumnHeader();
            this.colValue = new System.Windows.Forms.ColumnHeader();
            this.colCL = new System.Windows.Forms.ColumnHeader();
            this.colRCD = new System.Windows.Forms.ColumnHeader();
            this.colRPD = new System.Windows.Forms.ColumnHeader();
            this.colRAS = new System.Windows.Forms.ColumnHeader();
            this.pnlTop = new System.Windows.Forms.Panel();
            this.cboModule = new PelbeNex.JalrevelComboBox(this.components);
            this.lblModule = new System.Windows.Forms.Label();
            this.rpOuter.SuspendLayout();
            this.rpInner.SuspendLayout();
            this.pnlTop.SuspendLayout();
            this.SuspendLayout();
            // 
            // imlSmall
            // 
            this.imlSmall.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imlSmall.ImageStream")));
            this.imlSmall.TransparentColor = System.Drawing.Color.Transparent;
            this.imlSmall.Images.SetKeyName(0, "");
            this.imlSmall.Images.SetKeyName(1, "");
            this.imlSmall.Images.SetKeyName(2, "");
            this.imlSmall.Images.SetKeyName(3, "");
            this.imlSmall.Images.SetKeyName(4, "");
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
            this.rpOuter.Size = new System.Drawing.Size(642, 430);
            this.rpOuter.TabIndex = 3;
            this.rpOuter.Text = "roundedPanel1";
            // 
            // rpInner
            // 
            this.rpInner.ArcSize = 12;
            this.rpInner.BorderThickness = 1;
            this.rpInner.Controls.Add(this.lvwSpd);
            this.rpInner.Controls.Add(this.pnlTop);
            this.rpInner.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rpInner.ForeColor = System.Drawing.Color.White;
            this.rpInner.Location = new System.Drawing.Point(5, 5);
            this.rpInner.Name = "rpInner";
            this.rpInner.Padding = new System.Windows.Forms.Padding(3);
            this.rpInner.Size = new System.Drawing.Size(632, 420);
            this.rpInner.TabIndex = 0;
            this.rpInner.Text = "roundedPanel2";
            // 
            // lvwSpd
            // 
            this.lvwSpd.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.lvwSpd.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colField,
            this.colValue,
            this.colCL,
            this.colRCD,
            this.colRPD,
            this.colRAS});
            this.lvwSpd.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lvwSpd.ForeColor = System.Drawing.Color.Black;
            this.lvwSpd.FullRowSelect = true;
            this.lvwSpd.Location = new System.Drawing.Point(3, 41);
            this.lvwSpd.MultiSelect = false;
            this.lvwSpd.Name = "lvwSpd";
            this.lvwSpd.OwnerDraw = true;
            this.lvwSpd.Size = new System.Drawing.Size(626, 376);
            this.lvwSpd.SmallImageList = this.imlSmall;
            this.lvwSpd.TabIndex = 13;
            this.lvwSpd.UseCompatibleStateImageBehavior = false;
            this.lvwSpd.View = System.Windows.Forms.View.Details;
            this.lvwSpd.DrawColumnHeader += new System.Windows.Forms.DrawListViewColumnHeaderEventHandler(this.lvwSpd_DrawColumnHeader);
            this.lvwSpd.DrawItem += new System.Windows.Forms.DrawListViewItemEventHandler(this.lvwSpd_DrawItem);
            this.lvwSpd.DrawSubItem += new System.Windows.Forms.DrawListViewSubItemEventHandler(this.lvwSpd_DrawSubItem);
            // 
            // colField
            // 
            this.colField.Text = "Field";
            this.colField.Width = 130;
            // 
            // colValue
            // 
            this.colValue.Text = "Value";
            this.colValue.Width = 150;
            // 
            // colCL
            // 
            this.colCL.Text = "CL";
            this.colCL.Width = 50;
            // 
            // colRCD
            // 
            this.colRCD.Text = "RCD";
            this.colRCD.Width = 50;
            // 
            // colRPD
            // 
            this.colRPD.Text = "RPD";
            this.colRPD.Width = 50;
            // 
            // colRAS
            // 
            this.colRAS.Text = "RAS";
            this.colRAS.Width = 50;
            // 
            // pnlTop
            // 
            this.pnlTop.Controls.Add(this.cboModule);
            this.pnlTop.Controls.Add(this.lblModule);
            this.pnlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlTop.ForeColor = System.Drawing.Color.Black;
            this.pnlTop.Location = new System.Drawing.Point(3, 3);
            this.pnlTop.Name = "pnlTop";
            this.pnlTop.Size = new System.Drawing.Size(626, 38);
            this.pnlTop.TabIndex = 12;
            // 
            // cboModule
            // 
            this.cboModule.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cboModule.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboModule.FormattingEnabled = true;
            this.cboModule.Location = new System.Drawing.Point(48, 10);
            this.cboModule.Name = "cboModule";
            this.cboModule.Size = new System.Drawing.Size(121, 21);
            this.cboModule.TabIndex = 11;
            this.cboModule.SelectedIndexChanged += new System.EventHandler(this.cboModule_SelectedIndexChanged);
            // 
            // lblModule
            // 
            this.lblModule.AutoSize = true;
            this.lblModule.Location = new System.Drawing.Point(0, 13);
            this.lblModule.Name = "lblModule";
            this.lblModule.Size = new System.Drawing.Size(42, 13);
            this.lblModule.TabIndex = 10;
            this.lblModule.Text = "Module";
            // 
            // frmSpd
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(642, 430);
            this.Controls.Add(this.rpOuter);
            this.ForeColor = System.Drawing.Color.Black;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frmSpd";
            this.Text = "Module SPD Information";
            this.Load += new System.EventHandler(this.frmSpd_Load);
            this.rpOuter.ResumeLayout(false);
            this.rpInner.ResumeLayout(false);
            this.pnlTop.ResumeLayout(false);
            this.pnlTop.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        #region Constructor
        /// <summary>
        /// The motherboard is stored before InitializeComponent runs, and frmSpd_Load dereferences
        /// it, so a null argument throws when the form loads.
        /// </summary>
        public frmSpd(Motherboard motherboard)
        {
            this.motherboard = motherboard;
            InitializeComponent();
        }
        #endregion

        #endregion

        #region Events

        private void frmSpd_Load(object sender, EventArgs e)
        {
            // Seed the module combo box and select the first module.
            cboModule.Items.AddRange(motherboard.Modules.ToArray());
            // With no modules, setting index 0 throws ArgumentOutOfRangeException, and the list is
            // left empty. The selection change also raises cboModule_SelectedIndexChanged
            // synchronously, so this empty catch swallows any exception thrown while the list is
            // built.
            try
            {
                cboModule.SelectedIndex = 0;
            }
            catch (Exception) { }

            rpInner.BackColor = Program.BackgroundColor;
            lvwSpd.BackColor = Program.BackgroundColor;
        }

        /// <summary>
        /// Rebuilds every row for the selected module. SelectedItem is cast to Module, which
        /// matches the objects added in frmSpd_Load.
        /// </summary>
        private void cboModule_SelectedIndexChanged(object sender, EventArgs e)
        {
            int idx;
            Spd spd = ((Module)cboModule.SelectedItem).Spd;

            lvwSpd.BeginUpdate();

            // Items and groups are both cleared, so switching modules replaces the rows instead of
            // appending a second set of groups.
            lvwSpd.Items.Clear();
            lvwSpd.Groups.Clear();

            ListViewGroup grpGeneral = new ListViewGroup("General", "General");

            lvwSpd.Groups.Add(grpGeneral);

            // General rows use image index 0 and fill only the Field and Value columns.
            lvwSpd.Items.Add(new ListViewItem(new string[2] 
                { "Type", spd.ModuleType.ToString() }, 
                0, grpGeneral));

            lvwSpd.Items.Add(new ListViewItem(new string[2]
                { "Capacity", FormatBytes(spd.Capacity) }, 0, grpGeneral));

            lvwSpd.Items.Add(new ListViewItem(new string[2]
                { "Part Number", spd.PartNumber }, 0, grpGeneral));

            lvwSpd.Items.Add(new ListViewItem(new string[2]
                { "Banks", spd.Banks.ToString() }, 0, grpGeneral));

            lvwSpd.Items.Add(new ListViewItem(new string[2]
                { "Ranks", spd.Ranks.ToString() }, 0, grpGeneral));

            lvwSpd.Items.Add(new ListViewItem(new string[2]
                { "Bus Width", string.Format("{0}-bit", spd.BusWidth.ToString()) }, 0, grpGeneral));



            ListViewGroup grpSpeeds = new ListViewGroup("Supported Frequencies", "Supported Frequencies");

            lvwSpd.Groups.Add(grpSpeeds);

            // The four timing arrays are indexed with the same idx as clockSpeeds. Each must have
            // at least clockSpeeds.Length entries, or an IndexOutOfRangeException is thrown.
            int[] cl = spd.CasLatenciesSupported;
            int[] rcd = spd.RasToCasDelay;
            int[] ras = spd.Ras;
            int[] rpd = spd.RasPrechargeDelay;
            double[] clockSpeeds = spd.ClockSpeeds;

            for (idx = 0; idx < clockSpeeds.Length; idx++)
            {
                // Converts hertz to MHz and rounds to one decimal; for example, 666666666.7
                // becomes "666.7MHz".
                string strFreq = string.Format("{0}MHz", Math.Round(
                    clockSpeeds[idx] / Math.Pow(10, 6), 1).ToString());

                // The row fills the columns in header order: Field, Value, CL, RCD, RPD, RAS. RPD
                // is therefore written before RAS, although the arrays are fetched in the other
                // order.
                lvwSpd.Items.Add(new ListViewItem(
                    new string[6] { 
                        "Frequency", 
                        strFreq, 
                        cl[idx].ToString(), 
                        rcd[idx].ToString(), 
                        rpd[idx].ToString(), 
                        ras[idx].ToString() 
                    }, 1, grpSpeeds));
            }



            // A profile gets a group only when its Voltage is above zero; a profile with zero
            // voltage is skipped entirely.
            if (spd.SupportsXmp)
            {
                if (spd.XmpCertified.Voltage > 0)
                {
                    ListViewGroup grpXmpCertified = new ListViewGroup("XMP Certified", "XMP Certified");

                    lvwSpd.Groups.Add(grpXmpCertified);

                    // Profile rows use image 3, and voltage rows use image 2.
                    lvwSpd.Items.Add(new ListViewItem(new string[2]
                            { "Profile", string.Format("{0} - {1}", 
                                spd.XmpCertified.MemorySpeed, 
                                FormatHertz(spd.XmpCertified.MaxClockSpeed)) }, 
                        3, grpXmpCertified));

                    lvwSpd.Items.Add(new ListViewItem(new string[2]
                            { "Voltage", spd.XmpCertified.Voltage.ToString() },
                        2, grpXmpCertified));

                    // The JEDEC arrays are no longer needed at this point, so the locals are
                    // reused for the certified profile's timings.
                    cl = spd.XmpCertified.CasLatenciesSupported;
                    rcd = spd.XmpCertified.RasToCasDelay;
                    ras = spd.XmpCertified.Ras;
                    rpd = spd.XmpCertified.RasPrechargeDelay;
                    clockSpeeds = spd.XmpCertified.ClockSpeeds;

                    for (idx = 0; idx < clockSpeeds.Length; idx++)
                    {
                        // Only entries whose clock equals MaxClockSpeed exactly get a row. Because
                        // this is an exact double comparison, no match yields no row, and repeated
                        // matches yield several.
                        if (clockSpeeds[idx] == spd.XmpCertified.MaxClockSpeed)
                        {
                            lvwSpd.Items.Add(new ListViewItem(
                                new string[6] { 
                                    "Max Speed", 
                                    FormatHertz(clockSpeeds[idx]), 
                                    cl[idx].ToString(), 
                                    rcd[idx].ToString(), 
                                    rpd[idx].ToString(), 
                                    ras[idx].ToString() 
                                }, 1, grpXmpCertified));
                        }
                    }
                }

                // Builds the extreme profile the same way as the certified one, with its own group
                // and arrays.
                if (spd.XmpExtreme.Voltage > 0)
                {
                    ListViewGroup grpXmpExtreme = new ListViewGroup("XMP Extreme", "XMP Extreme");

                    lvwSpd.Groups.Add(grpXmpExtreme);

                    lvwSpd.Items.Add(new ListViewItem(new string[2]
                                { "Profile", string.Format("{0} - {1}", 
                                    spd.XmpExtreme.MemorySpeed, 
                                    FormatHertz(spd.XmpExtreme.MaxClockSpeed)) }, 
                        3, grpXmpExtreme));

                    lvwSpd.Items.Add(new ListViewItem(new string[2]
                            { "Voltage", spd.XmpExtreme.Voltage.ToString() },
                        2, grpXmpExtreme));

                    cl = spd.XmpExtreme.CasLatenciesSupported;
                    rcd = spd.XmpExtreme.RasToCasDelay;
                    ras = spd.XmpExtreme.Ras;
                    rpd = spd.XmpExtreme.RasPrechargeDelay;
                    clockSpeeds = spd.XmpExtreme.ClockSpeeds;

                    for (idx = 0; idx < clockSpeeds.Length; idx++)
                    {
                        if (clockSpeeds[idx] == spd.XmpExtreme.MaxClockSpeed)
                        {
                            lvwSpd.Items.Add(new ListViewItem(
                                new string[6] { 
                                    "Max Speed", 
                                    FormatHertz(clockSpeeds[idx]), 
                                    cl[idx].ToString(), 
                                    rcd[idx].ToString(), 
                                    rpd[idx].ToString(), 
                                    ras[idx].ToString() 
                                }, 1, grpXmpExtreme));
                        }
                    }
                }
            }

            // Items is never empty here, because the six General rows are always added, so index 0
            // is the "Type" row.
            lvwSpd.Items[0].Selected = true;

            lvwSpd.EndUpdate();

        }

        #endregion

        #region Methods

        /// <summary>
        /// Integer division tests whole decimal units. For example, 2147483648 gives 2147483648 /
        /// 1000000000 = 2, so the result is "2.147 GB". Values below 1000000, including negative
        /// ones, fall through to the byte form.
        /// </summary>
        private string FormatBytes(Int64 bytes)
        {
            if (bytes / 1000000000 > 0)
                return string.Format("{0} GB", Math.Round((bytes / Math.Pow(10, 9)), 3).ToString());

            if (bytes / 1000000 > 0)
                return string.Format("{0} MB", Math.Round((bytes / Math.Pow(10, 6)), 3).ToString());

            return string.Format("{0} B", Math.Round((double)bytes, 3).ToString());
        }

        /// <summary>
        /// The tests use strict greater-than, so exactly 1e9 is not above 1 and prints "1000MHz". A
        /// value of 1.6e9 prints "1.6 Ghz", with a space, while MHz and Hz carry no space.
        /// </summary>
        private string FormatHertz(double frequency)
        {
            if (frequency / Math.Pow(10, 9) > 1)
                return string.Format("{0} Ghz", Math.Round((frequency / Math.Pow(10, 9)), 1).ToString());

            if (frequency / Math.Pow(10, 6) > 1)
                return string.Format("{0}MHz", Math.Round((frequency / Math.Pow(10, 6)), 1).ToString());

            return string.Format("{0}Hz", Math.Round(frequency, 3).ToString());
        }

        /// <summary>
        /// Column headers keep the system's default drawing.
        /// </summary>
        private void lvwSpd_DrawColumnHeader(object sender, DrawListViewColumnHeaderEventArgs e)
        {
            e.DrawDefault = true;
        }

        /// <summary>
        /// Sets no DrawDefault, so nothing is painted per subitem; lvwSpd_DrawItem draws every
        /// column itself.
        /// </summary>
        private void lvwSpd_DrawSubItem(object sender, DrawListViewSubItemEventArgs e)
        {
            
        }

        private void lvwSpd_DrawItem(object sender, DrawListViewItemEventArgs e)
        {
            // This is an exact type match, so a sender of a ListView subclass is not painted.
            if (sender.GetType() != typeof(System.Windows.Forms.ListView))
                return;

            ListView lvw = (ListView)sender;

            Brush bckColor;

            Brush frgColor;

            const int PAD = 4;

            // Vertical inset that centers the text; for example, a row 17 pixels high with a
            // 13-pixel font gives (17 - 13) / 2 = 2.
            int x, offsetMiddle = (int)((e.Bounds.Height - lvw.Font.GetHeight()) / 2);

            // The icon is centered the same way. This relies on every row having an image list,
            // which lvwSpd's SmallImageList supplies.
            int middle = (e.Bounds.Height - e.Item.ImageList.ImageSize.Height) / 2;

            Rectangle rcTitle;

            // A selected row gets a horizontal highlight gradient with white text; other rows use
            // the list view's own colors.
            if (e.Item.Selected)
            {
                bckColor = new System.Drawing.Drawing2D.LinearGradientBrush(e.Bounds,
                    Program.HilightColorDark, Program.HilightColorLight,
                    System.Drawing.Drawing2D.LinearGradientMode.Horizontal);

                frgColor = new SolidBrush(Color.White);
            }
            else
            {
                bckColor = new SolidBrush(lvw.BackColor);
                frgColor = new SolidBrush(lvw.ForeColor);
            }

            // Paint the background.
            e.Graphics.FillRectangle(bckColor, e.Bounds);

            // Paint the image on the first subitem only.
            e.Graphics.DrawImage(e.Item.ImageList.Images[e.Item.ImageIndex],
                new Point(e.Bounds.X + PAD, e.Bounds.Y + middle));

            // The first-column text starts after the icon and PAD, and its width is the rest of
            // column 0, so the text is clipped there.
            rcTitle = new Rectangle(
                e.Bounds.X + e.Item.ImageList.ImageSize.Width + PAD,
                e.Bounds.Y + offsetMiddle,
                lvw.Columns[0].Width - (e.Item.ImageList.ImageSize.Width + PAD),
                e.Bounds.Height - offsetMiddle * 2);

            e.Graphics.DrawString(e.Item.Text, lvw.Font, frgColor, rcTitle);

            // Each later column starts at the running total of earlier widths plus PAD. For
            // example, with Field at 130, Value starts at x = 134 and CL at 134 + 150 = 284.
            x = lvw.Columns[0].Width + PAD;

            for (int i = 1; i < lvw.Columns.Count; i++)
            {
                Rectangle rcItem;

                // Two-column rows stop after Value. x advances only when a column is drawn, which
                // is harmless because subitems fill the columns contiguously.
                if (e.Item.SubItems.Count > i)
                {
                    rcItem = new Rectangle(
                    x,
                    e.Bounds.Y + offsetMiddle,
                    lvw.Columns[i].Width,
                    e.Bounds.Height - offsetMiddle * 2);

                    e.Graphics.DrawString(
                        e.Item.SubItems[i].Text,
                        lvw.Font,
                        frgColor,
                        rcItem);

                    x += lvw.Columns[i].Width;
                }

            }

            // Both brushes are created anew for every row, so they are disposed here each time.
            bckColor.Dispose();
            frgColor.Dispose();

        }

        #endregion
    }
}
