// Stand-in for TELTATRO.AppKit: DPI scaling, the product brand, and the command router through which a dialog asks
// the editor to open a file.
using System;
using System.Drawing;
using System.Windows.Forms;
using TELTATRO.CoreKit;

namespace TELTATRO.AppKit
{
	public static class DpiScaleHelper
	{
		static float sDpiX;

		// Scales a width given for 96 DPI to the screen's DPI
		public static int GetScaledIntX(int value)
		{
			if (sDpiX <= 0)
			{
				try
				{
					using (Graphics g = Graphics.FromHwnd(IntPtr.Zero))
						sDpiX = g.DpiX;
				}
				catch (Exception)
				{
					sDpiX = 96;
				}
			}
			return (int)Math.Round(value * sDpiX / 96f);
		}
	}

	public enum Brand
	{
		Standard,
		Minimal,
	}

	public static class Branding
	{
		public static Brand Name { get; set; } = Brand.Standard;
	}

	public class Command
	{
		public object DefaultArgument { get; set; }
	}

	public class FileOpenThisFileCommand : Command
	{
	}

	public static class CommandRouter
	{
		// True while the application updates the UI after a focus change
		public static bool InChangedFocusUpdate { get; internal set; }

		// Ends the edit of the focused grid cell in the open windows
		public static void EndEditing()
		{
			foreach (Form form in System.Windows.Forms.Application.OpenForms)
			{
				Control c = form;
				while (c is ContainerControl container && container.ActiveControl != null)
					c = container.ActiveControl;
				for (; c != null; c = c.Parent)
					if (c is DataGridView grid)
					{
						grid.EndEdit();
						break;
					}
			}
		}

		public static bool TryInvoke(ProjectEditor editor, Control target, Command command, object argument)
		{
			if (command is FileOpenThisFileCommand && editor != null && (argument ?? command.DefaultArgument) is IUrl url)
			{
				editor.OpenDocument(url);
				return true;
			}
			return false;
		}
	}
}
