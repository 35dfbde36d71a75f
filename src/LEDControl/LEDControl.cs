/*
 * Windows Forms indicator lamp that fills its whole client area with a round or square light,
 * colored by its on/off state. Appearance properties store into private fields and request a
 * repaint, and OnPaint reads those fields to choose a fill color, a solid or gradient fill, and a
 * two-tone border. LedColor picks an inactive/active color pair from a fixed table. Setting either
 * color directly to a value that differs from the preset's table entry switches the lamp to
 * Custom. Text, Font and the other inherited visual properties are hidden and ignore assignments.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;


namespace LEDControl
{
    /// <summary>
    /// Indicator lamp that paints its on/off State as a round or square lamp. Every appearance
    /// setter calls an On...Changed method, which invalidates the control and then raises the
    /// matching event; BorderSize, which has no event, only invalidates it.
    /// </summary>
    [DefaultProperty("State")]
    [DefaultEvent("LedStateChanged")]
    public class LEDControl : Control
    {
        /* PRIVATE FIELDS */
        public const int LEDSize = 16;
        private LEDColor ledColor;
        private LEDShape ledShape;
        private LEDStyle ledStyle;
        private bool ledState;
        private int ledBorderSize;
        private Color ledBorderColor1;
        private Color ledBorderColor2;
        private Color ledActiveColor;
        private Color ledInactiveColor;
        /// <summary>
        /// Color pairs for the presets: index 2n is the inactive color and 2n+1 the active color of
        /// the preset whose int value is n. For example, n = 1 reads indices 2 and 3 (DarkGreen,
        /// Lime). With eight entries, any non-Custom LEDColor must cast to 0 through 3.
        /// </summary>
        private Color[] ledColors;

        /* EVENTS */
        private EventHandler onLedShapeChanged;
        /// <summary>
        /// Backing delegates for the custom events below. The add and remove accessors combine
        /// handlers into these fields, and the matching On... method invokes them when they are
        /// non-null.
        /// </summary>
        private EventHandler onLedStateChanged;
        private EventHandler onLedColorChanged;
        private EventHandler onLedStyleChanged;
        private EventHandler onLedActiveColorChanged;
        private EventHandler onLedInactiveColorChanged;
        private EventHandler onLedBorderColorChanged;
        

        /* PUBLIC PROPERTIES */

        [DefaultValue(LEDShape.Round)]
        [Category("Appearance")]
        [Description("Controls how the control paints")]
        [Bindable(true)]
        public LEDShape Shape
        {
            get
            {
                return ledShape;
            }
            set
            {
                // There is no equality check, so assigning the current value still repaints and
                // raises LedShapeChanged; the other setters behave the same way.
                ledShape = value;
                OnLedShapeChanged(EventArgs.Empty);
            }
        }

        [DefaultValue(false)]
        [Category("Appearance")]
        [Description("Controls how the control paints")]
        [Bindable(true)]
        public bool State
        {
            get
            {
                return ledState;
            }
            set
            {
                ledState = value;
                OnLedStateChanged(EventArgs.Empty);
            }
        }

        [DefaultValue(typeof(LEDStyle), "Lighted")]
        [Category("Appearance")]
        [Description("Controls how the control paints")]
        [Bindable(true)]
        public LEDStyle Style
        {
            get
            {
                return ledStyle;
            }
            set
            {
                ledStyle = value;
                OnLedStyleChanged(EventArgs.Empty);
            }
        }

        [DefaultValue(LEDColor.Red)]
        [Category("Appearance")]
        [Description("Controls how the control paints")]
        [Bindable(true)]
        public LEDColor LedColor
        {
            get
            {
                return ledColor;
            }
            set
            {
                ledColor = value;
                // Custom has no table entry, so choosing it keeps whatever active and inactive
                // colors are already set.
                if (ledColor != LEDColor.Custom)
                {
                    ledActiveColor = ledColors[((int)ledColor) * 2 + 1];
                    ledInactiveColor = ledColors[((int)ledColor) * 2];
                }
                // All three events fire in this order even when the preset and colors are
                // unchanged, so listeners on the color events also see preset switches.
                OnLedColorChanged(EventArgs.Empty);
                OnLedActiveColorChanged(EventArgs.Empty);
                OnLedInactiveColorChanged(EventArgs.Empty);
            }
        }

        [Category("Appearance")]
        [Description("Controls how the control paints")]
        [Bindable(true)]
        public Color LedActiveColor
        {
            get
            {
                return ledActiveColor;
            }
            set
            {
                ledActiveColor = value;
                // For a preset, the new color is compared with that preset's table entry. A
                // mismatch demotes the lamp to Custom and raises LedColorChanged before
                // LedActiveColorChanged. For example, Red plus Orange becomes Custom, while Red
                // plus Color.Red stays Red. Color equality also compares whether the color is a
                // named color, so Color.FromArgb(255, 0, 0) counts as different from Color.Red.
                if (ledColor != LEDColor.Custom)
                {
                    if (ledActiveColor != ledColors[((int)ledColor) * 2 + 1])
                    {
                        ledColor = LEDColor.Custom;
                        OnLedColorChanged(EventArgs.Empty);
                    }
                }
                OnLedActiveColorChanged(EventArgs.Empty);
            }
        }

        [Category("Appearance")]
        [Description("Controls how the control paints")]
        [Bindable(true)]
        public Color LedInactiveColor
        {
            get
            {
                return ledInactiveColor;
            }
            set
            {
                ledInactiveColor = value;
                // Same demotion rule as LedActiveColor, checked against the even (inactive) table
                // entry.
                if (ledColor != LEDColor.Custom)
                {
                    if (ledInactiveColor != ledColors[((int)ledColor) * 2])
                    {
                        ledColor = LEDColor.Custom;
                        OnLedColorChanged(EventArgs.Empty);
                    }
                }
                OnLedInactiveColorChanged(EventArgs.Empty);
            }
        }

        [DefaultValue(1)]
        [Category("Appearance")]
        [Description("Controls how the control paints")]
        [Bindable(true)]
        public int BorderSize
        {
            get
            {
                return ledBorderSize;
            }
            set
            {
                // The value is not validated. Values of 0 or less skip border drawing in OnPaint,
                // but pens of this width are still created on each paint.
                ledBorderSize = value;
                this.Invalidate();
            }
        }

        [DefaultValue(typeof(Color), "DimGray")]
        [Category("Appearance")]
        [Description("Controls how the control paints")]
        [Bindable(true)]
        public Color BorderColor1
        {
            get
            {
                return ledBorderColor1;
            }
            set
            {
                ledBorderColor1 = value;
                OnLedBorderColorChanged(EventArgs.Empty);
            }
        }

        [DefaultValue(typeof(Color), "WhiteSmoke")]
        [Category("Appearance")]
        [Description("Controls how the control paints")]
        [Bindable(true)]
        public Color BorderColor2
        {
            get
            {
                return ledBorderColor2;
            }
            set
            {
                ledBorderColor2 = value;
                OnLedBorderColorChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// ForeColor, Font, Cursor, BackgroundImage, Text and RightToLeft are each hidden from the
        /// property grid. Each has an empty setter, so assignments are dropped and reads return the
        /// base value.
        /// </summary>
        [Browsable(false)]
        public override Color ForeColor
        {

            get
            {
                return base.ForeColor;
            }
            set
            {
            }
        }

        [Browsable(false)]
        public override Font Font
        {

            get
            {
                return base.Font;
            }
            set
            {
            }
        }

        [Browsable(false)]
        public override Cursor Cursor
        {

            get
            {
                return base.Cursor;
            }
            set
            {
            }
        }

        [Browsable(false)]
        public override Image BackgroundImage
        {
            get
            {
                return base.BackgroundImage;
            }
            set
            {
            }
        }

        [Browsable(false)]
        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
            }
        }

        [Browsable(false)]
        public override RightToLeft RightToLeft
        {
            get
            {
                return base.RightToLeft;
            }
            set
            {
            }
        }

        public LEDControl()
        {
            // The table must be built before anything indexes it through LedColor or the color
            // setters.
            ledColors = new Color[] { 
                Color.DarkRed, Color.Red, 
				Color.DarkGreen, Color.Lime, 
				Color.Goldenrod, Color.Yellow, 
				Color.DarkBlue, Color.Blue
			};

            // Fields are written directly, so no change events fire during construction. Only
            // BorderSize goes through its setter, which only invalidates.
            ledColor = LEDColor.Red;
            ledActiveColor = Color.Red;
            ledInactiveColor = Color.DarkRed;
            ledState = false;
            ledShape = LEDShape.Round;
            ledStyle = LEDStyle.Lighted;
            Enabled = true;
            ledBorderColor1 = Color.DimGray;
            ledBorderColor2 = Color.WhiteSmoke;
            BorderSize = 1;

            // The default size is 16x16 pixels, matching LEDSize.
            this.Size = new Size(LEDSize, LEDSize);
        }

        /// <summary>
        /// Toggle goes through State, so it repaints and raises LedStateChanged before returning
        /// the new state.
        /// </summary>
        public bool Toggle()
        {
            State = !ledState;
            return ledState;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            int w = Width;
            int h = Height;
            Rectangle rect = new Rectangle(0, 0, w, h);
            Color col;
            // A disabled lamp always paints DarkGray, whatever its state or colors.
            if (Enabled)
                if (ledState)
                    col = ledActiveColor;
                else
                    col = ledInactiveColor;
            else
                col = Color.DarkGray;

            // The brush and pens are created on every paint and disposed at the end of this
            // method. The brush is used only by the Solid style, and the pens only when a border
            // is drawn.
            Brush brushLed = new SolidBrush(col);
            Pen borderPen1 = new Pen(ledBorderColor1, ledBorderSize);
            Pen borderPen2 = new Pen(ledBorderColor2, ledBorderSize);

            if (ledShape == LEDShape.Round)
            {
                if (ledStyle == LEDStyle.Solid)
                    e.Graphics.FillEllipse(brushLed, 0, 0, w, h);
                else
                {
                    // The path covers the ellipse that is filled, so the gradient runs from white
                    // at the center point out to the lamp color at the rim.
                    using (GraphicsPath path = new GraphicsPath())
                    {
                        path.AddEllipse(0, 0, w, h);
                        Color[] surroundColors = new Color[] { col };
                        using (PathGradientBrush grad = new PathGradientBrush(path))
                        {
                            grad.CenterColor = Color.White;
                            // Integer division places the highlight toward the upper left. For
                            // example, a 16x16 lamp centers it at (5, 5).
                            grad.CenterPoint = new PointF(w / 3, h / 3);
                            grad.SurroundColors = surroundColors;
                            e.Graphics.FillEllipse(grad, 0, 0, w, h);
                        }
                    }
                }
                if (BorderSize > 0)
                {
                    // The arc rectangle is inset by half the border width and shrunk by width
                    // minus one. With a 16x16 lamp, border 1 gives (0, 0, 16, 16) and border 3
                    // gives (1, 1, 14, 14). Angles run clockwise from the positive x-axis, so 125
                    // to 305 degrees covers the left and top half with BorderColor1, and 305 to
                    // 125 covers the right and bottom half with BorderColor2.
                    e.Graphics.DrawArc(borderPen1, (float)(ledBorderSize / 2),
                        (float)(ledBorderSize / 2), (float)(w - (ledBorderSize - 1)), (float)(h - (ledBorderSize - 1)),
                        125.0f, 180.0f);
                    e.Graphics.DrawArc(borderPen2, (float)(ledBorderSize / 2),
                        (float)(ledBorderSize / 2), (float)(w - (ledBorderSize - 1)), (float)(h - (ledBorderSize - 1)),
                        305.0f, 180.0f);
                }
            }
            else
            {
                if (ledStyle == LEDStyle.Solid)
                    e.Graphics.FillRectangle(brushLed, 0, 0, w, h);
                else
                {
                    using (GraphicsPath path = new GraphicsPath())
                    {
                        // No CenterPoint is set here, so the brush uses the path's own center
                        // point and the highlight sits in the middle of the square.
                        path.AddRectangle(rect);
                        Color[] surroundColors = new Color[] { col };
                        using (PathGradientBrush grad = new PathGradientBrush(path))
                        {
                            grad.CenterColor = Color.White;
                            grad.SurroundColors = surroundColors;
                            e.Graphics.FillRectangle(grad, 0, 0, w, h);
                        }
                    }
                }
                if (BorderSize > 0)
                {
                    // The square uses the colors the other way round from the round lamp:
                    // BorderColor2 draws the top and left edges, and BorderColor1 draws the bottom
                    // and right edges at w - 1 and h - 1, inside the client area.
                    e.Graphics.DrawLine(borderPen2, 0, 0, w, 0);
                    e.Graphics.DrawLine(borderPen2, 0, 0, 0, h);
                    e.Graphics.DrawLine(borderPen1, 0, h - 1, w - 1, h - 1);
                    e.Graphics.DrawLine(borderPen1, w - 1, 0, w - 1, h - 1);
                }
            }
            brushLed.Dispose();
            borderPen1.Dispose();
            borderPen2.Dispose();
            // The base call raises the Paint event after the lamp is drawn, so Paint handlers draw
            // on top of it.
            base.OnPaint(e);
        }

        /// <summary>
        /// The events use explicit accessors over private delegate fields rather than the inherited
        /// Events list.
        /// </summary>
        [Description("Raised when the LedShape changes")]
        public event EventHandler LedShapeChanged
        {
            add
            {
                onLedShapeChanged += value;
            }
            remove
            {
                onLedShapeChanged -= value;
            }
        }

        /// <summary>
        /// Invalidate only queues a repaint, so the handlers run before the control is redrawn.
        /// </summary>
        protected virtual void OnLedShapeChanged(EventArgs e)
        {
            this.Invalidate();
            if (onLedShapeChanged != null)
                onLedShapeChanged(this, e);
        }

        [Description("Raised when the LedState changes")]
        public event EventHandler LedStateChanged
        {
            add
            {
                onLedStateChanged += value;
            }
            remove
            {
                onLedStateChanged -= value;
            }
        }

        protected virtual void OnLedStateChanged(EventArgs e)
        {
            this.Invalidate();
            if (onLedStateChanged != null)
                onLedStateChanged(this, e);
        }

        [Description("Raised when the LedColor changes")]
        public event EventHandler LedColorChanged
        {
            add
            {
                onLedColorChanged += value;
            }
            remove
            {
                onLedColorChanged -= value;
            }
        }

        protected virtual void OnLedColorChanged(EventArgs e)
        {
            this.Invalidate();
            if (onLedColorChanged != null)
                onLedColorChanged(this, e);
        }


        /// <summary>
        /// Both BorderColor1 and BorderColor2 raise this event, and neither says which of the two
        /// changed.
        /// </summary>
        [Description("Raised when the LedColor changes")]
        public event EventHandler LedBorderColorChanged
        {
            add
            {
                onLedBorderColorChanged += value;
            }
            remove
            {
                onLedBorderColorChanged -= value;
            }
        }

        protected virtual void OnLedBorderColorChanged(EventArgs e)
        {
            this.Invalidate();
            if (onLedBorderColorChanged != null)
                onLedBorderColorChanged(this, e);
        }

        [Description("Raised when the LedActiveColor changes")]
        public event EventHandler LedActiveColorChanged
        {
            add
            {
                onLedActiveColorChanged += value;
            }
            remove
            {
                onLedActiveColorChanged -= value;
            }
        }

        protected virtual void OnLedActiveColorChanged(EventArgs e)
        {
            this.Invalidate();
            if (onLedActiveColorChanged != null)
                onLedActiveColorChanged(this, e);
        }

        [Description("Raised when the LedInactiveColor changes")]
        public event EventHandler LedInactiveColorChanged
        {
            add
            {
                onLedInactiveColorChanged += value;
            }
            remove
            {
                onLedInactiveColorChanged -= value;
            }
        }

        protected virtual void OnLedInactiveColorChanged(EventArgs e)
        {
            this.Invalidate();
            if (onLedInactiveColorChanged != null)
                onLedInactiveColorChanged(this, e);
        }

        [Description("Raised when the LedStyle changes")]
        public event EventHandler LedStyleChanged
        {
            add
            {
                onLedStyleChanged += value;
            }
            remove
            {
                onLedStyleChanged -= value;
            }
        }

        protected virtual void OnLedStyleChanged(EventArgs e)
        {
            this.Invalidate();
            if (onLedStyleChanged != null)
                onLedStyleChanged(this, e);
        }

        /// <summary>
        /// Windows Forms does not repaint the whole control on resize by default. The lamp is drawn
        /// to the full Width and Height, so the whole control is invalidated here to redraw it at
        /// the new size.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            this.Invalidate();
        }

    }
}
