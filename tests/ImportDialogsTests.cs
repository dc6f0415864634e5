// Import Progress and Accept Imported Documents, as the editor's re-import and the wizard's Finish run them.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using TELTATRO.AppKit;
using TELTATRO.CatapultProjectImportUserInterfaceKit;
using TELTATRO.CatapultProjectKit;
using TELTATRO.CoreKit;
using Xunit;

namespace Tests
{
	public class ImportDialogsTests : IDisposable
	{
		readonly Projects mDisk = new Projects();
		/// <summary>
		/// Pair uses these two write times to make either the source or the target copy the newer
		/// one.
		/// </summary>
		readonly DateTime mOld = new DateTime(2020, 1, 1), mNew = new DateTime(2022, 1, 1);
		/// <summary>
		/// Import sets mDoc, and Imported and Saved read it, so they work only from Import's setup
		/// onwards.
		/// </summary>
		CatapultImportCatapultProjectFile mDoc;

		public void Dispose() => mDisk.Dispose();

		Url U(string path) => new Url(mDisk.PathOf(path), UrlParseOptions.None, UriKind.Absolute);

		// A source file and, with a time for it, its copy in the target
		void Pair(string file, DateTime source, DateTime? copy = null)
		{
			// Write returns the full path, so the write time is set on the file just written. With
			// no copy time, the target gets no file.
			File.SetLastWriteTime(mDisk.Write("src/" + file, "source"), source);
			if (copy != null)
				File.SetLastWriteTime(mDisk.Write("dst/" + file, "copy"), copy.Value);
		}

		// Files an earlier import copied
		void Imported(params string[] names)
		{
			foreach (string name in names)
			{
				// Recording both the source and the generated target marks the file as imported
				// before. The target is then handled as a stale copy when its source is missing.
				mDoc.CollectedSourceFiles.Add(U("src/Content/" + name));
				mDoc.GeneratedFiles.Add(new UrlTimeStamp(U("dst/Content/" + name)));
			}
		}

		// Re-imports a saved import file as the editor does (the example's --reimport-ui); whens acts on the dialogs
		bool Import(Action whens, Action<CatapultImportCatapultProjectFile> setup = null)
		{
			// Import creates both projects, builds the import file against the loaded dst project,
			// lets setup change it, and then saves it so the example reads those settings from
			// disk.
			mDisk.Project("src");
			mDisk.Project("dst");
			var project = new CatapultProject();
			project.Load(U("dst/dst.flprj"));
			mDoc = new CatapultImportCatapultProjectFile(project) { Files = U("src/src.flprj").ToUrlList(), SourceUrl = U("dst/Project/Imports/src.flimpfl") };
			setup?.Invoke(mDoc);
			mDoc.Save();
			// exitCode stays 1 if the example never sets it, and Import then returns false.
			int exitCode = 1;
			UiThread.Run(() =>
			{
				// whens queues the dialog handlers before the example starts.
				whens();
				Projects.RunExample(out exitCode, "--reimport-ui", mDisk.PathOf("dst/dst.flprj"), mDoc.SourceUrl.ToFileSystemPath());
			});
			return exitCode == 0;
		}

		/// <summary>
		/// The import file is reloaded into a new object, so assertions see what the example saved
		/// rather than mDoc.
		/// </summary>
		CatapultImportCatapultProjectFile Saved()
		{
			var saved = new CatapultImportCatapultProjectFile(mDoc.Project);
			saved.Load(mDoc.SourceUrl);
			return saved;
		}

		// The file's property file as a FIFO written by another process (Mono refuses a second handle on a file in use):
		// the worker, reading the file's tags, waits for Release (20 s at most, so a failing test ends)
		Process Fifo(string file)
		{
			// The fifo takes the name of the written file's property file.
			string fifo = mDisk.Write(file) + ".props";
			Start("mkfifo", fifo).WaitForExit();
			// exec blocks until a reader opens the fifo, and read then waits until Release closes
			// standard input. The reader receives an empty Properties element only after that, so
			// the worker stays blocked in between.
			return Start("timeout", "20 sh -c \"exec > " + fifo + "; read x; echo '<Properties />'\"");
		}

		static void Release(Process fifo) => fifo.StandardInput.Close();
		/// <summary>
		/// Standard input is redirected, which requires UseShellExecute false, so that Release has
		/// a stream to close.
		/// </summary>
		static Process Start(string name, string args) => Process.Start(new ProcessStartInfo(name, args) { UseShellExecute = false, RedirectStandardInput = true });

