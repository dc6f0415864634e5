// Import conditions: the Options page's Edit... (the condition kit's dialog on the source's tags) and the kit's
// Import Conditions dialog as the application opens it (the example's --conditions: the editor, file changes on disk).
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using TELTATRO.AppKit;
using TELTATRO.CatapultProjectImportUserInterfaceKit;
using TELTATRO.CatapultProjectKit;
using TELTATRO.CoreKit;
using TELTATRO.XmlConditionsKit;
using TELTATRO.XmlConditionsUserInterfaceKit;
using Xunit;

namespace Tests
{
	public class ConditionTests : IDisposable
	{
		readonly Projects mDisk = new Projects();

		public void Dispose() => mDisk.Dispose();

		/// <summary>
		/// Each tag set file gives rows named "Set.Tag". For example, Set("p", "Default", "Print",
		/// "Web") yields the rows Default.Print and Default.Web.
		/// </summary>
		void Set(string project, string set, params string[] tags) => mDisk.Write(project + "/Project/ConditionTagSets/" + set + ".flcts",
			"<CatapultConditionTagSet>" + string.Concat(tags.Select(t => "<ConditionTag Name=\"" + t + "\" />")) + "</CatapultConditionTagSet>");

		/// <summary>
		/// The search is recursive and takes the first match. A name that is not found throws
		/// IndexOutOfRangeException from the [0].
		/// </summary>
		static T Find<T>(Control root, string name) where T : Control => (T)root.Controls.Find(name, true)[0];
		static void Click(Control root, string name) => Find<Button>(root, name).PerformClick();
		/// <summary>
		/// Wizard buttons are found by their caption inside mButtonPanel, not by control name.
		/// </summary>
		static void Wizard(Control w, string text) => Find<Panel>(w, "mButtonPanel").Controls.OfType<Button>().First(b => b.Text == text).PerformClick();
		/// <summary>
		/// The dialog holds the wrapper named mTable; the grid the tests read and edit is the
		/// wrapper's Inner.
		/// </summary>
		static ConditionTagTable Table(Control d) => Find<ConditionTagTableWrapper>(d, "mTable").Inner;
		/// <summary>
		/// Renders each row as Tag=Condition, joined by spaces. A row with no condition ends in
		/// "=", as in "Default.Print= Default.Web=".
		/// </summary>
		static string Rows(ConditionTagTable t) => string.Join(" ", t.Rows.Cast<DataGridViewRow>().Select(r => r.Cells["Tag"].Value + "=" + r.Cells["Condition"].Value));

		// Picks a tag's condition from its cell's drop-down list, as the author does
		static void Pick(Control d, string tag, string condition)
		{
			// The row is matched with ==, so the tag must be spelled exactly as the row shows it.
			// BeginEdit makes the editing control the combo box. Setting SelectedItem is then
			// committed by the table's own combo handler, with no EndEdit here.
			ConditionTagTable t = Table(d);
			t.CurrentCell = t.Rows.Cast<DataGridViewRow>().First(r => (string)r.Cells["Tag"].Value == tag).Cells["Condition"];
			t.BeginEdit(true);
			((ComboBox)t.EditingControl).SelectedItem = condition;
		}

		/// <summary>
		/// Polls every 20 ms and pumps messages with DoEvents so the open dialog can handle pending
		/// events such as a reload. The assert fails the test if done is still false after 10
		/// seconds.
		/// </summary>
		static void Until(Func<bool> done)
		{
			for (DateTime end = DateTime.Now.AddSeconds(10); !done(); Thread.Sleep(20))
			{
				Assert.True(DateTime.Now < end, "timed out");
				System.Windows.Forms.Application.DoEvents();
			}
		}

