// Stand-in for TELTATRO.AppKit: OutputTabControl, the tabbed log of a progress dialog (an "Output" tab and any tab
// a log line names), and LogFile, the log lines saved with a date and a description as one file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using TELTATRO.CoreKit;

namespace TELTATRO.AppKit
{
	public interface IOutputControl
	{
		void Log(string tab, string text);
		string GetText(string tab);
	}

	public class OutputTabControl : TabControl, IOutputControl
	{
		readonly Dictionary<string, TextBox> mBoxes = new Dictionary<string, TextBox>();
		readonly Dictionary<string, List<string>> mLines = new Dictionary<string, List<string>>();

		public OutputTabControl()
		{
			GetBox("Output");
		}

		public void Log(string tab, string text)
		{
			GetBox(tab).AppendText(text + Environment.NewLine);
			mLines[tab].Add(text);
		}

		public string GetText(string tab)
		{
			return mLines.TryGetValue(tab, out List<string> lines) ? string.Join(Environment.NewLine, lines) : "";
		}

		// Hands the lines of the Output tab to the log file
		public void WriteToFile(LogFile file)
		{
			file.Lines.AddRange(mLines["Output"]);
		}

		TextBox GetBox(string tab)
		{
			if (!mBoxes.TryGetValue(tab, out TextBox box))
			{
				box = new TextBox();
				box.Dock = DockStyle.Fill;
				box.Multiline = true;
				box.Name = "m" + tab + "Box";
				box.ReadOnly = true;
				box.ScrollBars = ScrollBars.Both;
				box.WordWrap = false;
				var page = new TabPage(tab);
				page.Name = tab;
				page.Controls.Add(box);
				TabPages.Add(page);
				mBoxes[tab] = box;
				mLines[tab] = new List<string>();
			}
			return box;
		}
	}

	public class LogFile
	{
		public static string Extension => "fllog";
		public DateTime Date { get; set; }
		public string Description { get; set; }
		internal List<string> Lines { get; } = new List<string>();

		// Writes description, date and lines to the file (creating its folder); reports a failure to the user
		public bool TrySaveWithUI(IUrl url, UserAssistent ua)
		{
			string path = url.ToFileSystemPath();
			try
			{
				Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path));
				var text = new List<string> { Description ?? "", "Date: " + Date.ToString("yyyy-MM-dd HH:mm:ss"), "" };
				text.AddRange(Lines);
				File.WriteAllLines(path, text);
				return true;
			}
			catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is ArgumentException || ex is NotSupportedException)
			{
				(ua ?? new UserAssistent()).ReportException(string.Format("The log file \"{0}\" could not be saved: {1}", path, ex.Message));
				return false;
			}
		}
	}
}