		static T Get<T>(Form f, string name) where T : Control => (T)f.Controls.Find(name, true)[0];
		static void Click(Form f, string name) => Get<Button>(f, name).PerformClick();
		/// <summary>
		/// Box queues a handler for the next UserAssistentBox. The handler passes the box's message
		/// to read and then clicks button, mOK by default.
		/// </summary>
		static void Box(Action<string> read, string button = "mOK") => UiThread.When<UserAssistentBox>(b => { read(b.Message); Click(b, button); });
		static string Output(ImportProgressDialog d) => d.OutputControl.GetText("Output");

		// Acts once ready (polled on the UI thread; after 25 s anyway, to fail). A failure goes to UiThread as a When action's.
		static void Until(Func<bool> ready, Action act)
		{
			DateTime end = DateTime.Now.AddSeconds(25);
			// The Windows Forms timer ticks on the thread that pumps messages, so ready and act
			// run on the UI thread every 50 ms.
			var timer = new Timer { Interval = 50 };
			timer.Tick += (s, e) =>
			{
				try
				{
					if (ready() || DateTime.Now > end)
					{
						// The timer is disposed before act, so act runs only once even when it
						// throws or takes longer than an interval.
						timer.Dispose();
						act();
					}
				}
				catch (Exception ex)
				{
					UiThread.When<Form>(f => throw ex);
				}
			};
			timer.Start();
		}

		[Fact]
		public void ProgressCollectsTheSourceAndClosesItself()
		{
			// a.htm's property file is a fifo, so collecting stays blocked on it until Release.
			Process fifo = Fifo("src/Content/a.htm");
			mDisk.Write("src/Content/b.htm");
			mDisk.Write("src/Project/TOCs/t.fltoc");
			ImportProgressDialog progress = null;

			Assert.False(Import(() =>
			{
				// The dialog is kept for the later assertions, and the fifo is released only once
				// both maximums are set (3 for the second bar, 1 for the first).
				UiThread.When<ImportProgressDialog>(d => Until(() => d.ProgressBar2.Maximum == 3 && d.ProgressBar.Maximum == 1, () => { progress = d; Release(fifo); }));
				// Cancelling the review makes the example fail, so Import returns false.
				UiThread.When<ResultDialog>(d => Click(d, "mCancel"));
			}, doc => doc.ExcludedFiles.Add(U("dst/Content/b.htm"))));

			Assert.Equal(DialogResult.OK, progress.DialogResult);
			Assert.Equal(string.Join(Environment.NewLine, "Collecting projects...", "Collecting files from project: " + mDisk.PathOf("src/src.flprj"),
				"Excluded " + mDisk.PathOf("src/Content/b.htm")), Output(progress));
			ExecContext c = progress.ExecContext;
			// Both progress counts end at their maximums: 1 of 1 and 3 of 3.
			Assert.Equal(new[] { 1, 1, 3, 3 }, new[] { c.Progress, c.ProgressMax, c.Progress2, c.Progress2Max });
		}

		[Fact]
		public void AcceptCopiesDeletesAndSkipsAsChecked()
		{
			// new.htm exists only in the source. newer.htm has an older copy, older.htm has a
			// newer copy, and gone.htm exists only in the target.
			Pair("Content/new.htm", mNew);
			Pair("Content/newer.htm", mNew, mOld);
			Pair("Content/older.htm", mOld, mNew);
			mDisk.Write("dst/Content/gone.htm");
			string confirm = null;

			Assert.True(Import(() => UiThread.When<ResultDialog>(d =>
			{
				// The confirmation box is queued before OK, so the box that OK raises is answered
				// and its text kept.
				Box(text => confirm = text);
				Click(d, "mOK");
			}), doc =>
			{
				doc.DeleteStale = true;
				Imported("gone.htm");
			}));

			// Only newer.htm is listed for overwriting: new.htm has no copy, and older.htm starts
			// unchecked. gone.htm is deleted because DeleteStale is set and it was recorded as
			// imported.
			Assert.Equal("The following files will be overwritten:\n\nnewer.htm\n\nThe following files will be deleted:\n\ngone.htm\n\nAre you sure you wish to continue?", confirm);
			Assert.Equal("source", File.ReadAllText(mDisk.PathOf("dst/Content/new.htm")));
			Assert.Equal("source", File.ReadAllText(mDisk.PathOf("dst/Content/newer.htm")));
			// older.htm keeps its newer target copy and is saved as a skipped source file.
			Assert.Equal("copy", File.ReadAllText(mDisk.PathOf("dst/Content/older.htm")));
			Assert.False(mDisk.Exists("dst/Content/gone.htm"));
			CatapultImportCatapultProjectFile saved = Saved();
			Assert.Equal(new IUrl[] { U("src/Content/older.htm") }, saved.SkippedSourceFiles);
			// The two generated entries left are new.htm and newer.htm.
			Assert.Equal(2, saved.GeneratedFiles.Count);
		}

