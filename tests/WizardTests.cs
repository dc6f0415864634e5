// The Import Flare Project Wizard as the application opens it (the example's RunWizard), driven as a user does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using TELTATRO.AppKit;
using TELTATRO.CatapultProjectImportUserInterfaceKit;
using TELTATRO.CatapultProjectKit;
using Xunit;

namespace Tests
{
	public class WizardTests : IDisposable
	{
		readonly Projects mDisk = new Projects();

		public void Dispose() => mDisk.Dispose();

		/// <summary>
		/// Searches every descendant by name; Single throws when zero or several controls match and
		/// the cast throws on a different type, so a renamed, duplicated or retyped control fails
		/// the test instead of being skipped.
		/// </summary>
		static T Find<T>(Control root, string name) where T : Control => (T)root.Controls.Find(name, true).Single();

		/// <summary>
		/// Buttons are matched by their caption inside the wizard's mButtonPanel, so a caption
		/// change makes Single throw.
		/// </summary>
		static void Click(WizardDialog w, string text) => Find<Panel>(w, "mButtonPanel").Controls.OfType<Button>().Single(b => b.Text == text).PerformClick();

		/// <summary>
		/// Lets the act take a plain Form, so PickSource can build this method by reflection for a
		/// type argument it only gets at run time.
		/// </summary>
		static void When<T>(Action<Form> act) where T : Form => UiThread.When<T>(f => act(f));

		// "...": Mono's file dialog is the internal CommonDialog.DialogForm. Once it lists the folder it starts in (its folder
		// thread must end before it closes), the file's path is typed into its file name and opened.
		static void PickSource(WizardDialog w, string file, string startFolder)
		{
			Action<Form> act = f =>
			{
				ListView files = f.Controls.OfType<ListView>().Single();
				// Pumps messages up to 250 times with a 20 ms pause, about 5 s in all, and stops
				// as soon as the file list has items; an empty list after that still falls through
				// to the asserts.
				for (int i = 0; i < 250 && files.Items.Count == 0; i++, Thread.Sleep(20))
					System.Windows.Forms.Application.DoEvents();
				// The folder box is told apart by its run-time type name, the file name box below
				// by being exactly a ComboBox with the editable DropDown style.
				Assert.Equal(startFolder, f.Controls.OfType<ComboBox>().Single(c => c.GetType().Name == "DirComboBox").Text);
				Assert.Contains("Flare Projects", f.Controls.OfType<ComboBox>().SelectMany(c => c.Items.Cast<object>()));
				f.Controls.OfType<ComboBox>().Single(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown).Text = file;
				f.Controls.OfType<Button>().Single(b => b.Text == "Open").PerformClick();
			};
			Type form = typeof(CommonDialog).GetNestedType("DialogForm", BindingFlags.NonPublic);
			// The nested form type is not public, so When<T> is closed over it by reflection; the
			// waiter is registered before the click, since the helper's When must be called before
			// the dialog opens.
			typeof(WizardTests).GetMethod(nameof(When), BindingFlags.NonPublic | BindingFlags.Static).MakeGenericMethod(form).Invoke(null, new object[] { act });
			Find<Button>(w, "mPickSource").PerformClick();
		}

		[Fact]
		public void WizardImportsTheChosenProjectAndSavesTheChoices()
		{
			mDisk.Project("src");
			string dst = mDisk.Project("dst"), src = mDisk.PathOf("src/src.flprj");
			mDisk.Write("src/Content/Topics/a.htm", "<html/>");
			mDisk.Write("src/Content/b.css");
			// The expected combo items come from CatapultProject's own loaders rather than
			// literals, so the checks below follow whatever those filters hold.
			var includes = new DialogItemList();
			var excludes = new DialogItemList();
			CatapultProject.LoadFileFilters(includes);
			CatapultProject.LoadExcludeFileFilters(excludes);
			// "..." starts in the folder last chosen (not where Mono's own dialog was last)
			Registry.Set("LastSourceFolder", mDisk.Root);
			// Set inside Run but asserted after it, because Run rethrows the first failure from
			// the acts before these flags are read.
			bool accepted = false, again = false;
			UiThread.Run(() =>
			{
				UiThread.When<ImportWizardDialog>(w =>
				{
					Assert.Equal(new[] { "Import Flare Project Wizard", "Import Flare Projects...", "Pick project to import" }, new[] { w.Text, w.WizardHeading, w.WizardSubheading });
					// Waited for from the start: an unexpected dialog then fails the test instead of hanging it
					UiThread.When<ResultDialog>(r =>
					{
						// Only a.htm is listed, the one file matching the include pattern chosen
						// on the options page; b.css is left out.
						Assert.Equal(new object[] { "a.htm" }, Find<DataGridView>(r, "mTable").Rows.Cast<DataGridViewRow>().Select(row => row.Cells["File"].Value));
						Find<Button>(r, "mOK").PerformClick();
					});
					PickSource(w, src, Path.GetFileName(mDisk.Root));
					Assert.Equal(src, Find<TextBox>(w, "sync_attribute_Source").Text);
					Find<CheckBox>(w, "sync_attribute_AutoSync").Checked = false;
					Find<CheckBox>(w, "sync_attribute_DeleteStale").Checked = true;
					Click(w, "Next >");
					Assert.Equal("Import Options", w.WizardSubheading);
					ComboBox include = Find<ComboBox>(w, "sync_attribute_IncludePattern"), exclude = Find<ComboBox>(w, "sync_attribute_ExcludePattern");
					Assert.Equal(includes, include.Items.Cast<string>());
					Assert.Equal(excludes, exclude.Items.Cast<string>());
					// A fresh options page shows "*.*" and the first exclude filter until the
					// include index is changed below.
					Assert.Equal(new[] { "*.*", excludes[0] }, new[] { include.Text, exclude.Text });
					include.SelectedIndex = includes.IndexOf("*.htm;*.html");
					Find<CheckBox>(w, "sync_attribute_IncludeLinkedFiles").Checked = true;
					Click(w, "Finish");
				});
				accepted = Example.Program.RunWizard(dst, null);

				// Again from the recent project
				UiThread.When<ImportWizardDialog>(w =>
				{
					TextBox source = Find<TextBox>(w, "sync_attribute_Source");
					UiThread.When<ResultDialog>(r =>
					{
						Find<Button>(r, "mUncheckAll").PerformClick();
						Find<Button>(r, "mOK").PerformClick();
					});
					Assert.Equal(src, source.Text);
					Assert.Contains(src, source.AutoCompleteCustomSource.Cast<string>());
					// This time the file dialog starts in "src", the folder of the file picked in
					// the first run.
					PickSource(w, src, "src");
					Click(w, "Finish");
				});
				// The second run passes src in, and its act expects the Source box already to hold
				// it and to offer it for auto-complete.
				again = Example.Program.RunWizard(dst, src);
			});
			Assert.True(accepted && again);
			Assert.Equal("<html/>", File.ReadAllText(mDisk.PathOf("dst/Content/Topics/a.htm")));
			// b.css was never copied, since "*.htm;*.html" does not match it.
			Assert.False(mDisk.Exists("dst/Content/b.css"));
			XElement saved = XElement.Load(mDisk.PathOf("dst/Project/Imports/src.flimpfl"));
			// Attributes are read in this order and compared as strings; the booleans reflect the
			// check boxes set in the first run.
			Assert.Equal(new[] { src, "*.htm;*.html", excludes[0], "False", "True", "True", "False", "False" },
				new[] { "Source", "IncludePattern", "ExcludePattern", "AutoSync", "DeleteStale", "IncludeLinkedFiles", "DeleteUnreferenced", "AutoExcludeNonTaggedFiles" }.Select(a => (string)saved.Attribute(a)));
			// The second import of the same source is saved as src1.flimpfl next to src.flimpfl.
			Assert.True(mDisk.Exists("dst/Project/Imports/src1.flimpfl"));
		}