		[Fact]
		public void EditOnTheOptionsPageSetsTheExpressionTheImportApplies()
		{
			// In src, Print.htm is tagged Default.Print and Web.htm is tagged Default.Web; the
			// expression set below must keep the first and drop the second.
			mDisk.Project("dst");
			string src = mDisk.Project("src");
			Set("src", "Default", "Print", "Web");
			foreach (string tag in new[] { "Print", "Web" })
			{
				mDisk.Write("src/Content/" + tag + ".htm");
				mDisk.Tag("src/Content/" + tag + ".htm", "Default." + tag);
			}
			UiThread.Run(() =>
			{
				UiThread.When<ImportWizardDialog>(w =>
				{
					Wizard(w, "Next >");
					// Each handler is given to UiThread.When before the step that shows its
					// window; here the dialog's handler comes before the click on mEditExpression.
					UiThread.When<ConditionalExpressionDialogPage>(d =>
					{
						Assert.Equal("Default.Print= Default.Web=", Rows(Table(d)));
						Pick(d, "Default.Web", "exclude");
						Click(d, "mOK");
					});
					Click(w, "mEditExpression");
					// OK writes the dialog's expression back into the wizard's text box bound to
					// attribute_ConditionTagExpression.
					Assert.Equal("exclude[Default.Web]", Find<TextBox>(w, "sync_attribute_ConditionTagExpression").Text);
					UiThread.When<ResultDialog>(r => ((Button)r.AcceptButton).PerformClick());
					Wizard(w, "Finish");
				});
				// RunWizard returns true after Finish; after Cancel, as in the next test, it
				// returns false.
				Assert.True(Example.Program.RunWizard(mDisk.PathOf("dst/dst.flprj"), src));
			});
			// The expression is stored in the import file and also applied by the import:
			// Print.htm is copied and Web.htm is not.
			Assert.Contains("ConditionTagExpression=\"exclude[Default.Web]\"", File.ReadAllText(mDisk.PathOf("dst/Project/Imports/src.flimpfl")));
			Assert.True(mDisk.Exists("dst/Content/Print.htm"));
			Assert.False(mDisk.Exists("dst/Content/Web.htm"));
		}

		[Fact]
		public void EditWithoutALoadableSourceOrCancelledLeavesThePageAsItWas()
		{
			mDisk.Project("dst");
			string src = mDisk.Project("src");
			Set("src", "Default", "Print");
			var messages = new System.Collections.Generic.List<string>();
			UiThread.Run(() =>
			{
				UiThread.When<ImportWizardDialog>(w =>
				{
					Wizard(w, "Next >");
					// The first edit ends with OK and sets include[Default.Print]. The second
					// picks exclude but is cancelled, so it must leave include in place.
					UiThread.When<ConditionalExpressionDialogPage>(d => { Pick(d, "Default.Print", "include"); Click(d, "mOK"); });
					UiThread.When<ConditionalExpressionDialogPage>(d => { Pick(d, "Default.Print", "exclude"); Click(d, "mCancel"); });
					// One message box is expected for each of the three failing edits below. The
					// messages are kept in the order the boxes appear.
					for (int i = 0; i < 3; i++)
						UiThread.When<UserAssistentBox>(b => { messages.Add(b.Message); ((Button)b.AcceptButton).PerformClick(); });
					Click(w, "mEditExpression");
					Click(w, "mEditExpression");
					// The source stops being a project, then is gone, then the Source entry is emptied
					File.WriteAllText(src, "<html />");
					Click(w, "mEditExpression");
					File.Delete(src);
					Click(w, "mEditExpression");
					// Empties the wizard's text box bound to attribute_Source, so the fifth edit
					// has no source at all.
					Find<TextBox>(w, "sync_attribute_Source").Text = "";
					Click(w, "mEditExpression");
					// After a cancel and three failed edits, both the bound text box and the
					// PropertyBag still hold the expression from the first OK.
					Assert.Equal("include[Default.Print]", Find<TextBox>(w, "sync_attribute_ConditionTagExpression").Text);
					Assert.Equal("include[Default.Print]", w.PropertyBag["attribute_ConditionTagExpression"]);
					Wizard(w, "Cancel");
				});
				Assert.False(Example.Program.RunWizard(mDisk.PathOf("dst/dst.flprj"), src));
			});
			// The messages come in the order of the failures: a file that no longer loads as a
			// project, a missing file, then an empty Source.
			Assert.StartsWith("Failed to load project: ", messages[0]);
			Assert.Equal("Selected project does not exist:\n\t" + src, messages[1]);
			Assert.Equal("No source project has been selected.", messages[2]);
		}

		// Import Conditions as the application opens it (the example's --conditions); returns what the example printed
		string RunImportConditions(string expression, Action<ConditionalExpressionDialog> act)
		{
			string output = null;
			UiThread.Run(() =>
			{
				UiThread.When(act);
				output = Projects.RunExample(out int exitCode, "--conditions", mDisk.PathOf("p/p.flprj"), expression);
				Assert.Equal(0, exitCode);
			});
			return output;
		}

