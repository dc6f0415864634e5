/*
 * A two-page wizard dialog that gathers settings for importing Flare projects into the current
 * project. The constructor seeds a property bag, builds an import document from the open project
 * if there is one, and creates an importer bound to that document. On accept, the bag's values are
 * copied into the document, a non-clashing save location is chosen, and the importer runs before
 * the dialog closes.
 */
namespace TELTATRO.CatapultProjectImportUserInterfaceKit
{
	using TELTATRO.AppKit;
	using TELTATRO.CatapultProjectKit;
	using TELTATRO.CloudWpfKit;
	using TELTATRO.CommonInterfacesKit;
	using TELTATRO.CoreKit;
	using System;
	using System.IO;
	using System.Threading.Tasks;
	using System.Windows.Forms;

	public class ImportWizardDialog : WizardDialog
	{
		CatapultImportCatapultProjectFile mImportFile;
		IImporter mImporter;

		/// <summary>
		/// Re-read from the primary editor on every access; null when the current project is not a
		/// CatapultProject.
		/// </summary>
		public CatapultProject Project => TELTATRO.AppKit.Application.Shared.PrimaryEditor.GetCurrentProject() as CatapultProject;

		public CatapultImportCatapultProjectFile ImportFile => mImportFile;

		IUrl newProjectFileUrl;

		public IUrl NewProjectFileUrl
		{
			get { return newProjectFileUrl; }
			set { newProjectFileUrl = value; }
		}

		public ImportWizardDialog()
		{
			AddPage(new ImportStartDialogPage(), "Start");
			AddPage(new ImportOptionsDialogPage(), "Options");

			WizardHeading = S.Get(70, "Import Flare Projects...");
			WizardSubheading = string.Empty;
			Text = S.Get(71, "Import Flare Project Wizard");

			ShowCheckBox.Visible = false;

			PropertyBag = new PropertyBag(DialogPropertyPath.Delimiter);
			// Starts true, matching the default WriteImportDocument falls back to when the key is
			// missing.
			PropertyBag["attribute_AutoSync"] = true;
			AcceptPropertyBag = PropertyBag;

			// With no open project, mImportFile stays null, the importer gets a null document, and
			// OnUpdateUI never enables OK.
			if (Project != null)
			{
				mImportFile = new CatapultImportCatapultProjectFile(Project);
				LoadImportDocument();
			}
			// Created after mImportFile so the importer holds the document just built.
			mImporter = CreateImporter();

			HelpSystemCSHID = "Flare_Project_Import_Wizard";
		}

		///<inheritdoc/>
		protected override void OnDialogInit(EventArgs e)
		{
			// A preset URL pre-fills the source only when it has a Flare project extension, and
			// this happens before base initialization runs.
			if ((NewProjectFileUrl != null) && NewProjectFileUrl.HasExtensionIn(FileExtensions.FlareProject))
				PropertyBag["attribute_Source"] = NewProjectFileUrl.ToFileSystemPath();
			base.OnDialogInit(e);
		}

		///<inheritdoc/>
		protected override void OnUpdateUI(Control c)
		{
			base.OnUpdateUI(c);

			string source = RootDialog.PropertyBag.GetString("attribute_Source");
			bool enableOk = false;
			SaveToPropertyBag(RootDialog.PropertyBag);
			// OK is enabled only when a source path is present and an import document exists.
			enableOk = (!string.IsNullOrEmpty(source)) && mImportFile != null;
			EnableOkButton(enableOk);
		}

		protected override async Task<bool> OnControlClickedAsync(Control c)
		{
			if (c == AcceptButton)
			{
				WriteImportDocument();

				mImportFile.SourceUrl = GetImportFileUrl();

				// A failed import returns true without calling the base handler or closing, so the
				// wizard stays open.
				if (!await DoImportAsync())
					return true;

				CloseDialog(DialogResult.OK);
			}

			return await base.OnControlClickedAsync(c);
		}

		protected IImporter CreateImporter()
		{
			IImporter importer = new ImporterController(this);

			importer.ImportDocument = mImportFile;
			importer.Project = Project;

			return importer;
		}

		protected void LoadImportDocument()
		{
			PropertyBag["attribute_IncludePattern"] = mImportFile.GetDefaultValue(new PropertyPath("attribute_IncludePattern", '_'), null);
		}

		protected void WriteImportDocument()
		{
			// The source may list several paths separated by '|'; "a.flprj|b.flprj" gives two
			// URLs.
			mImportFile.Files = new UrlList(PropertyBag.GetString("attribute_Source"), '|');
			mImportFile.ExcludePattern = PropertyBag.GetString("attribute_ExcludePattern");
			mImportFile.IncludePattern = PropertyBag.GetString("attribute_IncludePattern");
			mImportFile.ConditionTagExpression = PropertyBag.GetString("attribute_ConditionTagExpression");
			mImportFile.AutoExcludeNonTaggedFiles = PropertyBag.GetBoolean("attribute_AutoExcludeNonTaggedFiles", false);
			mImportFile.IncludeLinkedFiles = PropertyBag.GetBoolean("attribute_IncludeLinkedFiles", false);
			mImportFile.DeleteStale = PropertyBag.GetBoolean("attribute_DeleteStale", false);
			mImportFile.DeleteUnreferenced = PropertyBag.GetBoolean("attribute_DeleteUnreferenced", false);
			mImportFile.AutoSync = PropertyBag.GetBoolean("attribute_AutoSync", true);
		}

		/// <summary>
		/// Names the import file after the first source file, with the import extension; null when
		/// there are no files or no project.
		/// </summary>
		private IUrl GetImportFileUrl()
		{
			IUrlList urls = mImportFile.Files;

			if (urls.Count > 0)
			{
				Url url = urls[0].Clone();
				url.Extension = CatapultImportCatapultProjectFile.Extension;

				if (Project != null)
					return GenerateUniqueSavePath(url, Project.BaseUrl);
			}
			return null;
		}

		private async Task<bool> DoImportAsync()
		{
			return await mImporter.ImportAsync();
		}

		protected IUrl GenerateUniqueSavePath(Url first, IUrl targetFolder)
		{
			FileSystem fileSystem = FileSystem.Shared;

			// The import folder is the project data folder's import-type subfolder under
			// targetFolder.
			Url importFolder = new Url(targetFolder, CatapultProject.ProjectDataFolderName + Path.DirectorySeparatorChar + CatapultImportFile.TypeFolder);

			UrlList alreadyImportedImportFiles = fileSystem.CollectFiles(importFolder, CatapultImportFile.FilePatterns, FileTreeOperation.FilesInDirectory, HiddenAttributeOperation.Skip);
			

			// On a name clash with an existing import file, a unique URL is generated from that
			// existing file's URL.
			if (alreadyImportedImportFiles.ToFileNameAndExtensionStringList().Contains(first.GetFileNameAndExtension()))
			{
				first = fileSystem.GenerateUniqueUrl(alreadyImportedImportFiles.FindFileName(first.GetFileNameAndExtension()));
			}

			// Only the file name is kept, so the result always lands in the import folder whatever
			// the source directory.
			return importFolder.AddFile(first.Name);
		}
	}
}