		[Fact]
		public void NextWithASourceThatIsNoFileShowsTheErrorAndStaysOnStart()
		{
			string dst = mDisk.Project("dst"), cloud = mDisk.Project("cloud", "5"), other = mDisk.Project("other");
			Registry.Set("LastSourceFolder", mDisk.PathOf("cloud"));
			var messages = new List<string>();
			UiThread.Run(() =>
			{
				UiThread.When<ImportWizardDialog>(w =>
				{
					// An empty path, a relative one, an absolute missing one, and the relative one
					// again; the repeat must give the same message as the first relative try.
					foreach (string source in new[] { "", "missing/none.flprj", mDisk.PathOf("none/none.flprj"), "missing/none.flprj" })
					{
						// Count reaches 3 just before the fourth source, when each earlier source
						// has produced exactly one message.
						if (messages.Count == 3)
						{
							// A cloud project picked, then another typed: the picked one's central id is not taken for
							// the typed one, so a relative path is still checked after Back
							PickSource(w, cloud, "cloud");
							Find<TextBox>(w, "sync_attribute_Source").Text = other;
							Click(w, "Next >");
							Click(w, "< Back");
						}
						// A new waiter for each pass, because a waiter serves only one box and is
						// then removed.
						UiThread.When<UserAssistentBox>(box =>
						{
							messages.Add(box.Message);
							box.AcceptButton.PerformClick();
						});
						Find<TextBox>(w, "sync_attribute_Source").Text = source;
						Click(w, "Next >");
						Assert.IsType<ImportStartDialogPage>(w.CurrentPage);
					}
					Click(w, "Cancel");
				});
				// Cancel after the errors makes RunWizard report false.
				Assert.False(Example.Program.RunWizard(dst, null));
			});
			Assert.Equal(4, messages.Count);
			Assert.Contains("no path", messages[0]);
			Assert.Equal(messages[1], messages[3]);
			// A relative source is resolved against the target project's Project/Imports folder
			// before being reported.
			Assert.Contains(mDisk.PathOf("dst/Project/Imports/missing/none.flprj"), messages[1]);
			Assert.Contains(mDisk.PathOf("none/none.flprj"), messages[2]);
		}

		[Fact]
		public void CancelInAcceptImportedDocumentsReturnsToTheWizardAndLeavesTheTarget()
		{
			mDisk.Project("src");
			string dst = mDisk.Project("dst");
			mDisk.Write("src/Content/a.htm");
			UiThread.Run(() =>
			{
				UiThread.When<ImportWizardDialog>(w =>
				{
					UiThread.When<ResultDialog>(r =>
					{
						Assert.Equal(1, Find<DataGridView>(r, "mTable").Rows.Count);
						((Button)r.CancelButton).PerformClick();
					});
					Click(w, "Finish");
					// After Cancel in the result dialog, Finish leaves the wizard shown with no
					// DialogResult set.
					Assert.True(w.Visible && w.DialogResult == DialogResult.None);
					Click(w, "Cancel");
				});
				Assert.False(Example.Program.RunWizard(dst, mDisk.PathOf("src/src.flprj")));
			});
			// The folder holding dst contains dst alone afterwards.
			Assert.Equal(new[] { dst }, Directory.GetFileSystemEntries(Path.GetDirectoryName(dst)));
		}
	}
}
