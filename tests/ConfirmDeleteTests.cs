// Confirm Overwrite Documents, opened as the application opens it (the example's --confirm-overwrite): which changed
// documents to keep.
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using TELTATRO.AppKit;
using TELTATRO.CatapultProjectImportUserInterfaceKit;
using Xunit;

namespace Tests
{
	public class ConfirmDeleteTests : IDisposable
	{
		readonly Projects mDisk = new Projects();

		public void Dispose() => mDisk.Dispose();

		[Fact]
		public void ListsPreviewsAndKeepsTheUncheckedDocuments()
		{
			string project = mDisk.Project("p");
			foreach (string file in new[] { "p/Content/T/a.htm", "p/Content/s.css" })
				mDisk.Write(file, "<p>" + file + "</p>");
			// The fixed write time on s.css lets the expected row text name an exact date. a.htm
			// keeps its real time, which the assertion reads back with File.GetLastWriteTime.
			File.SetLastWriteTime(mDisk.PathOf("p/Content/s.css"), new DateTime(2020, 1, 2, 3, 4, 5));

			// Run queues act for the dialog, runs the example on the UI thread and returns what
			// the example printed with the exit code appended. For example, output "Keep <path>\n"
			// followed by 0 gives "Keep <path>\n0".
			string Run(Action<ConfirmDeleteDialog> act)
			{
				string output = null;
				UiThread.Run(() =>
				{
					// The action is queued before the example starts, so it is waiting when the
					// dialog appears.
					UiThread.When(act);
					output = Projects.RunExample(out int exitCode, "--confirm-overwrite", project, mDisk.PathOf("p/Content/T/a.htm"), mDisk.PathOf("p/Content/s.css"));
					output += exitCode;
				});
				return output;
			}

			string ok = Run(d =>
			{
				var table = (DataGridView)d.Controls.Find("mTable", true)[0];
				var preview = (CustomWebBrowser)d.Controls.Find("mBrowser", true)[0];
				Assert.Equal("Confirm Overwrite Documents", d.Text);
				Assert.StartsWith("Some previously imported documents have been changed, do you want to overwrite these?", d.Controls.Find("label1", true)[0].Text);
				Assert.IsType<SplitContainer>(table.Parent.Parent);
				Assert.Equal(new[] { "Overwrite", "File", "Modified Date", "Type", "Folder" }, table.Columns.Cast<DataGridViewColumn>().Take(5).Select(c => c.HeaderText));
				// Both rows start unchecked (False). Type is the extension without its dot, and
				// Folder is the path inside the project with forward slashes, e.g. "Content/T".
				Assert.Equal(new[] { "False|a.htm|" + File.GetLastWriteTime(mDisk.PathOf("p/Content/T/a.htm")) + "|htm|Content/T", "False|s.css|" + new DateTime(2020, 1, 2, 3, 4, 5) + "|css|Content" },
					table.Rows.Cast<DataGridViewRow>().Select(r => string.Join("|", r.Cells.Cast<DataGridViewCell>().Take(5).Select(c => c.Value))));
				// With nothing selected the preview reads "no selection". The stylesheet gets "no
				// preview", and only the topic shows its content.
				table.ClearSelection();
				Assert.Equal("no selection", preview.ShownText);
				table.Rows[1].Selected = true;
				Assert.Equal("no preview", preview.ShownText);
				// The selection is cleared before row 0 is selected, so only one row is selected
				// when the preview is read.
				table.ClearSelection();
				table.Rows[0].Selected = true;
				Assert.Equal("<p>p/Content/T/a.htm</p>", preview.ShownText);
				// Only a.htm is checked, so s.css alone stays unchecked and is reported as "Keep
				// <path>" before exit code 0.
				table.Rows[0].Cells["Overwrite"].Value = true;
				((Button)d.AcceptButton).PerformClick();
			});
			Assert.Equal("Keep " + mDisk.PathOf("p/Content/s.css") + "\n0", ok);
			// Cancel prints nothing and ends with exit code 1.
			Assert.Equal("1", Run(d => ((Button)d.CancelButton).PerformClick()));
		}
	}
}
