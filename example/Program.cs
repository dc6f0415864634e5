// The host's part: plays the Catapult application around the import kit. With a target project (and optionally
// a source project) it opens the Import Flare Project Wizard as the editor's menu does; with --reimport it re-runs
// saved import files of the target without UI, as the application's build does, and with --reimport-ui with the
// review dialogs, as the editor does. --conditions and --confirm-overwrite open the kit's other two dialogs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using TELTATRO.AppKit;
using TELTATRO.CatapultProjectImportUserInterfaceKit;
using TELTATRO.CatapultProjectKit;
using TELTATRO.CloudApiKit.Interfaces;
using TELTATRO.CoreKit;
using Application = TELTATRO.AppKit.Application;

namespace Example
{
	public static class Program
	{
		const string Usage = "usage: Example <target.flprj> [<source.flprj>]\n"
			+ "       Example --reimport <target.flprj> <import.flimpfl>... [--cloud <folder>] [--user <u>] [--password <p>] [--git-user <u>] [--git-password <p>]\n"
			+ "       Example --reimport-ui <target.flprj> <import.flimpfl>\n"
			+ "       Example --conditions <project.flprj> [<expression>]\n"
			+ "       Example --confirm-overwrite <project.flprj> <document>...";

		[STAThread]
		public static int Main(string[] args)
		{
			System.Windows.Forms.Application.EnableVisualStyles();
			try
			{
				if (args.Length >= 3 && (args[0] == "--reimport" || args[0] == "--reimport-ui"))
					return Reimport(args.Skip(1).ToArray(), args[0] == "--reimport-ui");
				if (args.Length >= 2 && args[0] == "--conditions")
					return ImportConditions(args[1], args.Length > 2 ? args[2] : "");
				if (args.Length >= 3 && args[0] == "--confirm-overwrite")
					return ConfirmOverwrite(args[1], args.Skip(2));
			}
			catch (Exception e) when (e is System.IO.IOException || e is System.Xml.XmlException)
			{
				Console.Error.WriteLine("error: " + e.Message);
				return 1;
			}
			if (args.Length == 0 || args[0].StartsWith("-"))
			{
				Console.Error.WriteLine(Usage);
				return 2;
			}
			return RunWizard(args[0], args.Length > 1 ? args[1] : null) ? 0 : 1;
		}

		static Url FullUrl(string path) => new Url(System.IO.Path.GetFullPath(path), UrlParseOptions.None, UriKind.Absolute);

		static CatapultProject LoadProject(string path)
		{
			var project = new CatapultProject();
			project.Load(FullUrl(path));
			return project;
		}

		// The editor with the project open: the host of its dialogs (recent projects, file watch, opening documents)
		static CatapultProject OpenEditor(string path, UrlList recent = null)
		{
			CatapultProject project = LoadProject(path);
			Application.Shared = new Application { PrimaryEditor = new ProjectEditor(project, recent ?? new UrlList()) };
			return project;
		}

		// The editor's Project > Import menu: the wizard on the current project, a given source as the recent project.
		public static bool RunWizard(string target, string source)
		{
			// A source on the command line is relative to the working folder (in Source, relative means to Project/Imports)
			var recent = source == null ? new UrlList() : new UrlList(System.IO.Path.GetFullPath(source), '|');
			OpenEditor(target, recent);
			using (var wizard = new ImportWizardDialog())
			{
				if (source != null)
					wizard.NewProjectFileUrl = recent[0];
				return wizard.Run(null) == DialogResult.OK;
			}
		}

		// Import Conditions on the editor's project, the expression in the dialog's bag; OK prints the chosen one.
		static int ImportConditions(string path, string expression)
		{
			CatapultProject project = OpenEditor(path);
			var bag = new PropertyBag(DialogPropertyPath.Delimiter);
			bag["attribute_ConditionTagExpression"] = expression;
			using (var dialog = new ConditionalExpressionDialog { Project = project, PropertyBag = bag })
			{
				if (dialog.Run(null) != DialogResult.OK)
					return 1;
				Console.WriteLine("Expression: " + dialog.Expression);
				return 0;
			}
		}

		// Confirm Overwrite Documents on changed documents of the editor's project; OK prints those to keep.
		static int ConfirmOverwrite(string path, IEnumerable<string> documents)
		{
			CatapultProject project = OpenEditor(path);
			var urls = new UrlTimeStampList();
			foreach (string document in documents)
				urls.Add(new UrlTimeStamp(FullUrl(document)));
			using (var dialog = new ConfirmDeleteDialog { OutUrls = urls, ProjectRoot = project.BaseUrl })
			{
				if (dialog.Run(null) != DialogResult.OK)
					return 1;
				foreach (IUrl url in dialog.FilesToKeep)
					Console.WriteLine("Keep " + url.ToFileSystemPath());
				return 0;
			}
		}

		// The build: every given import file of the target is re-imported without UI, each by its own controller
		// sharing one CloudImports dictionary; the log goes to the console. With UI, the editor re-imports one with
		// its dialogs: progress, Accept Imported Documents, the confirmations and the copy's progress.
		public static int Reimport(string[] args, bool withUI = false)
		{
			var files = args.Skip(1).TakeWhile(a => !a.StartsWith("--")).ToList();
			var options = new Dictionary<string, string>();
			for (int i = 1 + files.Count; i + 1 < args.Length; i += 2)
				options[args[i]] = args[i + 1];
			string Option(string name) => options.TryGetValue(name, out string v) ? v : null;

			CatapultProject project = withUI ? OpenEditor(args[0]) : LoadProject(args[0]);
			if (!withUI)
				Application.Shared = new Application();
			GlobalVariables.IsMadbuild = !withUI;
			MadCapContainer.Shared.Register<IMadCloudProvider>("Console", new FolderCloudProvider());
			var cloudImports = new Dictionary<long, IUrl>();
			var controllers = new List<ImporterController>();
			int failed = 0;
			try
			{
				foreach (string file in files)
				{
					var importFile = new CatapultImportCatapultProjectFile(project);
					importFile.Load(FullUrl(file));
					var controller = new ImporterController(null, Option("--user"), Option("--password"), Option("--git-user"), Option("--git-password"), Option("--cloud"), cloudImports);
					controllers.Add(controller);
					controller.RunWithoutUI = !withUI;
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
