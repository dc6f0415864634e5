// Re-importing saved import files without UI, as the application's build does (the example's --reimport mode).
using System;
using System.IO;
using System.Linq;
using TELTATRO.CatapultProjectKit;
using TELTATRO.CoreKit;
using Xunit;

namespace Tests
{
	public class ReimportTests : IDisposable
	{
		readonly Projects mDisk = new Projects();
		/// <summary>
		/// mExitCode holds the exit code of the latest Reimport.
		/// </summary>
		int mExitCode;

		public void Dispose() => mDisk.Dispose();

		/// <summary>
		/// An existing import file for source is reused. Otherwise one is written with attributes,
		/// so attributes take effect only on the first Reimport, and later runs see what the import
		/// saved and what Edit changed.
		/// </summary>
		string Reimport(string source = "src", string attributes = "")
		{
			string import = File.Exists(mDisk.PathOf("dst/Project/Imports/" + source + ".flimpfl"))
				? mDisk.PathOf("dst/Project/Imports/" + source + ".flimpfl") : mDisk.ImportFile("dst", source, attributes);
			return Projects.RunExample(out mExitCode, "--reimport", mDisk.PathOf("dst/dst.flprj"), import);
		}

		/// <summary>
		/// Saved loads the dst project first, because the import file is read against it.
		/// </summary>
		CatapultImportCatapultProjectFile Saved(string source = "src")
		{
			var project = new CatapultProject();
			project.Load(new Url(mDisk.PathOf("dst/dst.flprj"), UrlParseOptions.None, UriKind.Absolute));
			var file = new CatapultImportCatapultProjectFile(project);
			file.Load(new Url(mDisk.PathOf("dst/Project/Imports/" + source + ".flimpfl"), UrlParseOptions.None, UriKind.Absolute));
			return file;
		}

		void Edit(string attribute, string value)
		{
			CatapultImportCatapultProjectFile file = Saved();
			// The property is set by name. "True" and "False" are parsed to bool so boolean
			// properties can be set, and every other value is passed as a string.
			typeof(CatapultImportCatapultProjectFile).GetProperty(attribute).SetValue(file, value is string s && (s == "True" || s == "False") ? (object)bool.Parse(s) : value);
			file.Save();
		}

		[Fact]
		public void ReimportCopiesTheSourceFilesAndSavesTheImportFile()
		{
			mDisk.Project("src");
			mDisk.Project("dst");
			mDisk.Write("src/Content/Topics/a.htm", "<html/>");
			mDisk.Write("src/Project/TOCs/main.fltoc");
			// These files must be left out of the copy: a Users folder file, .scc, .fluser and a
			// .svn entry.
			foreach (string skipped in new[] { "src/Project/Users/me.txt", "src/Content/b.scc", "src/Content/c.fluser", "src/Content/.svn/entries" })
				mDisk.Write(skipped);
			// The tag is written to a .props file, which is itself checked below to stay uncopied.
			mDisk.Tag("src/Content/Topics/a.htm", "Default.Web");

			string log = Reimport();

			Assert.Equal(0, mExitCode);
			Assert.Contains("Imported ", log);
			Assert.Equal("<html/>", File.ReadAllText(mDisk.PathOf("dst/Content/Topics/a.htm")));
			Assert.True(mDisk.Exists("dst/Project/TOCs/main.fltoc"));
			foreach (string skipped in new[] { "dst/Project/Users/me.txt", "dst/Content/b.scc", "dst/Content/c.fluser", "dst/Content/.svn/entries", "dst/Content/Topics/a.htm.props" })
				Assert.False(mDisk.Exists(skipped), skipped);
			CatapultImportCatapultProjectFile saved = Saved();
			// The two generated files are a.htm and main.fltoc.
			Assert.Equal(2, saved.GeneratedFiles.Count);
			Assert.Contains(saved.CollectedSourceFiles, u => u.ToFileSystemPath() == mDisk.PathOf("src/Content/Topics/a.htm"));
			Assert.True(DateTime.Now - saved.LastImport < TimeSpan.FromMinutes(1));
			// LastImport is the saved import file's own write time.
			Assert.Equal(saved.LastImport, File.GetLastWriteTime(mDisk.PathOf("dst/Project/Imports/src.flimpfl")));
		}

		[Fact]
		public void PatternsConditionsAndUntaggedFilesDecideWhatIsCopied()
		{
			mDisk.Project("src");
			mDisk.Project("dst");
			foreach (string name in new[] { "print.htm", "web.htm", "untagged.htm", "style.css", "old.bak" })
				mDisk.Write("src/Content/" + name);
			mDisk.Tag("src/Content/print.htm", "Default.Print");
			mDisk.Tag("src/Content/web.htm", "Default.Web, Default.Screen");
			mDisk.Tag("src/Content/style.css", "Default.Web");

			// print.htm is excluded by the expression and old.bak by ExcludePattern, even though
			// *.bak is included. untagged.htm carries no tag and is still copied.
			Reimport(attributes: "IncludePattern=\"*.htm;*.css;*.bak\" ExcludePattern=\"*.bak\" ConditionTagExpression=\"exclude[Default.Print]\"");
			Assert.True(mDisk.Exists("dst/Content/web.htm"));
			Assert.True(mDisk.Exists("dst/Content/untagged.htm"));
			Assert.False(mDisk.Exists("dst/Content/print.htm"));
			Assert.False(mDisk.Exists("dst/Content/old.bak"));

			Edit("IncludePattern", "*.htm");
			Edit("ConditionTagExpression", "include[Default.Web]");
			// With AutoExcludeNonTaggedFiles set, untagged files are left out. Both copies are
			// deleted first, so what exists afterwards comes from this run alone.
			Edit("AutoExcludeNonTaggedFiles", "True");
			File.Delete(mDisk.PathOf("dst/Content/web.htm"));
			File.Delete(mDisk.PathOf("dst/Content/untagged.htm"));
			Reimport();
			Assert.True(mDisk.Exists("dst/Content/web.htm"));
			Assert.False(mDisk.Exists("dst/Content/untagged.htm"));
			Assert.False(mDisk.Exists("dst/Content/print.htm"));
		}

