// Test helper: Catapult projects made on disk for a test, in a fresh temporary folder, and the example run on them.
using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	/// <summary>
	/// Tests run one at a time (assembly attribute above) because Console.Out, Branding.Name and
	/// the UI thread are shared by all tests.
	/// </summary>
	public class Projects : IDisposable
	{
		/// <summary>
		/// xUnit creates a class instance per test, so each test gets its own folder.
		/// </summary>
		public readonly string Root = Path.Combine(Path.GetTempPath(), "import-tests-" + Guid.NewGuid().ToString("N"));

		// Creates <Root>/<name>/<name>.flprj and returns the project file's path.
		public string Project(string name, string centralId = null)
		{
			return Write(name + "/" + name + ".flprj", centralId == null ? "<CatapultProject />" : "<CatapultProject TorbeTraCentralId=\"" + centralId + "\" />");
		}

		public string Write(string relativePath, string text = "x")
		{
			string path = Path.Combine(Root, relativePath);
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllText(path, text);
			return path;
		}

		// Gives a file condition tags through its property file.
		public void Tag(string relativePath, string tags) => Write(relativePath + ".props", "<Properties conditions=\"" + tags + "\" />");

		public string PathOf(string relativePath) => Path.Combine(Root, relativePath);
		public bool Exists(string relativePath) => File.Exists(PathOf(relativePath));

		// A saved import file of the target project (Project/Imports/<name>.flimpfl) importing the source project.
		public string ImportFile(string target, string source, string attributes = "")
		{
			// IncludePattern="*.*" is added only when attributes lacks one, so the attribute never
			// appears twice.
			return Write(target + "/Project/Imports/" + source + ".flimpfl",
				"<CatapultImportFile Source=\"" + PathOf(source + "/" + source + ".flprj") + "\" " + (attributes.Contains("IncludePattern") ? "" : "IncludePattern=\"*.*\" ") + attributes + " />");
		}

		// Runs the example with these arguments as a user does; returns what it printed
		public static string RunExample(out int exitCode, params string[] args)
		{
			TextWriter console = Console.Out;
			var output = new StringWriter();
			// Console.SetOut is process-wide; finally restores it even when Main throws.
			Console.SetOut(output);
			try
			{
				exitCode = Example.Program.Main(args);
			}
			finally
			{
				Console.SetOut(console);
			}
			return output.ToString();
		}

		public void Dispose()
		{
			// Read-only flags are cleared first because a recursive delete can fail on read-only
			// files, and one test leaves such a file.
			foreach (string file in Directory.GetFiles(Root, "*", SearchOption.AllDirectories))
				File.SetAttributes(file, FileAttributes.Normal);
			Directory.Delete(Root, true);
		}
	}
}
