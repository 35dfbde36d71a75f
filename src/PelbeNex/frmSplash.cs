/*
 * Shows a borderless splash window with product name, version, a status line and a progress bar
 * estimated from elapsed time. On load it reads from the current user's registry how many
 * milliseconds the previous start took. Each timer tick turns elapsed time into a fraction of that
 * figure, raises opacity from MIN_OPACITY to full and repaints the bar. On closing it writes the
 * new elapsed time back and fades out; Status and Close can be called from another thread.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using Microsoft.Win32;

namespace PelbeNex
{
	/// <summary>
	/// Summary description for frmSplash.
	/// </summary>
	public class frmSplash : System.Windows.Forms.Form
	{
		/// <summary>
		/// Opacity at load and the base of the tick ramp.
		/// </summary>
		private const double MIN_OPACITY = 0.50;
		/// <summary>
		/// No Interval is set, so it ticks at the Windows Forms default of 100 ms; it lives in
		/// components and is disposed with the form.
		/// </summary>
		private System.Windows.Forms.Timer tmrProgress;
		private RoundedPanel rpOuter;
		private RoundedPanel rpInner;
		private System.Windows.Forms.Panel pnlInner;
		private System.Windows.Forms.Panel pnlProducts;
		private System.Windows.Forms.Label lblTimeRemaining;
		private System.Windows.Forms.Panel pnlStatus;
		private System.Windows.Forms.Label lblStatus;
		private System.Windows.Forms.Panel pnlApplicationInfo;
		private System.Windows.Forms.Label lblVersion;
		private System.Windows.Forms.Label lblProductName;
		private System.Windows.Forms.Panel pnlCopyright;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label5;
        private PictureBox pbLogo;
		private System.ComponentModel.IContainer components;

		public frmSplash()
		{
			// Key names under HKEY_CURRENT_USER, one per element; both registry methods walk it
			// and create missing keys.
			RegPath = new string[] { "Software", "GalvaLix", System.Windows.Forms.Application.ProductName };
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmSplash));
            this.tmrProgress = new System.Windows.Forms.Timer(this.components);
            this.rpOuter = new PelbeNex.RoundedPanel();
            this.rpInner = new PelbeNex.RoundedPanel();
            this.pnlInner = new System.Windows.Forms.Panel();
            this.pnlProducts = new System.Windows.Forms.Panel();
            this.lblTimeRemaining = new System.Windows.Forms.Label();
            this.pnlStatus = new System.Windows.Forms.Panel();
            this.lblStatus = new System.Windows.Forms.Label();
            this.pnlApplicationInfo = new System.Windows.Forms.Panel();
            this.lblVersion = new System.Windows.Forms.Label();
            this.lblProductName = new System.Windows.Forms.Label();
            this.pnlCopyright = new System.Windows.Forms.Panel();
            this.label6 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.pbLogo = new System.Windows.Forms.PictureBox();
            this.rpOuter.SuspendLayout();
            this.rpInner.SuspendLayout();
            this.pnlInner.SuspendLayout();
            this.pnlProducts.SuspendLayout();
            this.pnlApplicationInfo.SuspendLayout();
            this.pnlCopyright.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbLogo)).BeginInit();
            this.SuspendLayout();
            // 
            // tmrProgress
            // 
            this.tmrProgress.Tick += new System.EventHandler(this.tmrProgress_Tick);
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
            this.rpOuter.Size = new System.Drawing.Size(517, 267);
            this.rpOuter.TabIndex = 7;
            this.rpOuter.Text = "roundedPanel1";
            // 
            // rpInner
            // 
            this.rpInner.ArcSize = 12;
            this.rpInner.BorderThickness = 1;
            this.rpInner.Controls.Add(this.pnlInner);
            this.rpInner.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rpInner.ForeColor = System.Drawing.Color.White;
            this.rpInner.Location = new System.Drawing.Point(5, 5);
            this.rpInner.Name = "rpInner";
            this.rpInner.Padding = new System.Windows.Forms.Padding(3);
            this.rpInner.Size = new System.Drawing.Size(507, 257);
            this.rpInner.TabIndex = 0;
            this.rpInner.Text = "roundedPanel2";
            // 
            // pnlInner
            // 
            this.pnlInner.Controls.Add(this.pnlProducts);
            this.pnlInner.Controls.Add(this.pnlApplicationInfo);
            this.pnlInner.Controls.Add(this.pnlCopyright);
            this.pnlInner.Controls.Add(this.pbLogo);
            this.pnlInner.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlInner.ForeColor = System.Drawing.Color.Black;
            this.pnlInner.Location = new System.Drawing.Point(3, 3);
            this.pnlInner.Name = "pnlInner";
            this.pnlInner.Size = new System.Drawing.Size(501, 251);
            this.pnlInner.TabIndex = 0;
            // 
            // pnlProducts
            // 
            this.pnlProducts.Controls.Add(this.lblTimeRemaining);
            this.pnlProducts.Controls.Add(this.pnlStatus);
            this.pnlProducts.Controls.Add(this.lblStatus);
            this.pnlProducts.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlProducts.Location = new System.Drawing.Point(0, 133);
            this.pnlProducts.Name = "pnlProducts";
            this.pnlProducts.Size = new System.Drawing.Size(501, 83);
            this.pnlProducts.TabIndex = 30;
            // 
            // lblTimeRemaining
            // 
            this.lblTimeRemaining.BackColor = System.Drawing.Color.Transparent;
            this.lblTimeRemaining.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblTimeRemaining.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblTimeRemaining.Location = new System.Drawing.Point(0, 56);
            this.lblTimeRemaining.Name = "lblTimeRemaining";
            this.lblTimeRemaining.Size = new System.Drawing.Size(501, 16);
            this.lblTimeRemaining.TabIndex = 14;
            this.lblTimeRemaining.Text = "Time Remaining: 00:05";
            this.lblTimeRemaining.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.lblTimeRemaining.Visible = false;
            // 
            // pnlStatus
            // 
            this.pnlStatus.BackColor = System.Drawing.Color.Transparent;
            this.pnlStatus.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlStatus.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlStatus.Location = new System.Drawing.Point(0, 25);
            this.pnlStatus.Name = "pnlStatus";
            this.pnlStatus.Size = new System.Drawing.Size(501, 31);
            this.pnlStatus.TabIndex = 13;
            this.pnlStatus.Paint += new System.Windows.Forms.PaintEventHandler(this.pnlStatus_Paint);
            // 
            // lblStatus
            // 
            this.lblStatus.BackColor = System.Drawing.Color.Transparent;
            this.lblStatus.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblStatus.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblStatus.Location = new System.Drawing.Point(0, 0);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(501, 25);
            this.lblStatus.TabIndex = 12;
            this.lblStatus.Text = "Loading Applications...";
            this.lblStatus.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // pnlApplicationInfo
            // 
            this.pnlApplicationInfo.Controls.Add(this.lblVersion);
            this.pnlApplicationInfo.Controls.Add(this.lblProductName);
            this.pnlApplicationInfo.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlApplicationInfo.Location = new System.Drawing.Point(0, 84);
            this.pnlApplicationInfo.Name = "pnlApplicationInfo";
            this.pnlApplicationInfo.Size = new System.Drawing.Size(501, 49);
            this.pnlApplicationInfo.TabIndex = 29;
            // 
            // lblVersion
            // 
            this.lblVersion.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblVersion.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblVersion.ForeColor = System.Drawing.Color.Gray;
            this.lblVersion.Location = new System.Drawing.Point(0, 22);
            this.lblVersion.Margin = new System.Windows.Forms.Padding(6, 0, 3, 0);
            this.lblVersion.MaximumSize = new System.Drawing.Size(0, 28);
            this.lblVersion.Name = "lblVersion";
            this.lblVersion.Size = new System.Drawing.Size(501, 18);
            this.lblVersion.TabIndex = 24;
            this.lblVersion.Text = "Version 0.0.0.0";
            this.lblVersion.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblProductName
            // 
            this.lblProductName.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblProductName.Font = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblProductName.Location = new System.Drawing.Point(0, 0);
            this.lblProductName.Margin = new System.Windows.Forms.Padding(6, 0, 3, 0);
            this.lblProductName.MaximumSize = new System.Drawing.Size(0, 32);
            this.lblProductName.Name = "lblProductName";
            this.lblProductName.Size = new System.Drawing.Size(501, 22);
            this.lblProductName.TabIndex = 23;
            this.lblProductName.Text = "Product Name";
            this.lblProductName.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // pnlCopyright
            // 
            this.pnlCopyright.Controls.Add(this.label6);
            this.pnlCopyright.Controls.Add(this.label5);
            this.pnlCopyright.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlCopyright.Location = new System.Drawing.Point(0, 216);
            this.pnlCopyright.Name = "pnlCopyright";
            this.pnlCopyright.Size = new System.Drawing.Size(501, 35);
            this.pnlCopyright.TabIndex = 28;
            // 
            // label6
            // 
            this.label6.Dock = System.Windows.Forms.DockStyle.Top;
            this.label6.Location = new System.Drawing.Point(0, 13);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(501, 26);
            this.label6.TabIndex = 27;
            this.label6.Text = "BraneNia makes a complete line of conventional, industrial and military temperatur" +
    "e memory modules and products.  Visit us on the web at http://www.branenia.com.";
            this.label6.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // label5
            // 
            this.label5.Dock = System.Windows.Forms.DockStyle.Top;
            this.label5.Location = new System.Drawing.Point(0, 0);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(501, 13);
            this.label5.TabIndex = 26;
            this.label5.Text = "Copyright (c) 2011 BraneNia, All rights reserved.";
            this.label5.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // pbLogo
            // 
            this.pbLogo.Dock = System.Windows.Forms.DockStyle.Top;
            this.pbLogo.Image = ((System.Drawing.Image)(resources.GetObject("pbLogo.Image")));
            this.pbLogo.Location = new System.Drawing.Point(0, 0);
            this.pbLogo.Name = "pbLogo";
            this.pbLogo.Size = new System.Drawing.Size(501, 84);
            this.pbLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pbLogo.TabIndex = 1;
            this.pbLogo.TabStop = false;
            // 
            // frmSplash
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(517, 267);
            this.Controls.Add(this.rpOuter);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "frmSplash";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Closing += new System.ComponentModel.CancelEventHandler(this.frmSplash_Closing);
            this.Load += new System.EventHandler(this.frmSplash_Load);
            this.rpOuter.ResumeLayout(false);
            this.rpInner.ResumeLayout(false);
            this.pnlInner.ResumeLayout(false);
            this.pnlProducts.ResumeLayout(false);
            this.pnlApplicationInfo.ResumeLayout(false);
            this.pnlCopyright.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pbLogo)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Matches UpdateControlText so Status can pass it to Invoke with the label and text.
		/// </summary>
		delegate void UpdateControlTextEventHandler(Control control, string text);

		public void Close()
		{
			// Hides Form.Close and runs the base close on the form's thread through Invoke, which
			// needs the window handle to exist.
			this.Invoke(new ThreadStart(base.Close));
		}

		public string Status
		{
			get
			{
				return lblStatus.Text;
			}
			set
			{
				// From another thread, Invoke runs the update on the form's thread and needs the
				// window handle to exist already.
				if (this.InvokeRequired)
					this.Invoke(new UpdateControlTextEventHandler(UpdateControlText), lblStatus, value);
				else
					lblStatus.Text = value;
			}
		}

		private void UpdateControlText(Control control, string text)
		{
			control.Text = text;
		}

        #region Global Variables

        string[] RegPath = null;                // path to the registry key

        DateTime startDateTime = new DateTime();  // the time the program started
        int lastLoadTime = 0;                   // how long it took to load the program last time
        int ticks = 0;                          // number of ticks since the form loaded
        /// <summary>
        /// A fraction, not a percent: 1.0 means elapsed tick time has reached lastLoadTime.
        /// </summary>
        float percentComplete = 0;              // percent complete
        #endregion

        #region Private Methods

        #region Form Events

        private void frmSplash_Load(object sender, System.EventArgs e)
        {
            // Colors come from Program at load, overriding the designer values.
            rpInner.BackColor = Program.BackgroundColor;
            rpOuter.ForeColor = Program.BorderColor;

            // slap in the contents
            lblProductName.Text = System.Windows.Forms.Application.ProductName;
            lblVersion.Text = "Version " + System.Windows.Forms.Application.ProductVersion;

            ticks = 0;
            percentComplete = 0.0F;

            // make us transparent
            this.Opacity = MIN_OPACITY;

            // get the time that the application started loading
            startDateTime = DateTime.Now;

            // find out last application load time
            lastLoadTime = GetLastLoadTime();

            // start the progressBar timer
            tmrProgress.Enabled = true;
        }

        /// <summary>
        /// Runs on any close, so each shown splash records the time from Load to closing.
        /// </summary>
        private void frmSplash_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // get the time that the application finished loading
            TimeSpan ts = DateTime.Now - startDateTime;

            // save the load time
            SetLastLoadTime((int)ts.TotalMilliseconds);

            // fade out
            for (int i = (int)(this.Opacity * 25) - 2; i > 0; i--)
            {
                // Opacity falls in 1/25 steps: from 1.0, i starts at 23 and shows 0.92 down to
                // 0.04, about 10 ms each, blocking the form's thread meanwhile.
                this.Opacity = i / 25.0;
                System.Threading.Thread.Sleep(10);
            }
        }

        #endregion

        #region Registry Methods

        /// <summary>
        /// This method returns the application last load time
        /// </summary>
        /// <returns>The last load time of the application</returns>
        private int GetLastLoadTime()
        {
            RegistryKey rKey = Registry.CurrentUser;
            int i, j;

            // find the registry sub key
            for (i = 0; i < RegPath.Length; i++)
            {
                // Each step opens the child read-only and closes its parent; a missing child is
                // created under the path so far, rebuilt as text such as "Software\GalvaLix\" for
                // the third name and reopened writable.
                RegistryKey parent = rKey;
                rKey = rKey.OpenSubKey(RegPath[i]);
                parent.Close();

                // create the key if it does not exist
                if (rKey == null)
                {
                    string path = "";
                    for (j = 0; j < i; j++)
                    {
                        path += RegPath[j] + "\\";
                    }
                    parent = Registry.CurrentUser.OpenSubKey(path, true);

                    rKey = parent.CreateSubKey(RegPath[i]);
                    parent.Close();
                }
            }

            // return the value
            int lastLoadTime = int.Parse(rKey.GetValue("LastLoadTime", (5000)).ToString());
            rKey.Close();
            // Parsed from text because SetLastLoadTime stores a string; 5000 when the value is
            // absent.
            return lastLoadTime;
        }

        /// <summary>
        /// This method sets the application last load time
        /// </summary>
        private void SetLastLoadTime(int dwMilliseconds)
        {
            RegistryKey rKey = Registry.CurrentUser;
            int i, j;

            // find the registry sub key
            for (i = 0; i < RegPath.Length; i++)
            {
                RegistryKey parent = rKey;
                // Opened writable here, unlike in GetLastLoadTime, because SetValue needs write
                // access.
                rKey = rKey.OpenSubKey(RegPath[i], true);
                parent.Close();

                // create the key if it does not exist
                if (rKey == null)
                {
                    string path = "";
                    for (j = 0; j < i; j++)
                    {
                        path += RegPath[j] + "\\";
                    }
                    parent = Registry.CurrentUser.OpenSubKey(path, true);

                    rKey = parent.CreateSubKey(RegPath[i]);
                    parent.Close();
                }
            }

            // set the value
            rKey.SetValue("LastLoadTime", dwMilliseconds.ToString());
            rKey.Close();
        }

        #endregion

        #region UI Updating Methods

        /// <summary>
        /// This method updates the total browsing progress bar
        /// </summary>
        private void tmrProgress_Tick(object sender, System.EventArgs e)
        {
            // get percent complete of the timer
            percentComplete = (float)((++ticks) * tmrProgress.Interval) / lastLoadTime;

            // Example: lastLoadTime 5000 and 100 ms ticks give 0.2 at tick 10, so opacity 0.6, and
            // 1.0 at tick 50; beyond that nothing changes. A lastLoadTime of 0 makes the float
            // division infinite, so nothing updates.
            if (percentComplete <= 1.0)
            {
                // set the opacity
                this.Opacity = percentComplete * (1.0 - MIN_OPACITY) + MIN_OPACITY;

                // update the progress bar
                pnlStatus.Invalidate();
            }
        }


        private void pnlStatus_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            // Above 0.01 the whole-percent factor is at least 1, so the gradient rectangle has
            // width for a panel 100 pixels or wider.
            if (percentComplete > 0.01)
            {
                // draw progress bar
                Rectangle bounds = pnlStatus.ClientRectangle;
                // Width is cut to a whole percent first: 0.376 gives 37, so a 500-pixel client
                // width fills 500 * 37 / 100 = 185 pixels.
                Rectangle subBounds = new Rectangle(bounds.X, pnlStatus.ClientRectangle.Y, (pnlStatus.ClientRectangle.Width * (int)(percentComplete * 100)) / 100, pnlStatus.ClientRectangle.Height);
                LinearGradientBrush brush = new LinearGradientBrush(subBounds, Program.HilightColorDark, Program.HilightColorLight, LinearGradientMode.Horizontal);

                e.Graphics.FillRectangle(brush, subBounds);
                brush.Dispose();
            }

        }

        #endregion

        #endregion

    }
}
