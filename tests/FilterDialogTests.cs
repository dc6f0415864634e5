// The Options page's file filter dialogs: Edit... (Import File Filter) and its Add... (Import File Filter Designer).
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using TELTATRO.AppKit;
using TELTATRO.CatapultProjectImportUserInterfaceKit;
using Xunit;

namespace Tests
{
	/// <summary>
	/// xUnit makes a new instance for each test and disposes it afterwards, so each test gets its
	/// own project folder.
	/// </summary>
	public class FilterDialogTests : IDisposable
	{
		readonly Projects mDisk = new Projects();

		public void Dispose() => mDisk.Dispose();

		// The wizard on dst with source src, on its Options page
		void Options(Action<ImportWizardDialog> act)
		{
			string dst = mDisk.Project("dst"), src = mDisk.Project("src");
			UiThread.Run(() =>
			{
				// Next > moves the wizard on before act runs. Each act ends the wizard with Finish
				// or Cancel so that RunWizard can return.
				UiThread.When<ImportWizardDialog>(w => { Wiz(w, "Next >"); act(w); });
				Example.Program.RunWizard(dst, src);
			});
		}

		/// <summary>
		/// Controls.Find with true searches all nested controls. Indexing [0] throws when no
		/// control has the name.
		/// </summary>
		static T F<T>(Control f, string name) where T : Control => (T)f.Controls.Find(name, true)[0];
		static void Click(Control f, string name) => F<Button>(f, name).PerformClick();
		/// <summary>
		/// The wizard's buttons are found by their visible text inside mButtonPanel. First throws
		/// if no button has that text.
		/// </summary>
		static void Wiz(Control w, string text) => F<Control>(w, "mButtonPanel").Controls.OfType<Button>().First(b => b.Text == text).PerformClick();
		static void Ok(Form f) => ((Button)f.AcceptButton).PerformClick();
		static void Cancel(Form f) => ((Button)f.CancelButton).PerformClick();
		static DataGridViewRowCollection Rows(Control f) => F<DataGridView>(f, "mTable").Rows;
		static string[] Col(Control f, string column) => Rows(f).Cast<DataGridViewRow>().Select(r => (string)r.Cells[column].Value).ToArray();

		/// <summary>
		/// The handler is queued before the click that opens the dialog, so it is ready when the
		/// dialog shows. Add works the same way for the mAdd button.
		/// </summary>
		static void Edit(Control w, string button, Action<EditFilterDialog> act)
		{
			UiThread.When(act);
			Click(w, button);
		}

		static void Add(Control d, Action<AddFilterDialog> act)
		{
			UiThread.When(act);
			Click(d, "mAdd");
		}

		/// <summary>
		/// The selection is cleared first so that the given row ends up as the only selected row.
		/// </summary>
		static void Select(Control f, int row)
		{
			F<DataGridView>(f, "mTable").ClearSelection();
			Rows(f)[row].Selected = true;
		}

		[Fact]
		public void EditFilterListsRemovesAndReturnsPatternsThatTheImportHonours()
		{
			mDisk.Write("src/Content/a.htm");
			mDisk.Write("src/Content/b.css");
			mDisk.Write("src/Content/c.txt");
			Options(w =>
			{
				// The combo boxes hold semicolon-separated patterns. The edit dialog shows one row
				// per pattern, in the same order.
				ComboBox include = F<ComboBox>(w, "sync_attribute_IncludePattern"), exclude = F<ComboBox>(w, "sync_attribute_ExcludePattern");
				include.Text = "*.htm;*.css;*.txt";
				exclude.Text = "*.htm;*.css";
				Edit(w, "mEditIncludePattern", d =>
				{
					Assert.Equal("Import File Filter", d.Text);
					Assert.Equal(new[] { "*.htm", "*.css", "*.txt" }, Col(d, "Pattern"));
					Assert.Equal(new[] { "Topic", "Stylesheet" }, Col(d, "FileType").Take(2));
					F<DataGridView>(d, "mTable").SelectAll();
					Click(d, "mRemove");
					Assert.Empty(Rows(d));
					// Cancel discards the removal of every row, so both the combo text and the
					// property bag keep all three patterns.
					Cancel(d);
				});
				Assert.Equal("*.htm;*.css;*.txt", include.Text);
				Assert.Equal("*.htm;*.css;*.txt", w.PropertyBag.GetString("attribute_IncludePattern"));

				// Removing row 2 (*.txt) from include and row 0 (*.htm) from exclude leaves
				// include "*.htm;*.css" and exclude "*.css". After OK, both the combo text and
				// PropertyBag show these values.
				Edit(w, "mEditIncludePattern", d => { Select(d, 2); Click(d, "mRemove"); Ok(d); });
				Edit(w, "mEditExcludePattern", d => { Select(d, 0); Click(d, "mRemove"); Ok(d); });
				Assert.Equal("*.htm;*.css", include.Text);
				Assert.Equal("*.htm;*.css", w.PropertyBag.GetString("attribute_IncludePattern"));
				Assert.Equal("*.css", exclude.Text);
				Assert.Equal("*.css", w.PropertyBag.GetString("attribute_ExcludePattern"));
				// Finish shows a ResultDialog, accepted here, so the import runs with the edited
				// filters. a.htm is included and not excluded, so it is copied. b.css is excluded,
				// and c.txt is no longer included.
				UiThread.When<ResultDialog>(Ok);
				Wiz(w, "Finish");
			});
			Assert.True(mDisk.Exists("dst/Content/a.htm"));
			Assert.False(mDisk.Exists("dst/Content/b.css"));
			Assert.False(mDisk.Exists("dst/Content/c.txt"));
		}