		[Fact]
		public void CancelWhileCollectingAbortsAndCopiesNothing()
		{
			Process fifo = Fifo("src/Content/a.htm");
			mDisk.Write("src/Content/b.htm");
			string output = null;

			// A maximum of 2 means both files are counted. Cancel is clicked while collection is
			// still blocked, and the fifo is then released so the worker can stop.
			Assert.False(Import(() => UiThread.When<ImportProgressDialog>(d => Until(() => d.ProgressBar2.Maximum == 2, () =>
			{
				Click(d, "mCancel");
				Release(fifo);
				// After the abort the Cancel button reads Close, and the second click closes the
				// dialog.
				Until(() => Get<Button>(d, "mCancel").Text == "Close", () => { output = Output(d); Click(d, "mCancel"); });
			}))));

			Assert.Equal(string.Join(Environment.NewLine, "Collecting projects...", "Collecting files from project: " + mDisk.PathOf("src/src.flprj"), "Aborted."), output);
			// No Content folder exists in the target, and LastImport in the saved file is still
			// the default value.
			Assert.False(Directory.Exists(mDisk.PathOf("dst/Content")));
			Assert.Equal(default(DateTime), Saved().LastImport);
		}

		[Fact]
		public void FailureStaysOpenAndSaveLogWritesTheReport()
		{
			var messages = new List<string>();
			string output = null;

			Assert.False(Import(() =>
			{
				// The first box reports the missing source project.
				Box(messages.Add);
				// mSaveLog becomes enabled once the import has failed.
				UiThread.When<ImportProgressDialog>(d => Until(() => Get<Button>(d, "mSaveLog").Enabled, () =>
				{
					// The second box is queued before the click, and its message names the report
					// file.
					Box(messages.Add);
					Click(d, "mSaveLog");
					// Save log disables itself after one save.
					Assert.False(Get<Button>(d, "mSaveLog").Enabled);
					output = Output(d);
					Click(d, "mCancel");
				}));
			}, doc => Directory.Delete(mDisk.PathOf("src"), true)));

			Assert.Contains("Missing import project: " + mDisk.PathOf("src/src.flprj"), messages[0]);
			Assert.EndsWith("Import failed.", output);
			string report = Directory.GetFiles(mDisk.PathOf("dst/Project/Reports")).Single();
			// The report name has the form "Project Import - ", some text, a bracketed number
			// containing a dot, then .fllog.
			Assert.Matches(@"^Project Import - .+ \[\d+\.\d+.*\]\.fllog$", Path.GetFileName(report));
			Assert.Contains(Path.GetFileName(report), messages[1]);
			string text = File.ReadAllText(report);
			Assert.Contains("Import Project, src", text);
			Assert.Contains(output, text);
		}

