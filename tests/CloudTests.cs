// Cloud-linked re-imports: the source project is cloned from the cloud stand-in (a folder named by the instance).
using System;
using System.IO;
using System.Text.RegularExpressions;
using TELTATRO.CatapultProjectKit;
using TELTATRO.CoreKit;
using Xunit;

namespace Tests
{
	/// <summary>
	/// xUnit makes a new instance of this class for each test and disposes it afterwards, so every
	/// test starts from its own mDisk.
	/// </summary>
	public class CloudTests : IDisposable
	{
		readonly Projects mDisk = new Projects();

		public void Dispose() => mDisk.Dispose();

		/// <summary>
		/// The arguments run in this order: --reimport with the target project, then each import
		/// file, then --cloud naming the folder that serves as the cloud, with a user and password.
		/// The example's log comes back through log, and its exit code is returned.
		/// </summary>
		int Reimport(out string log, params string[] importFiles)
		{
			var args = new System.Collections.Generic.List<string> { "--reimport", mDisk.PathOf("dst/dst.flprj") };
			args.AddRange(importFiles);
			args.AddRange(new[] { "--cloud", mDisk.PathOf("cloud"), "--user", "author", "--password", "secret" });
			log = Projects.RunExample(out int exitCode, args.ToArray());
			return exitCode;
		}

		/// <summary>
		/// The Source path under away is never written by these tests, so the content can only come
		/// from the cloud folder named by MadCapCentralId. For example, id 42 means cloud/42, which
		/// holds a Remote.flprj of the same file name as the Source.
		/// </summary>
		string CloudImportFile(string name, long id)
		{
			return mDisk.Write("dst/Project/Imports/" + name + ".flimpfl", "<CatapultImportFile Source=\"" + mDisk.PathOf("away/Remote.flprj")
				+ "\" IncludePattern=\"*.*\" MadCapCentralId=\"" + id + "\" />");
		}

		[Fact]
		public void ACloudLinkedImportClonesImportsAndCleansUp()
		{
			// Both import files name id 42, so a single cloud project has to serve two imports in
			// one re-import.
			mDisk.Project("dst", "7");
			mDisk.Write("cloud/42/Remote.flprj", "<CatapultProject />");
			mDisk.Write("cloud/42/Content/a.htm", "cloud");
			string first = CloudImportFile("first", 42);
			string second = CloudImportFile("second", 42);

			Assert.Equal(0, Reimport(out string log, first, second));

			Assert.Equal("cloud", File.ReadAllText(mDisk.PathOf("dst/Content/a.htm")));
			// Only one cloning message appears for two import files: the second import reuses the
			// clone the first one made.
			Assert.Single(Regex.Matches(log, "Cloning cloud project 42"));
			// The clone under LinkedProjects is removed once the re-import ends.
			Assert.False(Directory.Exists(mDisk.PathOf("dst/LinkedProjects/42")));
			var saved = new CatapultImportCatapultProjectFile(new CatapultProject());
			saved.Load(new Url(first, UrlParseOptions.None, UriKind.Absolute));
			// The saved import file still names the away path as its Source, not the clone, and it
			// records the collected file relative to the project, as Content/a.htm.
			Assert.Equal(mDisk.PathOf("away/Remote.flprj"), saved.Files.ToString());
			Assert.Equal("Content/a.htm", saved.CollectedSourceFiles.ToString());
			// The second reused the clone and keeps its Source too
			saved = new CatapultImportCatapultProjectFile(new CatapultProject());
			saved.Load(new Url(second, UrlParseOptions.None, UriKind.Absolute));
			Assert.Equal(mDisk.PathOf("away/Remote.flprj"), saved.Files.ToString());
		}

		[Fact]
		public void AnIdTheCloudDoesNotHoldFailsTheImport()
		{
			mDisk.Project("dst", "7");
			mDisk.Write("cloud/42/Remote.flprj", "<CatapultProject />");
			mDisk.Write("cloud/42/Content/a.htm");

			// The cloud holds only 42, so cloning 99 fails. The run exits with 1 and nothing is
			// copied into dst/Content.
			Assert.Equal(1, Reimport(out string log, CloudImportFile("unknown", 99)));

			Assert.Contains("Import failed: ", log);
			Assert.False(Directory.Exists(mDisk.PathOf("dst/Content")));
		}
	}
}
