using LEDControl;

namespace PelbeNex
{
    partial class frmTracerLights
    {
        private System.ComponentModel.IContainer components = null;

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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmTracerLights));
            this.imlSmall = new System.Windows.Forms.ImageList(this.components);
            this.ttPattern = new System.Windows.Forms.ToolTip(this.components);
            this.rpOuter = new RoundedPanel();
            this.rpInner = new RoundedPanel();
            this.lvwSettings = new System.Windows.Forms.ListView();
            this.colModule = new System.Windows.Forms.ColumnHeader();
            this.colPattern = new System.Windows.Forms.ColumnHeader();
            this.colBrightness = new System.Windows.Forms.ColumnHeader();
            this.colRunning = new System.Windows.Forms.ColumnHeader();
            this.colActivity = new System.Windows.Forms.ColumnHeader();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.label5 = new System.Windows.Forms.Label();
            this.lblUptime = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.lblUsage = new System.Windows.Forms.Label();
            this.lblVoltage = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.lblRevision = new System.Windows.Forms.Label();
            this.rpOuter.SuspendLayout();
            this.rpInner.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // imlSmall
            // 
            this.imlSmall.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imlSmall.ImageStream")));
            this.imlSmall.TransparentColor = System.Drawing.Color.Transparent;
            this.imlSmall.Images.SetKeyName(0, "module.png");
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
            this.rpOuter.Size = new System.Drawing.Size(725, 496);
            this.rpOuter.TabIndex = 18;
            this.rpOuter.Text = "roundedPanel1";
            // 
            // rpInner
            // 
            this.rpInner.ArcSize = 12;
            this.rpInner.BorderThickness = 1;
            this.rpInner.Controls.Add(this.lvwSettings);
            this.rpInner.Controls.Add(this.tableLayoutPanel1);
            this.rpInner.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rpInner.ForeColor = System.Drawing.Color.White;
            this.rpInner.Location = new System.Drawing.Point(5, 5);
            this.rpInner.Name = "rpInner";
            this.rpInner.Padding = new System.Windows.Forms.Padding(3);
            this.rpInner.Size = new System.Drawing.Size(715, 486);
            this.rpInner.TabIndex = 0;
            this.rpInner.Text = "roundedPanel2";
            // 
            // lvwSettings
            // 
            this.lvwSettings.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colModule,
            this.colPattern,
            this.colBrightness,
            this.colRunning,
            this.colActivity});
            this.lvwSettings.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lvwSettings.Font = new System.Drawing.Font("Microsoft Sans Serif", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lvwSettings.Location = new System.Drawing.Point(3, 3);
            this.lvwSettings.Margin = new System.Windows.Forms.Padding(0);
            this.lvwSettings.MultiSelect = false;
            this.lvwSettings.Name = "lvwSettings";
            this.lvwSettings.OwnerDraw = true;
            this.lvwSettings.Size = new System.Drawing.Size(709, 437);
            this.lvwSettings.SmallImageList = this.imlSmall;
            this.lvwSettings.TabIndex = 36;
            this.lvwSettings.UseCompatibleStateImageBehavior = false;
            this.lvwSettings.View = System.Windows.Forms.View.Details;
            this.lvwSettings.DrawColumnHeader += new System.Windows.Forms.DrawListViewColumnHeaderEventHandler(this.lvwSettings_DrawColumnHeader);
            this.lvwSettings.DrawItem += new System.Windows.Forms.DrawListViewItemEventHandler(this.lvwSettings_DrawItem);
            this.lvwSettings.DrawSubItem += new System.Windows.Forms.DrawListViewSubItemEventHandler(this.lvwSettings_DrawSubItem);
            this.lvwSettings.SelectedIndexChanged += new System.EventHandler(this.lvwSettings_SelectedIndexChanged);
            // 
            // colModule
            // 
            this.colModule.Text = "Module";
            this.colModule.Width = 112;
            // 
            // colPattern
            // 
            this.colPattern.Text = "Pattern";
            this.colPattern.Width = 100;
            // 
            // colBrightness
            // 
            this.colBrightness.Text = "Brightness";
            this.colBrightness.Width = 110;
            // 
            // colRunning
            // 
            this.colRunning.Text = "Running";
            this.colRunning.Width = 82;
            // 
            // colActivity
            // 
            this.colActivity.Text = "Activity";
            this.colActivity.Width = 83;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 4;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 80F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 80F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Controls.Add(this.label5, 2, 1);
            this.tableLayoutPanel1.Controls.Add(this.lblUptime, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.label1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.lblUsage, 3, 0);
            this.tableLayoutPanel1.Controls.Add(this.lblVoltage, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.label3, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.label2, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.lblRevision, 3, 1);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(3, 440);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(709, 43);
            this.tableLayoutPanel1.TabIndex = 6;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label5.ForeColor = System.Drawing.Color.Black;
            this.label5.Location = new System.Drawing.Point(357, 21);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(62, 17);
            this.label5.TabIndex = 7;
            this.label5.Text = "Revision";
            // 
            // lblUptime
            // 
            this.lblUptime.AutoSize = true;
            this.lblUptime.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblUptime.ForeColor = System.Drawing.Color.Black;
            this.lblUptime.Location = new System.Drawing.Point(83, 21);
            this.lblUptime.Name = "lblUptime";
            this.lblUptime.Size = new System.Drawing.Size(50, 17);
            this.lblUptime.TabIndex = 6;
            this.lblUptime.Text = "Uptime";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.ForeColor = System.Drawing.Color.Black;
            this.label1.Location = new System.Drawing.Point(3, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(56, 17);
            this.label1.TabIndex = 0;
            this.label1.Text = "Voltage";
            // 
            // lblUsage
            // 
            this.lblUsage.AutoSize = true;
            this.lblUsage.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblUsage.ForeColor = System.Drawing.Color.Black;
            this.lblUsage.Location = new System.Drawing.Point(437, 0);
            this.lblUsage.Name = "lblUsage";
            this.lblUsage.Size = new System.Drawing.Size(47, 17);
            this.lblUsage.TabIndex = 5;
            this.lblUsage.Text = "Usage";
            // 
            // lblVoltage
            // 
            this.lblVoltage.AutoSize = true;
            this.lblVoltage.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblVoltage.ForeColor = System.Drawing.Color.Black;
            this.lblVoltage.Location = new System.Drawing.Point(83, 0);
            this.lblVoltage.Name = "lblVoltage";
            this.lblVoltage.Size = new System.Drawing.Size(54, 17);
            this.lblVoltage.TabIndex = 1;
            this.lblVoltage.Text = "Voltage";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.ForeColor = System.Drawing.Color.Black;
            this.label3.Location = new System.Drawing.Point(357, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(49, 17);
            this.label3.TabIndex = 4;
            this.label3.Text = "Usage";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.ForeColor = System.Drawing.Color.Black;
            this.label2.Location = new System.Drawing.Point(3, 21);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(52, 17);
            this.label2.TabIndex = 2;
            this.label2.Text = "Uptime";
            // 
            // lblRevision
            // 
            this.lblRevision.AutoSize = true;
            this.lblRevision.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblRevision.ForeColor = System.Drawing.Color.Black;
            this.lblRevision.Location = new System.Drawing.Point(437, 21);
            this.lblRevision.Name = "lblRevision";
            this.lblRevision.Size = new System.Drawing.Size(57, 17);
            this.lblRevision.TabIndex = 3;
            this.lblRevision.Text = "Revision";
            // 
            // frmTracerLights
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(725, 496);
            this.Controls.Add(this.rpOuter);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frmTracerLights";
            this.Text = "Tracer Lights";
            this.Load += new System.EventHandler(this.frmTracerLights_Load);
            // Attached after the column widths are set: Mono raises ColumnWidthChanged before the
            // list has a handle, when the position controls do not exist yet.
            this.lvwSettings.ColumnWidthChanged += new System.Windows.Forms.ColumnWidthChangedEventHandler(this.lvwSettings_ColumnWidthChanged);
            this.lvwSettings.ColumnWidthChanging += new System.Windows.Forms.ColumnWidthChangingEventHandler(this.lvwSettings_ColumnWidthChanging);
            this.rpOuter.ResumeLayout(false);
            this.rpInner.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
        }

        private RoundedPanel rpOuter;
        private RoundedPanel rpInner;
        private System.Windows.Forms.ListView lvwSettings;
        private System.Windows.Forms.ColumnHeader colModule;
        private System.Windows.Forms.ColumnHeader colPattern;
        private System.Windows.Forms.ColumnHeader colRunning;
        private System.Windows.Forms.ColumnHeader colActivity;
        private System.Windows.Forms.ImageList imlSmall;
        private System.Windows.Forms.ColumnHeader colBrightness;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label lblUsage;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label lblRevision;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label lblVoltage;
        private System.Windows.Forms.ToolTip ttPattern;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label lblUptime;
    }
}