		[Fact]
		public void ExcludedAndLinkedFiles()
		{
			mDisk.Project("src");
			mDisk.Project("dst");
			// a.htm links a relative image, a missing page with a fragment, and an external
			// address.
			mDisk.Write("src/Content/a.htm", "<html><body><img src=\"Images/pic.png\" /><a href=\"gone.htm#x\">g</a><a href=\"http://example.com/\">w</a></body></html>");
			mDisk.Write("src/Content/Images/pic.png");
			mDisk.Write("src/Content/skip.htm");
			// Only *.htm is included, so pic.png can arrive only as a linked file.
			mDisk.ImportFile("dst", "src", "IncludePattern=\"*.htm\" IncludeLinkedFiles=\"True\"");
			CatapultImportCatapultProjectFile file = Saved();
			// The excluded file is named by its target path, while the log reports its source
			// path.
			file.ExcludedFiles.Add(new Url(mDisk.PathOf("dst/Content/skip.htm"), UrlParseOptions.None, UriKind.Absolute));
			file.Save();

			string log = Reimport();

			Assert.Contains("Excluded " + mDisk.PathOf("src/Content/skip.htm"), log);
			Assert.False(mDisk.Exists("dst/Content/skip.htm"));
			Assert.True(mDisk.Exists("dst/Content/Images/pic.png"));
			// The fragment is dropped from the link, so the missing file is reported as gone.htm.
			Assert.Contains("Linked file does not exist: " + mDisk.PathOf("src/Content/gone.htm"), log);
		}

		[Fact]
		public void StaleAndUnreferencedCopiesAreDeleted()
		{
			mDisk.Project("src");
			mDisk.Project("dst");
			mDisk.Write("src/Content/stale.htm");
			mDisk.Write("src/Content/keep.htm");
			mDisk.Write("src/Content/later.css");
			// The first run copies all three files.
			Reimport(attributes: "DeleteStale=\"True\" DeleteUnreferenced=\"True\"");
			Assert.True(mDisk.Exists("dst/Content/stale.htm"));
			Assert.True(mDisk.Exists("dst/Content/later.css"));

			// Removing stale.htm's source and narrowing the include pattern to *.htm leaves
			// stale.htm without a source and later.css unreferenced.
			File.Delete(mDisk.PathOf("src/Content/stale.htm"));
			Edit("IncludePattern", "*.htm");
			Reimport();

			Assert.Equal(0, mExitCode);
			Assert.False(mDisk.Exists("dst/Content/stale.htm"));
			Assert.False(mDisk.Exists("dst/Content/later.css"));
			Assert.True(mDisk.Exists("dst/Content/keep.htm"));
			// Both deleted copies are also removed from GeneratedFiles.
			Assert.DoesNotContain(Saved().GeneratedFiles, s => s.Url.Name == "later.css" || s.Url.Name == "stale.htm");
		}

		[Fact]
		public void AReadOnlyGeneratedFileStopsTheImport()
		{
			mDisk.Project("src");
			mDisk.Project("dst");
			mDisk.Write("src/Content/a.htm", "new");
			mDisk.Write("src/Content/b.htm", "new");
			// Projects.Dispose clears the read-only attribute before deleting, so this file does
			// not block clean-up.
			File.SetAttributes(mDisk.Write("dst/Content/a.htm", "old"), FileAttributes.ReadOnly);

			string log = Reimport();

			// The import fails with exit code 1, a.htm keeps "old", and b.htm is not copied.
			Assert.Equal(1, mExitCode);
			Assert.Contains("Import failed: ", log);
			Assert.Equal("old", File.ReadAllText(mDisk.PathOf("dst/Content/a.htm")));
			Assert.False(mDisk.Exists("dst/Content/b.htm"));
		}

		[Fact]
		public void AMissingSourceProjectFailsTheImport()
		{
			mDisk.Project("dst");

			// No nowhere project exists, so the written import file points at a missing project
			// file.
			string log = Reimport("nowhere");

			Assert.Equal(1, mExitCode);
			// The message names the import file and then the missing project, each as a full path.
			Assert.Contains("Import failed: " + mDisk.PathOf("dst/Project/Imports/nowhere.flimpfl") + ": Missing import project: " + mDisk.PathOf("nowhere/nowhere.flprj"), log);
		}
	}
}
