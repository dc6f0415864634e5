// Stand-in for TELTATRO.AppKit: CSHControl, the context-sensitive help glyph dialogs place in a corner.
// There is no help system here: it only draws a "?".
using System.Drawing;
using System.Windows.Forms;

namespace TELTATRO.AppKit
{
	public class CSHControl : Control
	{
		public CSHControl()
		{
			SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer, true);
			Size = new Size(21, 21);
			TabStop = false;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			Rectangle tCircle = new Rectangle(1, 1, Width - 3, Height - 3);
			e.Graphics.FillEllipse(SystemBrushes.Highlight, tCircle);
			TextRenderer.DrawText(e.Graphics, "?", Font, tCircle, SystemColors.HighlightText,
				TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
		}
	}
}
