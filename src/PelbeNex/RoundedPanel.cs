/*
 * A container control that paints its own background as a rounded rectangle. It first draws the
 * parent's background and content under its bounds, so the area outside the curved corners shows
 * the parent, then fills a rounded path with BackColor and outlines it with ForeColor. Changing
 * BorderThickness or ArcSize resets the padding so child controls sit inside the curve, and any
 * move or resize triggers a repaint.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace PelbeNex
{
    public class RoundedPanel : ContainerControl
    {
        int borderThickness;
        int arcSize;
        private IContainer components;

        public RoundedPanel()
        {
            borderThickness = 1;
            arcSize = 30;
            SetPadding();
            InitializeComponent();
        }

        public int BorderThickness
        {
            get { return borderThickness; }
            set
            {
                borderThickness = value;
                SetPadding();
                Invalidate();
            }
        }

        public int ArcSize
        {
            get { return arcSize; }
            set
            {
                arcSize = value;
                SetPadding();
                Invalidate();
            }
        }

        private void SetPadding()
        {
            // Integer division happens before the square root: with arcSize 30 and thickness 1,
            // 900/2 = 450, sqrt is about 21.21, 30 - 21.21 = 8.79, 1/2 = 0, and the cast truncates
            // this to a padding of 8 on every side.
            int inset = (int)(arcSize - Math.Sqrt(arcSize * arcSize / 2) + borderThickness / 2);
            Padding = new Padding(inset);
        }

        /// <summary>
        /// The parent's image under the panel changes with position, so the background has to be
        /// repainted after a move.
        /// </summary>
        protected override void OnMove(EventArgs e)
        {
            base.OnMove(e);
            Invalidate();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            Invalidate();
        }

        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
            GraphicsContainer gc = pevent.Graphics.BeginContainer();
            // Bounds is in the parent's coordinates, so it serves as the parent area to repaint.
            Rectangle parentRect = this.Bounds;
            // Shifting by -Left, -Top makes the parent's drawing of that area land at this
            // control's origin.
            pevent.Graphics.TranslateTransform(-this.Left, -this.Top);
            PaintEventArgs e = new PaintEventArgs(pevent.Graphics, parentRect);
            this.InvokePaintBackground(Parent, e);
            this.InvokePaint(Parent, e);
            // The transform and container are restored before the panel's own shape is drawn in
            // client coordinates.
            pevent.Graphics.ResetTransform();
            pevent.Graphics.EndContainer(gc);
            Brush b = new SolidBrush(this.BackColor);
            Pen p = new Pen(this.ForeColor, BorderThickness);
            // The rectangle is inset by half the border so the pen, which is centred on the path,
            // stays inside the client area; with thickness 1 the half is 0 and only the width and
            // height shrink by 1.
            Rectangle rect = new Rectangle(ClientRectangle.X + borderThickness / 2, ClientRectangle.Y + borderThickness / 2, ClientRectangle.Width - borderThickness, ClientRectangle.Height - borderThickness);
            rect.Inflate(-1, -1);
            using (GraphicsPath path = RoundRectangle(rect))
            {
                pevent.Graphics.FillPath(b, path);
                // Smoothing is turned on only after the fill, so only the outline is antialiased.
                pevent.Graphics.SmoothingMode = SmoothingMode.HighQuality;
                pevent.Graphics.DrawPath(p, path);
            }
            p.Dispose();
            b.Dispose();
        }

        /// <summary>
        /// Each corner is an arcSize-by-arcSize ellipse arc, added clockwise from the top-left;
        /// CloseFigure and the arc order join them with straight edges.
        /// </summary>
        private GraphicsPath RoundRectangle(Rectangle r)
        {
            GraphicsPath roundRect = new GraphicsPath();

            roundRect.AddArc(r.Left, r.Top, arcSize, arcSize, 180, 90); // Corner 1
            roundRect.AddArc(r.Right - arcSize, r.Top, arcSize, arcSize, 270, 90); // Corner 2
            roundRect.AddArc(r.Right - arcSize, r.Bottom - arcSize, arcSize, arcSize, 0, 90); // Corner 3
            roundRect.AddArc(r.Left, r.Bottom - arcSize, arcSize, arcSize, 90, 90); // Corner 4
            roundRect.CloseFigure();

            return roundRect;
        }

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
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
    }
}
