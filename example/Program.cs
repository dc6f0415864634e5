// The host's part: plays the Catapult application around the import kit. With a target project (and optionally
// a source project) it opens the Import Flare Project Wizard as the editor's menu does; with --reimport it re-runs
// saved import files of the target without UI, as the application's build does.
using System;
using System.Collections.Generic;
using System.Linq;
using TELTATRO.AppKit;
using TELTATRO.CatapultProjectImportUserInterfaceKit;
using TELTATRO.CatapultProjectKit;
using TELTATRO.CloudApiKit.Interfaces;
using TELTATRO.CoreKit;

namespace Example
{
	public static class Program
	{
		const string Usage = "usage: Example <target.flprj> [<source.flprj>]\n"
			+ "       Example --reimport <target.flprj> <import.flimpfl>... [--cloud <folder>] [--user <u>] [--password <p>] [--git-user <u>] [--git-password <p>]";

		[STAThread]
		public static int Main(string[] args)
		{
			if (args.Length >= 3 && args[0] == "--reimport")
			{
				try
				{
					return Reimport(args.Skip(1).ToArray());
				}
				catch (Exception e) when (e is System.IO.IOException || e is System.Xml.XmlException)
				{
					Console.Error.WriteLine("error: " + e.Message);
					return 1;
				}
			}
			if (args.Length == 0 || args[0].StartsWith("-"))
			{
				Console.Error.WriteLine(Usage);
				return 2;
			}
			System.Windows.Forms.Application.EnableVisualStyles();
			return RunWizard(args[0], args.Length > 1 ? args[1] : null) ? 0 : 1;
		}

		static CatapultProject LoadProject(string path)
		{
			var project = new CatapultProject();
			project.Load(new Url(System.IO.Path.GetFullPath(path), UrlParseOptions.None, UriKind.Absolute));
			return project;
		}

		// The editor's Project > Import menu: the wizard on the current project, a given source as the recent project.
		public static bool RunWizard(string target, string source)
		{
			// A source on the command line is relative to the working folder (in Source, relative means to Project/Imports)
			var recent = source == null ? new UrlList() : new UrlList(System.IO.Path.GetFullPath(source), '|');
			Application.Shared = new Application { PrimaryEditor = new ProjectEditor(LoadProject(target), recent) };
			using (var wizard = new ImportWizardDialog())
			{
				if (source != null)
					wizard.NewProjectFileUrl = recent[0];
				return wizard.Run(null) == System.Windows.Forms.DialogResult.OK;
			}
		}

		// The build: every given import file of the target is re-imported without UI, each by its own controller
		// sharing one CloudImports dictionary; the log goes to the console.
		public static int Reimport(string[] args)
		{
			var files = args.Skip(1).TakeWhile(a => !a.StartsWith("--")).ToList();
			var options = new Dictionary<string, string>();
			for (int i = 1 + files.Count; i + 1 < args.Length; i += 2)
				options[args[i]] = args[i + 1];
			string Option(string name) => options.TryGetValue(name, out string v) ? v : null;

			CatapultProject project = LoadProject(args[0]);
			Application.Shared = new Application();
			GlobalVariables.IsMadbuild = true;
			MadCapContainer.Shared.Register<IMadCloudProvider>("Console", new FolderCloudProvider());
			var cloudImports = new Dictionary<long, IUrl>();
			var controllers = new List<ImporterController>();
			int failed = 0;
			try
			{
				foreach (string file in files)
				{
					var importFile = new CatapultImportCatapultProjectFile(project);
					importFile.Load(new Url(System.IO.Path.GetFullPath(file), UrlParseOptions.None, UriKind.Absolute));
					var controller = new ImporterController(null, Option("--user"), Option("--password"), Option("--git-user"), Option("--git-password"), Option("--cloud"), cloudImports);
					controllers.Add(controller);
					controller.RunWithoutUI = true;
					controller.ImportDocument = importFile;
					controller.Project = project;
					if (controller.ImportAsync().Result)
						Console.WriteLine("Imported " + file);
					else
					{
						failed++;
						Console.WriteLine("Import failed: " + file + (controller.ExecContext.LastException != null ? ": " + controller.ExecContext.LastException.Message : ""));
					}
				}
			}
			finally
			{
				foreach (ImporterController controller in controllers)
					controller.CleanUp();
			}
			return failed == 0 ? 0 : 1;
		}
	}
}
