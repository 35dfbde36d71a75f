/*
 * Wraps a System.Drawing Pen so its color, dash style and width show as expandable sub-properties
 * in a property grid, while the Pen itself stays hidden from the grid and IntelliSense.
 */
using System.Drawing;
using System.ComponentModel;

namespace MitaTix
{
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class ChartPen
	{
		/// <summary>
		/// Each property reads and writes this one Pen, so changes show in the object that Pen
		/// returns.
		/// </summary>
		private Pen pen;

		public ChartPen()
		{
			pen = new Pen(Color.Black);
		}

		public Color Color 
		{
			get { return pen.Color; }
			set { pen.Color = value; }
		}

		public System.Drawing.Drawing2D.DashStyle DashStyle
		{
			get { return pen.DashStyle; }
			set { pen.DashStyle = value; }
		}

		public float Width
		{
			get { return pen.Width; }
			set { pen.Width = value; }
		}

		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public Pen Pen
		{
			get { return pen; }
		}
	}
}