		[Fact]
		public void StatusesAndChecksOfTheReviewedFiles()
		{
			Pair("Content/new.htm", mNew);
			Pair("Content/newer.htm", mNew, mOld);
			Pair("Content/older.htm", mOld, mNew);
			// same.htm has equal times on both sides. skipped.htm has no copy but was skipped
			// before. unref.old is a recorded copy that *.old now excludes.
			Pair("Content/same.htm", mNew, mNew);
			Pair("Content/skipped.htm", mNew);
			Pair("Content/unref.old", mNew, mNew);
			mDisk.Write("dst/Content/gone.htm");
			var rows = new List<string>();

			Assert.False(Import(() => UiThread.When<ResultDialog>(d =>
			{
				var table = Get<DataGridView>(d, "mTable");
				Assert.IsType<SplitterPanel>(table.Parent);
				Assert.Equal("Update|File|Status|Type|Folder|Source Folder", string.Join("|", table.Columns.Cast<DataGridViewColumn>().Take(6).Select(c => c.HeaderText)));
				// Checks reads the Update value of every row.
				IEnumerable<object> Checks() => table.Rows.Cast<DataGridViewRow>().Select(r => r.Cells["Update"].Value);
				foreach (DataGridViewRow row in table.Rows)
					rows.Add(row.Cells["File"].Value + ":" + (row.Cells["Status"].Value as string)?.Trim() + ":" + row.Cells["Update"].Value);
				Click(d, "mCheckAll");
				Assert.DoesNotContain(false, Checks());
				Click(d, "mUncheckAll");
				Assert.DoesNotContain(true, Checks());
				Click(d, "mCancel");
			}), doc =>
			{
				doc.ExcludePattern = "*.old";
				doc.DeleteStale = doc.DeleteUnreferenced = true;
				doc.SkippedSourceFiles.Add(U("src/Content/skipped.htm"));
				Imported("gone.htm", "unref.old");
			}));

			// The rows that start checked are the new file, the newer source and both deletions.
			// Local-newer, same-time and previously skipped files start unchecked.
			Assert.Equal(new[] { "new.htm::True", "newer.htm:Source is Newer:True", "older.htm:Local is Newer:False", "same.htm:File exists:False",
				"skipped.htm::False", "gone.htm:Source is Missing:True", "unref.old:Delete unreferenced:True" }, rows);
		}

		[Fact]
		public void ConfirmationCancelKeepsTheReviewOpen()
		{
			// All eleven sources are newer than their copies, so all eleven are checked for
			// overwriting.
			for (int i = 0; i < 11; i++)
				Pair("Content/n" + i.ToString("00") + ".htm", mNew, mOld);
			string confirm = null;

			Assert.False(Import(() => UiThread.When<ResultDialog>(d =>
			{
				Box(text => confirm = text, "mCancel");
				Click(d, "mOK");
				// Declining the confirmation keeps the review open. The later Cancel closes it, so
				// Import returns false.
				Assert.True(d.Visible);
				Click(d, "mCancel");
			})));

			// The box lists ten names, n00 to n09, and summarises the eleventh as "1 more
			// file(s)".
			Assert.Equal("The following files will be overwritten:\n\n" + string.Join("\n", Enumerable.Range(0, 10).Select(i => "n0" + i + ".htm"))
				+ "\n1 more file(s)\n\nAre you sure you wish to continue?", confirm);
		}
	
		[Fact]
		public void FinishAgainAfterAFailureAndAfterCancelImports()
		{
			string src = mDisk.Project("src");
			mDisk.Project("dst");
			Process fifo = null;
			var messages = new List<string>();
			UiThread.Run(() =>
			{
				UiThread.When<ImportWizardDialog>(w =>
				{
					void Wizard(string text) => Get<Panel>(w, "mButtonPanel").Controls.OfType<Button>().First(b => b.Text == text).PerformClick();
					Wizard("Next >");
					// With the source folder moved away, the first Finish fails with the
					// missing-project message.
					File.Move(src, src + ".away");
					Box(messages.Add);
					// Cancel closes the failed progress dialog and leaves the wizard open for
					// another Finish.
					UiThread.When<ImportProgressDialog>(d => Until(() => Get<Button>(d, "mSaveLog").Enabled, () => Click(d, "mCancel")));
					Wizard("Finish");
					File.Move(src + ".away", src);
					// After the source is restored, the fifo blocks the second Finish while it
					// collects, so it can be cancelled there.
					fifo = Fifo("src/Content/a.htm");
					UiThread.When<ImportProgressDialog>(d => Until(() => d.ProgressBar2.Maximum == 1, () =>
					{
						Click(d, "mCancel");
						Release(fifo);
						Until(() => Get<Button>(d, "mCancel").Text == "Close", () => Click(d, "mCancel"));
					}));
					Wizard("Finish");
					// The fifo is deleted only after its writer has exited, so the third Finish
					// reads no property file and is not blocked.
					fifo.WaitForExit();
					File.Delete(mDisk.PathOf("src/Content/a.htm.props"));
					// The third Finish accepts the review, so the import completes and RunWizard
					// returns true.
					UiThread.When<ResultDialog>(d => Click(d, "mOK"));
					Wizard("Finish");
				});
				Assert.True(Example.Program.RunWizard(mDisk.PathOf("dst/dst.flprj"), src));
			});

			// Only the first, failed Finish shows a message.
			Assert.Equal("Project Importer (Internal Error): Missing import project: " + src, messages.Single());
			Assert.True(mDisk.Exists("dst/Content/a.htm"));
		}
	}
}
