/*
 * A single-line label that grows its font until the text just fits the parent's width, re-running
 * the fit each time it is given a size. Each fit is logged through DEBUG.WriteLine.
 */
using melvoza.Services;
using melvoza.Services.Constants;
using System.Runtime.CompilerServices;

namespace melvoza.Controls;

public class DynamicLabel : Label
{
	public DynamicLabel()
	{
		this.LineBreakMode = LineBreakMode.NoWrap;
	}

	protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
	{
		base.OnPropertyChanged(propertyName);
	}

	protected override void OnSizeAllocated(double width, double height)
	{
		base.OnSizeAllocated(width, height);
		// Each size allocation re-runs the fit, so the font follows width changes.
		AutoFontSize();
	}

	public void AutoFontSize()
	{
		// Does nothing until the label has a positive height.
		if (Height > 0)
		{
			DebugMessage dbgMsg = new DebugMessage();
			dbgMsg.Type = DebugMessageType.None;
			dbgMsg.Message = "AUTO FONT SIZE" + Environment.NewLine + Environment.NewLine + "OBJECT SIZE = { HEIGHT = " + this.Height.ToString() + ", WIDTH = " + this.Width.ToString() + "}" + Environment.NewLine;
			DEBUG.WriteLine(dbgMsg);

			Layout parentLayout;
			// The parent must be a Grid or a StackLayout; any other parent makes the cast throw.
			if (Parent is Grid)
			{
				parentLayout = (Grid)Parent;
			}
			else
			{
				parentLayout = (StackLayout)Parent;
			}
			double AvailableWidth = parentLayout.Width - parentLayout.Padding.Left - parentLayout.Padding.Right;
			double desiredFontSize = 20;
			double lastValidFontSize = 0;
			bool matched = false;

			// Starts at 20 and adds 1 while the unconstrained measured width stays below the
			// available width. On the first overflow it reverts to the last size that fitted, and
			// it stops at a cap of 160. If text fits at 20 through 27 but overflows at 28, the
			// result is 27. If 20 already overflows, the font stays at 20.
			while (!matched)
			{
				if (lastValidFontSize == 0)
				{
					this.FontSize = desiredFontSize;
					lastValidFontSize = desiredFontSize;
				}

				// Enough room, increase font size
				if (this.MeasureOverride(double.PositiveInfinity, double.PositiveInfinity).Width < AvailableWidth)
				{
					lastValidFontSize = this.FontSize;
					this.FontSize += 1;
				}

				// Overflow 
				else
				{
					this.FontSize = lastValidFontSize;
					matched = true;
				}

				if (lastValidFontSize >= 160)
					matched = true;
			}

		}

	}

	/// <summary>
	/// Sets FontSize as a side effect, measures without limits, logs the result, and returns the
	/// measured width.
	/// </summary>
	private double TextHeightForFontSize(double fontSize)
	{
		this.FontSize = fontSize;
		Size byPassSizeReq = this.MeasureOverride(double.PositiveInfinity, double.PositiveInfinity);

		DebugMessage dbgMsg = new DebugMessage();
		dbgMsg.Type = DebugMessageType.None;
		dbgMsg.Message = "TEXT HEIGHT FOR FONTSIZE" + Environment.NewLine + Environment.NewLine + "FONTSIZE = " + fontSize.ToString() + Environment.NewLine + "RESULT = { HEIGHT = " + byPassSizeReq.Height.ToString() + ", WIDTH = " + byPassSizeReq.Width.ToString() + "}" + Environment.NewLine;
		DEBUG.WriteLine(dbgMsg);

		return byPassSizeReq.Width;
	}

}
