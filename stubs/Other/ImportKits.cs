// Stand-in for TELTATRO.CommonInterfacesKit and TELTATRO.CatapultImportUserInterfaceKit: the importer interfaces
// and the base of every import controller.
using System.Threading.Tasks;
using TELTATRO.CatapultProjectKit;
using TELTATRO.CoreKit;

namespace TELTATRO.CommonInterfacesKit
{
	public interface IImporter
	{
		CatapultImportFile ImportDocument { set; }
		CatapultProject Project { set; }
		Task<bool> ImportAsync();
	}

	public interface IController
	{
		ExecContext ExecContext { set; }
	}
}

namespace TELTATRO.CatapultImportUserInterfaceKit
{
	using TELTATRO.CommonInterfacesKit;

	public abstract class BaseImportController : IImporter
	{
		protected bool mRunWithoutUI;
		protected bool mShowSourceControlDialogs;
		protected UrlTimeStampList mOutputFiles;
		protected CatapultImportFile mImportDocument;
		protected CatapultProject mProject;

		// The build imports without UI; the editor's import shows its dialogs.
		public bool RunWithoutUI
		{
			get { return mRunWithoutUI; }
			set { mRunWithoutUI = value; }
		}

		public ExecContext ExecContext { get; set; } = new ExecContext();

		public CatapultImportFile ImportDocument
		{
			get { return mImportDocument; }
			set { mImportDocument = value; }
		}

		public CatapultProject Project
		{
			get { return mProject; }
			set { mProject = value; }
		}

		public CatapultProject CatapultProject => mProject;

		public abstract Task<bool> ImportAsync();

		public virtual void CleanUp()
		{
		}
	}
}