		[Fact]
		public void ImportConditionsShowsTheTagsOpensTheSetAndWritesTheExpressionBack()
		{
			mDisk.Project("p");
			Set("p", "Default", "Print", "Web");
			Set("p", "Release", "Beta");
			string output = RunImportConditions("include[Default.Print]", d =>
			{
				// The starting expression marks Default.Print include, while the other tags of
				// both sets get rows with no condition.
				Assert.Equal("Default.Print=include Default.Web= Release.Beta=", Rows(Table(d)));
				Pick(d, "Release.Beta", "exclude");
				// The display panel follows the pick at once, before OK, and shows the include and
				// exclude parts joined as one expression.
				Assert.Equal("include[Default.Print], exclude[Release.Beta]", Find<ExpressionDualDisplayPanel>(d, "mDisplayPanel").ExpressionString);
				Assert.True(Find<Button>(d, "mEdit").Enabled);
				Click(d, "mEdit");
				// The output shows Edit opened the set file of the picked tag's row,
				// Release.flcts, before OK printed the expression.
				Click(d, "mOK");
			});
			Assert.Equal("Opened " + mDisk.PathOf("p/Project/ConditionTagSets/Release.flcts") + "\nExpression: include[Default.Print], exclude[Release.Beta]\n", output);
		}

		[Fact]
		public void ImportConditionsReloadsTheTagsWhenATagSetChangesOnDisk()
		{
			mDisk.Project("p");
			Set("p", "Release");
			string output = RunImportConditions("", d =>
			{
				// The Release set has no tags yet, so the table has no rows and Edit is disabled.
				Assert.False(Find<Button>(d, "mEdit").Enabled);
				Set("p", "Release", "Beta");
				Until(() => Rows(Table(d)) == "Release.Beta=");
				// Edit is enabled exactly when the table has a selected cell after the reload.
				Assert.Equal(Table(d).SelectedCells.Count > 0, Find<Button>(d, "mEdit").Enabled);
				Pick(d, "Release.Beta", "exclude");
				Set("p", "Release", "Beta", "Gamma");
				// Adding Gamma to the file reloads the rows, and the exclude picked on Beta
				// survives the reload.
				Until(() => Rows(Table(d)) == "Release.Beta=exclude Release.Gamma=");
				Click(d, "mOK");
			});
			Assert.Equal("Expression: exclude[Release.Beta]\n", output);
		}

		[Fact]
		public void AnExpressionSetInTheTableAndReadBackExcludesTheSameFiles()
		{
			mDisk.Project("p");
			Set("p", "Default", "Print", "Web", "Screen");
			Set("p", "Release", "Beta");
			var project = new CatapultProject();
			project.Load(new Url(mDisk.PathOf("p/p.flprj"), UrlParseOptions.None, UriKind.Absolute));
			// Written with other letter case, an upper-case OR and spaces inside the brackets, to
			// check that the table matches tags ignoring case and trims them.
			const string written = "include[default.print OR Default.Web], exclude[ Release.Beta ]";
			UiThread.Run(() =>
			{
				using (var table = new ConditionTagTableWrapper { ConditionTagProvider = project, Value = written })
				{
					// The tags from the expression land on the project's existing rows, which keep
					// the project's spelling, so no lower-case rows are added.
					Assert.Equal("Default.Print=include Default.Web=include Default.Screen= Release.Beta=exclude", Rows(table.Inner));
					// Reading the table back gives "include[Default.Print or Default.Web],
					// exclude[Release.Beta]". Both forms are checked against the same four cases.
					foreach (string expression in new[] { written, table.Value })
					{
						var applyer = new ConditionApplyer(expression);
						// Print alone is in the include list, so it is kept.
						Assert.False(applyer.Exclude(new StringList("Default.Print", ',', true), false));
						// Screen is not included, but Web is, so the file is kept.
						Assert.False(applyer.Exclude(new StringList("Default.Screen,Default.Web", ',', true), false));
						// Screen alone matches no include tag, so it is excluded.
						Assert.True(applyer.Exclude(new StringList("Default.Screen", ',', true), false));
						// Print is included but Beta is excluded, and an excluded tag wins.
						Assert.True(applyer.Exclude(new StringList("Default.Print,Release.Beta", ',', true), false));
					}
				}
			});
		}
	}
}