		[Fact]
		public void FilterDesignerListsTheFileTypesAndAddsThePickedPattern()
		{
			Options(w =>
			{
				Edit(w, "mEditIncludePattern", d =>
				{
					Add(d, a =>
					{
						Assert.Equal("Import File Filter Designer", a.Text);
						string[] types = Col(a, "FileType");
						// The designer's type list must already be sorted by the current culture,
						// and it must leave out the three named types.
						Assert.Equal(types.OrderBy(t => t, StringComparer.CurrentCulture), types);
						Assert.Empty(types.Intersect(new[] { "Miscellaneous", "User Settings", "See Also Term Set" }));
						int topic = Array.IndexOf(types, "Topic"), css = Array.IndexOf(types, "Stylesheet");
						Assert.Equal("*.htm;*.html", Col(a, "Pattern")[topic]);
						Select(a, css);
						Assert.Equal("*.css", a.Pattern);
						// A user's double click: the first click selects the row
						Select(a, topic);
						typeof(DataGridView).GetMethod("OnCellDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance)
							.Invoke(F<DataGridView>(a, "mTable"), new object[] { new DataGridViewCellEventArgs(0, topic) });
						Assert.Equal(DialogResult.OK, a.DialogResult);
					});
					// The include list first held only *.*. The picked Topic pattern is appended
					// as a second row, and that new row becomes the only selected one.
					Assert.Equal(new[] { "*.*", "*.htm;*.html" }, Col(d, "Pattern"));
					Assert.Equal("Topic", Col(d, "FileType")[1]);
					Assert.Equal(new[] { 1 }, F<DataGridView>(d, "mTable").SelectedRows.Cast<DataGridViewRow>().Select(r => r.Index));
					Cancel(d);
				});
				Wiz(w, "Cancel");
			});
		}

		[Fact]
		public void UnknownTypeDuplicatePatternMinimalBrandAndEmptyPattern()
		{
			// These eight file types are listed by the designer under the standard brand and must
			// be missing under Brand.Minimal.
			string[] eight = { "Skin", "Alias", "Browse Sequence", "Master Page", "Search Filter Set", "Header", "Synonym", "Multimedia" };
			Options(w =>
			{
				F<ComboBox>(w, "sync_attribute_IncludePattern").Text = "*.htm;*.xyz";
				Edit(w, "mEditIncludePattern", d =>
				{
					// *.xyz matches no known file type, so its row is labelled "Some File(s)".
					Assert.Equal(new[] { "Topic", "Some File(s)" }, Col(d, "FileType"));
					string[] all = null;
					// Row 1 is selected before Add. Adding *.htm, which is already listed, adds no
					// row and moves the selection to the existing row 0.
					Select(d, 1);
					Add(d, a =>
					{
						all = Col(a, "FileType");
						// An empty pattern disables OK, and a non-empty one enables it again.
						a.Pattern = "";
						Assert.False(F<Button>(a, "mOK").Enabled);
						a.Pattern = "*.htm";
						Assert.True(F<Button>(a, "mOK").Enabled);
						Ok(a);
					});
					Assert.Equal(new[] { "*.htm", "*.xyz" }, Col(d, "Pattern"));
					Assert.True(Rows(d)[0].Selected && !Rows(d)[1].Selected);

					// Branding.Name is shared static state. The finally restores Brand.Standard
					// even when an assertion fails, so later tests see the standard list.
					Branding.Name = Brand.Minimal;
					try
					{
						Add(d, a => { Assert.Equal(all.Where(t => !eight.Contains(t)), Col(a, "FileType")); Cancel(a); });
					}
					finally
					{
						Branding.Name = Brand.Standard;
					}
					// All eight types appear in the standard list captured earlier, so the
					// minimal-brand comparison really removes them.
					Assert.Equal(8, all.Intersect(eight).Count());
					// Cancelling the designer leaves the two rows unchanged.
					Assert.Equal(2, Rows(d).Count);
					Cancel(d);
				});
				Wiz(w, "Cancel");
			});
		}
	}
}
