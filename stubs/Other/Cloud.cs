// Stand-in for the cloud kits (TELTATRO.CloudApiKit, CloudKit, CloudWpfKit). The cloud is a server that cannot be
// had here: FolderCloudProvider's "cloud" is a folder on this machine named by the instance, each project a
// subfolder named by its id. No sign-in exists: Login only marks the provider logged in.
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using TELTATRO.AppKit;
using TELTATRO.CloudApiKit.Models.Project;
using TELTATRO.CloudKit.Models;
using TELTATRO.CommonInterfacesKit;
using TELTATRO.CoreKit;

namespace TELTATRO.CloudApiKit.Interfaces
{
	public interface IMadCloudProvider
	{
		bool IsLoggedIn { get; }
		Task InitializeAsync(string instance, string user, string password);
		void Login();
		Task<bool> CloneProject(ProjectEditor editor, ImportMadCloudModel model, IUrl target, string gitUser, string gitPassword, long contentCentralId);
		Task<ProjectSimplifiedWithTeamAndUserModel> GetProjectBySourceUrlAsync(IUrl sourceUrl);
	}

	public interface IMadCloudServiceProvider
	{
		IMadCloudProvider MadCloudProvider { get; }
	}

	public class FolderCloudProvider : IMadCloudProvider, IController
	{
		string mFolder;

		public bool IsLoggedIn { get; private set; }
		public ExecContext ExecContext { get; set; }

		public Task InitializeAsync(string instance, string user, string password)
		{
			mFolder = instance;
			return Task.CompletedTask;
		}

		public void Login() => IsLoggedIn = true;

		// Copies the cloud project's folder into the target; false for an id the cloud does not hold.
		public Task<bool> CloneProject(ProjectEditor editor, ImportMadCloudModel model, IUrl target, string gitUser, string gitPassword, long contentCentralId)
		{
			string source = System.IO.Path.Combine(mFolder, model.SelectedProject.Id.ToString());
			if (!IsLoggedIn || !Directory.Exists(source))
				return Task.FromResult(false);
			ExecContext?.LogStandard("Cloning cloud project {0}...", model.SelectedProject.Id);
			foreach (string file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
			{
				string to = System.IO.Path.Combine(target.ToFileSystemPath(), file.Substring(source.Length + 1));
				Directory.CreateDirectory(System.IO.Path.GetDirectoryName(to));
				File.Copy(file, to, true);
			}
			return Task.FromResult(true);
		}

		// The cloud project holding a project file of the same name, or null.
		public Task<ProjectSimplifiedWithTeamAndUserModel> GetProjectBySourceUrlAsync(IUrl sourceUrl)
		{
			string dir = Directory.GetDirectories(mFolder).FirstOrDefault(d => File.Exists(System.IO.Path.Combine(d, sourceUrl.Name)));
			if (dir == null || !long.TryParse(System.IO.Path.GetFileName(dir), out long id))
				return Task.FromResult<ProjectSimplifiedWithTeamAndUserModel>(null);
			return Task.FromResult(new ProjectSimplifiedWithTeamAndUserModel { Id = id, Name = sourceUrl.GetFileName() });
		}
	}
}

namespace TELTATRO.CloudApiKit.Models.Project
{
	public class ProjectSimplifiedWithTeamAndUserModel
	{
		public long Id { get; set; }
		public string Name { get; set; }
	}
}

namespace TELTATRO.CloudKit.Models
{
	public class ImportMadCloudModel
	{
		public ProjectSimplifiedWithTeamAndUserModel SelectedProject { get; set; }
	}
}

namespace TELTATRO.CloudWpfKit
{
	public class SelectProjectModel
	{
		public ProjectSimplifiedWithTeamAndUserModel SelectedProject { get; set; }
	}

	// WPF window of the cloud kit; WPF does not exist under Mono, so this never runs here.
	public class SelectProjectWindow : System.Windows.Window
	{
		public SelectProjectWindow(SelectProjectModel model)
		{
			DataContext = model;
			Title = "Select Project";
		}
	}
}
