// Stand-in for the host application (TELTATRO.AppKit.Application) and its editor: the project open in the
// editor, its recent projects, and the documents the editor was asked to open. The build has no editor.
using TELTATRO.CatapultProjectKit;
using TELTATRO.CoreKit;

namespace TELTATRO.AppKit
{
	public class Application
	{
		public static Application Shared { get; set; }

		public ProjectEditor PrimaryEditor { get; set; }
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

		public UrlList OpenedDocuments { get; } = new UrlList();

		public object GetCurrentProject() => mProject;
		public IUrlList GetRecentProjects() => mRecentProjects;
		public void OpenDocument(IUrl url) => OpenedDocuments.Add(url);
	}
}
