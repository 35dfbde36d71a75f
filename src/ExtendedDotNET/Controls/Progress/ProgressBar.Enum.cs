/*
 * Defines the options for drawing a progress bar: its fill direction, edge shape, caption content,
 * flood style, and whether the fill is dashed or solid.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ExtendedDotNET.Controls.Progress
{
	public enum ProgressBarDirection
	{
		Horizontal,
		Vertical
	}

	public enum ProgressBarEdge
	{
		None,
		Rectangle,
		Rounded
	}

	public enum ProgressCaptionMode
	{
		None,
		Percent,
		Value,
		Custom
	}

	public enum ProgressFloodStyle
	{
		Standard,
		Horizontal
	}

	public enum ProgressStyle
	{
		Dashed,
		Solid
	}

}
