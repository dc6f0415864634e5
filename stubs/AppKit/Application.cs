// Stand-in for the host application (TELTATRO.AppKit.Application) and its editor: the project open in the
// editor, its recent projects, and the documents it opens (printed on the console). The build has no editor.
// The application watches the current project's folder and tells the open dialogs of files changed on disk.
using System;
using System.IO;
using System.Linq;
using TELTATRO.CatapultProjectKit;
using TELTATRO.CoreKit;

namespace TELTATRO.AppKit
{
	public class Application
	{
		static Application sShared;
		ProjectEditor mPrimaryEditor;
		FileSystemWatcher mWatcher;

		// A replaced application stops watching
		public static Application Shared
		{
			get { return sShared; }
			set
			{
				if (sShared != value)
					sShared?.Watch(null);
				sShared = value;
			}
		}

		public ProjectEditor PrimaryEditor
		{
			get { return mPrimaryEditor; }
			set
			{
				mPrimaryEditor = value;
				Watch(value?.ProjectSourceUrl);
			}
		}

		// Watches the folder of the project file (Mono: inotify; its managed polling watcher gives wrong paths)
		void Watch(IUrl projectFile)
		{
			mWatcher?.Dispose();
			mWatcher = null;
			string folder = projectFile?.ToFolder().ToFileSystemPath();
			if (folder == null || !Directory.Exists(folder))
				return;
			mWatcher = new FileSystemWatcher(folder) { IncludeSubdirectories = true };
			mWatcher.Changed += OnFileSystemChanged;
			mWatcher.Created += OnFileSystemChanged;
			mWatcher.Deleted += OnFileSystemChanged;
			mWatcher.Renamed += OnFileSystemChanged;
			mWatcher.EnableRaisingEvents = true;
		}

		// Raised on the watcher's thread: the open top-level dialogs hear of it on the UI thread of the running ones
		void OnFileSystemChanged(object sender, FileSystemEventArgs e)
		{
			Dialog running = Dialog.ActiveDialog;
			try
			{
				running?.BeginInvoke(new Action(() =>
				{
					foreach (Dialog dialog in System.Windows.Forms.Application.OpenForms.OfType<Dialog>().Where(d => d.TopLevel).ToList())
						if (!dialog.IsDisposed)
							dialog.OnFileSystemChangedOutside(e);
				}));
			}
			catch (InvalidOperationException)
			{
				// closed meanwhile
			}
		}
	}

	public class ProjectEditor
	{
		readonly CatapultProject mProject;
		readonly UrlList mRecentProjects;

		public ProjectEditor(CatapultProject project, UrlList recentProjects)
		{
			mProject = project;
			mRecentProjects = recentProjects;
		}

		public IUrl ProjectSourceUrl => mProject?.SourceUrl;

		// The editor's main window; the cloud pane when it has one. None in this host.
		public object MainRootEditor => null;

		public object GetCurrentProject() => mProject;
		public IUrlList GetRecentProjects() => mRecentProjects;
		// Opening a document shows it to the author: here, a line on the console
		public void OpenDocument(IUrl url) => Console.WriteLine("Opened " + url.ToFileSystemPath());
	}
}
