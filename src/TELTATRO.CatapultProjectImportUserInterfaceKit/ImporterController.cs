/*
 * Imports files from one or more source projects into the current project, as described by an
 * import document, and records what was imported there. ImportNowAsync first collects the work:
 * source files, their target copies (each pair linked through their Tag properties), files to
 * delete and skipped files. For a cloud-linked import whose source is missing locally, it first
 * clones the cloud project into a temporary folder. ImportAsync then lets the user review that
 * list, checks files out or checks that they are writable, deletes, copies through ImportThread
 * and CopyFiles, saves the import document and refreshes source control. CleanUp removes the
 * temporary clone afterwards.
 */
#region Using

using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Forms;
using TELTATRO.AppKit;
using TELTATRO.CatapultImportUserInterfaceKit;
using TELTATRO.CatapultProjectKit;
using TELTATRO.CloudApiKit.Interfaces;
using TELTATRO.CloudApiKit.Models.Project;
using TELTATRO.CloudKit.Models;
using TELTATRO.CommonInterfacesKit;
using TELTATRO.CoreKit;
using TELTATRO.FileBrowserKit;
using TELTATRO.ReplicatedFileSystemKit;
using TELTATRO.XmlConditionsKit;
using TELTATRO.XmlKit;
using Application = TELTATRO.AppKit.Application;
using System.Linq;
#endregion

namespace TELTATRO.CatapultProjectImportUserInterfaceKit
{
	/// <summary>
	/// Holds the per-run lists that ImportNowAsync fills and ImportAsync, ImportThread and
	/// CopyFiles consume, so ImportNowAsync must run before the copy steps.
	/// </summary>
	public class ImporterController : BaseImportController
	{
		/// <summary>
		/// Parent control for every dialog this controller opens.
		/// </summary>
		private Control mRefControl;
		/// <summary>
		/// Source file urls; the Tag of each one is its target copy, and CopyFiles reads that Tag
		/// to know where to copy.
		/// </summary>
		private UrlList mInputFiles;
		private UrlList mSkippedInputFiles;
		private UrlList mDeleteFiles;
		private UrlList mDeleteUnreferencedFiles;
		private StringList mNonOverwritableFiles;
		private bool mFailed;
		/// <summary>
		/// Folder under LinkedProjectsFolder that receives a cloned cloud project; while it is set,
		/// collected sources are stored relative to it, and CleanUp deletes it.
		/// </summary>
		private IUrl _tempLocation;
		private string _username;
		private string _password;
		private string _gitUsername;
		private string _gitPassword;
		private string _cloudInstance;
		/// <summary>
		/// Cached provider, created lazily by GetCloudControllerAsync unless passed to the
		/// constructor.
		/// </summary>
		private IMadCloudProvider madCloudController;

		/// <summary>
		/// Maps a cloud project id to the project file found in its clone, so that runs sharing
		/// this dictionary reuse the clone instead of cloning again.
		/// </summary>
		public Dictionary<long, IUrl> CloudImports { get; set; }
		/// <summary>
		/// With an open editor, the provider is taken from its root editor, when that is an
		/// IMadCloudServiceProvider, and returned without initialization or login. Otherwise a
		/// "Console" provider is resolved, initialized with the stored credentials, logged in if
		/// needed and given this ExecContext. A provider already cached is returned as it is.
		/// </summary>
		public async Task<IMadCloudProvider> GetCloudControllerAsync()
		{
			if (madCloudController == null && Application.Shared.PrimaryEditor?.MainRootEditor != null)
			{
				if (Application.Shared.PrimaryEditor.MainRootEditor is IMadCloudServiceProvider serviceProvider)
					madCloudController = serviceProvider.MadCloudProvider;

				return madCloudController;
			}

			if (madCloudController == null)
			{
				madCloudController = MadCapContainer.Shared.Resolve<IMadCloudProvider>("Console");
				await madCloudController.InitializeAsync(_cloudInstance, _username, _password);

				if (!madCloudController.IsLoggedIn)
				{
					madCloudController.Login();
				}

				(madCloudController as IController).ExecContext = ExecContext;
			}

			return madCloudController;
		}

		public bool Failed
		{
			get { return mFailed; }
			internal set { mFailed = value; }
		}

		/// <summary>
		/// Null when the import document is not a CatapultImportCatapultProjectFile.
		/// </summary>
		public CatapultImportCatapultProjectFile CatapultImportProjectFile
		{
			get
			{
				return (ImportDocument as CatapultImportCatapultProjectFile);
			}
		}

		/// <summary>
		/// Leaving cloudImports null gives an empty dictionary; a non-null cloudController is used
		/// instead of creating one lazily.
		/// </summary>
		public ImporterController(Control refc, string username = null, string password = null, string gitUsername = null, string gitPassword = null, string cloudInstance = null,
			Dictionary<long, IUrl> cloudImports = null,
			IMadCloudProvider cloudController = null)
		{
			mRefControl = refc;
			_username = username;
			_password = password;
			_gitUsername = gitUsername;
			_gitPassword = gitPassword;
			_cloudInstance = cloudInstance;
			CloudImports = cloudImports ?? new Dictionary<long, IUrl>();
			madCloudController = cloudController;
		}

		public override async Task<bool> ImportAsync()
		{
			Failed = false;
			ExecContext.LogStandard(S.Get(1, "Importing source files..."));

			// Without UI, any exception from collection is stored in ExecContext.LastException and
			// ends the import with false.
			if (mRunWithoutUI)
			{
				try
				{
					await ImportNowAsync();
				}
				catch (Exception ex)
				{
					ExecContext.LastException = ex;
					return false;
				}
			}
			else
			{
				using (var dialog = new ImportProgressDialog())
				{
					dialog.Importer = this;
					dialog.Run(mRefControl);
				}
			}

			// Failed is also set by ImportNowAsync when cloning the cloud project fails.
			if (Failed)
			{
				return false; // For instance, error importing ZIPS if already open in Windows Explorer.
			}

			if (!mRunWithoutUI)
			{
                using (var dialog = new ResultDialog())
                {
                    // The review dialog lists targets to write plus targets to delete, and the
                    // user may deselect entries or cancel the whole import.
                    var urlTimeStampList = new UrlTimeStampList();
                    urlTimeStampList.AddRange(mOutputFiles);

                    if (mDeleteFiles != null && mDeleteFiles.Count > 0)
                        urlTimeStampList.AddRange(new UrlTimeStampList(mDeleteFiles));

                    dialog.OutUrls = urlTimeStampList;
                    dialog.DeleteUnreferencedUrls = mDeleteUnreferencedFiles;
                    dialog.ExcludedSourceUrls = CatapultImportProjectFile.SkippedSourceFiles;
                    dialog.ProjectRoot = CatapultProject.BaseUrl;

                    if (dialog.Run(mRefControl) == DialogResult.Cancel)
                        return false;

                    mOutputFiles = dialog.OutUrls;
                    mDeleteFiles = dialog.DeleteUrls;

                    // Sources are rebuilt from the Tags of the chosen targets, so only files the
                    // user kept are copied.
                    mInputFiles = new UrlList();
                    foreach (var timeStamp in mOutputFiles)
                    {
                        mInputFiles.Add(timeStamp.Url.Tag as Url);
                    }

                    mSkippedInputFiles = dialog.ExcludedSourceUrls;
                }
			}

			// Every file the import will touch, including the import document itself, must be
			// writable before anything changes.
			var resultFiles = new UrlList();
			if (mOutputFiles != null)
				resultFiles.AddRange(mOutputFiles.ToUrlList());

			if (mDeleteFiles != null)
				resultFiles.AddRange(mDeleteFiles);

			resultFiles.AddUnique(mImportDocument.SourceUrl.ToUrl());

			if (mProject.SourceControlProvider != null)
			{
				if (!mProject.SourceControlProvider.CheckOut(resultFiles, mShowSourceControlDialogs, true, ExecContext))
					return false;

				// When the project no longer collects any imports, the import file folder is
				// checked in.
				if (mProject.CollectImports().Count == 0)
				{
					mProject.SourceControlProvider.CheckIn(mProject.ImportFileFolder.ToUrlList());
				}
			}
			else
			{
				// Without source control, one read-only file stops the import before any delete or
				// copy.
				foreach (var item in resultFiles)
				{
					if (FileSystem.Shared.IsReadOnly(item))
						return false;
				}
			}

			if (mDeleteFiles != null && mDeleteFiles.Count > 0)
			{
				// Deletes happen before copying; a cancelled or failed delete stops the import.
				if (!DeleteFiles(mDeleteFiles))
					return false;

				foreach (var url in mDeleteFiles)
				{
					CatapultImportProjectFile.GeneratedFiles.Remove(url);
					// A delete target's Tag is its source url, which is also dropped from the
					// collected sources.
					mImportDocument.CollectedSourceFiles.Remove(url.Tag as Url);
				}
			}

			ExecContext.LogStandard(S.Get(2, "Copying selected files..."));
			var filesCopied = true;

			// Without UI, or when running under madbuild, copying runs on this thread with no
			// progress dialog.
			if (mRunWithoutUI || GlobalVariables.IsMadbuild)
			{
				filesCopied = ImportThread();
			}
			else
			{
				// Total progress steps match ImportThread: sources are counted twice (copy, then
				// record), targets once, skipped files once. With 10 sources, 10 targets and 2
				// skipped files, max is 32.
				var max = 0;
				max += mInputFiles.Count;
				max += mOutputFiles.Count;
				max += mInputFiles.Count;
				if (mSkippedInputFiles != null)
					max += mSkippedInputFiles.Count;

				using (var progressDialog = new ThreadProgressDialog())
				{
					progressDialog.DelayVisibility = false;
					progressDialog.AutoIncrement = false;
					progressDialog.SetProgress(0, max);
					IConsole console = progressDialog;
					progressDialog.BackgroundJob += delegate { filesCopied = ImportThread(console); };
					progressDialog.Run(mRefControl);
				}
			}

			if (!filesCopied)
				return false;

			ExecContext.LogStandard(S.Get(3, "Saving import file {0}..."), mImportDocument.SourceUrl.Name);
			// The saved LastImport time and the file's last write time are set to the same value.
			CatapultImportProjectFile.LastImport = DateTime.Now;
			CatapultImportProjectFile.Save();
			FileSystem.Shared.SetLastWriteTime(mImportDocument.SourceUrl, CatapultImportProjectFile.LastImport);

			if (mProject.SourceControlProvider != null)
			{
				// For providers other than Subversion and Git, each target and import gets its
				// watch and item entry refreshed before the pending changes are read.
				if (!mProject.SourceControlProvider.IsSubversion && !mProject.SourceControlProvider.IsGit)
				{
					var outputFileList = new UrlList(mOutputFiles.Select(ts => ts.Url));
					outputFileList.AddRange(CatapultProject.CollectImports());

					foreach (var url in outputFileList)
					{
						mProject.SourceControlProvider.RefreshWatch(url);
						mProject.SourceControlProvider.ItemMap[url] = mProject.SourceControlProvider.GetItem(url);
					}
				}

				mProject.SourceControlProvider.GetPendingChanges(mProject.SourceControlProvider.WorkingFolder, true);
			}

			return true;
		}

		/// <summary>
		/// Clones the cloud project named by the import document into _tempLocation; both ids are
		/// read with .Value, so callers run this only once both are known to be set.
		/// </summary>
		private async Task<bool> ImportTempCloudProjectAsync()
		{
			var model = new ImportMadCloudModel();
			model.SelectedProject = new ProjectSimplifiedWithTeamAndUserModel();
			model.SelectedProject.Id = CatapultImportProjectFile.MadCapCentralId.Value;

			return await (await GetCloudControllerAsync()).CloneProject(Application.Shared.PrimaryEditor, model, _tempLocation, _gitUsername, _gitPassword, CatapultProject.ContentCentralId.Value);
		}

		/// <summary>
		/// Copies first, then records the import in the document; a failed copy leaves the document
		/// unchanged. Each loop advances the console by one step per item, matching the total
		/// computed in ImportAsync.
		/// </summary>
		private bool ImportThread(IConsole console = null)
		{
			if (!CopyFiles(console))
				return false;

			foreach (var timeStamp in mOutputFiles)
			{
				CatapultImportProjectFile.GeneratedFiles.AddUnique(timeStamp.Url);
				console?.IncProgress(1);
			}

			foreach (var url in mInputFiles)
			{
				// If 'url' is in the temporary location (i.e. web import), we want store a relative url to that
				if (_tempLocation != null)
				{
					mImportDocument.CollectedSourceFiles.AddUnique(url.ToRelative(_tempLocation));
				}
				else
				{
					mImportDocument.CollectedSourceFiles.AddUnique(url);
				}

				console?.IncProgress(1);
			}

			if (mSkippedInputFiles != null)
			{
				foreach (var url in mSkippedInputFiles)
				{
					// A skipped file is recorded only when it did not also end up among the
					// collected sources.
					if (mImportDocument.CollectedSourceFiles.IndexOf(url) == -1)
					{
						CatapultImportProjectFile.SkippedSourceFiles.AddUnique(url);
					}

					console?.IncProgress(1);
				}
			}

			return true;
		}

		protected bool ConfirmDeleteOld()
		{
			var deleteStale = CatapultImportProjectFile.DeleteStale;
			return true;
		}

		/// <summary>
		/// Fills mInputFiles, mOutputFiles, mDeleteFiles and mDeleteUnreferencedFiles from every
		/// source project listed in the import document, replacing any earlier contents. Missing
		/// projects and importing from the project itself throw.
		/// </summary>
		internal async Task ImportNowAsync()
		{
			var centralId = CatapultImportProjectFile.MadCapCentralId;
			IUrl originalImportFile = null;

			// A null central id compares false here, so the cloud path runs only for a positive
			// id, a cloud-linked current project and a first import file that does not exist
			// locally.
			if (centralId > 0)
			{
				if (CatapultProject.ContentCentralId != null && !CatapultImportProjectFile.Files.First().DoesExist())
				{
					IUrl importFile = null;
					originalImportFile = CatapultImportProjectFile.Files.First();
					if (!CloudImports.TryGetValue(centralId.Value, out importFile))
					{
						_tempLocation = CatapultProject.LinkedProjectsFolder.AddFolder(centralId.Value.ToString());
						if (!await ImportTempCloudProjectAsync())
						{
							Failed = true;
							return;
						}

						// Uses the first file in the clone that matches the Flare project
						// patterns; First throws when none matches.
						importFile = FileSystem.Shared.CollectFiles(_tempLocation, CatapultProject.FlareFilePatterns).First();
						CloudImports.Add(centralId.Value, importFile);
					}

					// Replace messes up the model tree.
					CatapultImportProjectFile.CollectedSourceFiles.Clear();
					
					CatapultImportProjectFile.Files.Clear();
					// The target url is already relative at this point (urls to project file on disk is relative to import map).
					// Since we're using a custom import location, we need to convert the url to an absolute url in order to manipulate it.					
					CatapultImportProjectFile.Files.Add(importFile.ToUrl());
				}
			}
			
			string includePattern = CatapultImportProjectFile.IncludePattern;
			string excludePattern = CatapultImportProjectFile.ExcludePattern;
			var fileSystem = new FileSystem();
			fileSystem.SetIncludeFilter(includePattern);
			fileSystem.SetExcludeFilter(excludePattern);
			fileSystem.SetExcludeFilter2("*.scc;*.props;*.fluser");
			fileSystem.SetExcludeFoldersFilter("*.svn");
			// Renamed from "projurls" this would cover the replaced cloud url too, since the list
			// is read after that swap.
			var projurls = CatapultImportProjectFile.Files;
			string tags = CatapultImportProjectFile.ConditionTagExpression;
			var conditionApplyer = new ConditionApplyer(tags);
			conditionApplyer.ExecContext = ExecContext;

			mInputFiles = new UrlList();
			mDeleteFiles = new UrlList();
			mOutputFiles = new UrlTimeStampList();
			mDeleteUnreferencedFiles = new UrlList();

			ExecContext.LogStandard(S.Get(82, "Collecting projects..."));
			ExecContext.SetProgress(0, projurls.Count);

			// Relative project urls are resolved against the project's import file folder.
			foreach (var projectFileUrl in projurls)
			{
				IUrl projurl = null;
				if (projectFileUrl.IsRelative)
				{
					projurl = projectFileUrl.ToAbsolute(CatapultImportProjectFile.Project.ImportFileFolder);
				}
				else
				{
					projurl = projectFileUrl.Clone();
				}

				if (!projurl.DoesFileExist())
				{
					throw new Exception(String.Format(S.Get(4, "Missing import project: {0}"), projectFileUrl.ToFileSystemPath()));
				}

				ExecContext.LogStandard(String.Format(S.Get(83, "Collecting files from project: {0}"), projectFileUrl.ToFileSystemPath()));
				var project = new CatapultProject();
				project.Load(projurl);

				// Support for Flare online projects. Update import file with the cloud ID
				// if one is found.
				if (CatapultProject.ContentCentralId != null && CatapultProject.SourceControlProvider != null)
				{
					
					// When the source project is found in the cloud under a different id, the
					// import document is checked out and that id is written into it.
					var cloudProject = await (await GetCloudControllerAsync()).GetProjectBySourceUrlAsync(projurl);
					project.ContentCentralId = cloudProject?.Id;

					if (project.ContentCentralId.HasValue && CatapultImportProjectFile.MadCapCentralId != project.ContentCentralId)
					{
						ExecContext.LogStandard(S.Get(86, "Flare Online ID detected in parent project. Checking out import file and adding Flare Online ID to enable building on Flare Online."));
						CatapultProject.SourceControlProvider.CheckOut(ImportDocument.SourceUrl.ToUrlList());
						CatapultImportProjectFile.MadCapCentralId = project.ContentCentralId;
					}
				}
				

				if (Project.SourceUrl.Equals(projurl))
				{
					throw new Exception(String.Format(S.Get(5, "Importing from \"self\": {0}"), projurl.ToFileSystemPath()));
				}

				// The same file system filter is shared by all source projects, so excluded users
				// folders accumulate across iterations.
				fileSystem.ExcludeFolders.Add(project.UsersFolder.ToUrl());
				var sourceUrlList = new UrlList();
				fileSystem.CollectFiles(project.ContentFolder, sourceUrlList);
				fileSystem.CollectFiles(project.ProjectDataFolder, sourceUrlList);

				// Include source items so that deleted files are detected
				if (CatapultImportProjectFile.DeleteStale || CatapultImportProjectFile.DeleteUnreferenced)
					sourceUrlList.AppendUnique(ImportDocument.CollectedSourceFiles);

				ExecContext.SetProgress2(0, sourceUrlList.Count);
				foreach (var url in sourceUrlList)
				{
					if (url.Name == ".folder.props")
					{
						ExecContext.IncProgress2(1);
						continue;
					}

					// Replace will mess up model tree, use custom clone + tree behavior
					var clonedUrl = url.ToReplacedPrefix(project.BaseUrl, CatapultProject.BaseUrl).ToUrl();
					// A file counts for deleting unreferenced targets when DeleteUnreferenced is
					// on and the file fails the include filter, is excluded by its conditions, or
					// is untagged while AutoExcludeNonTaggedFiles is on.
					var conditions = project.TryGetAllConditionsForFile(url);
					var excludeCond = conditionApplyer.Exclude(conditions, false);
					var isUntaggedFile = CatapultImportProjectFile.AutoExcludeNonTaggedFiles && (conditions == null || conditions.Count == 0);
					var generatedFiles = new HashSet<IUrl>(CatapultImportProjectFile.GeneratedFiles.Select(ts => ts.Url));
					var deleteUnreferenced = CatapultImportProjectFile.DeleteUnreferenced && (!fileSystem.Include(url.ToFileSystemPath()) || excludeCond || isUntaggedFile);
					// A missing source is skipped unless a delete mode applies and its target
					// still exists. For example, with DeleteStale on, a removed source whose copy
					// still exists goes on to the delete branch.
					if (!url.DoesFileExist() && (!CatapultImportProjectFile.DeleteStale && !deleteUnreferenced || !clonedUrl.DoesFileExist()))
					{
						ExecContext.IncProgress2(1);
						continue;
					}

					// Links source and target both ways; later steps recover one from the other
					// through Tag.
					clonedUrl.Tag = url;
					url.Tag = clonedUrl;

					// Excluded files are only logged, unless they are to be deleted as
					// unreferenced.
					if (CatapultImportProjectFile.ExcludedFiles.IndexOf(clonedUrl) >= 0 && !deleteUnreferenced)
					{
						ExecContext.LogStandard(S.Get(6, "Excluded {0}"), url.ToUIString());
						ExecContext.IncProgress2(1);
					}
					else
					{
						// Only an existing source with no reason to be deleted is a copy
						// candidate, and untagged or condition-excluded ones are dropped.
						if (url.DoesFileExist() && !deleteUnreferenced)
						{
							if (isUntaggedFile || excludeCond)
							{
								ExecContext.IncProgress2(1);
								continue;
							}

							mInputFiles.Add(url);
							mOutputFiles.Add(new UrlTimeStamp(clonedUrl));
						}
						else if (clonedUrl.DoesFileExist() && generatedFiles.Contains(clonedUrl))
						{
							// Only targets this import generated earlier are deleted, never files
							// that were created by hand in the project.
							if (deleteUnreferenced)
								mDeleteUnreferencedFiles.Add(url);

							mDeleteFiles.Add(clonedUrl);
						}

						ExecContext.IncProgress2(1);
					}
				}

				// Linked files
				if (CatapultImportProjectFile.IncludeLinkedFiles)
				{
					var computer = new ComputerBase(project);
					// The count is taken up front; files found by ComputeDependentFiles are
					// followed by its own recursion, not by this loop.
					for (int i = 0, ic = mInputFiles.Count; i < ic; i++)
					{
						var inUrl = mInputFiles[i];
						ComputeDependentFiles(inUrl, computer);
					}
				}

				ExecContext.IncProgress(1);
			}

			// Restore original url from edited cloud project file.
			if (centralId > 0)
				if (CatapultImportProjectFile.MadCapCentralId > 0 && originalImportFile != null)
				{
					CatapultImportProjectFile.Files.Clear();
					CatapultImportProjectFile.Files.Add(originalImportFile.ToUrl());
				}
		}

		/// <summary>
		/// Adds local files linked from url that lie in the source project outside its users
		/// folder, then recurses into each one added. Files already in mInputFiles are skipped,
		/// which ends cycles of links.
		/// </summary>
		private void ComputeDependentFiles(IUrl url, ComputerBase computer)
		{
			var file = computer.LoadLinkSetFile(url);

			foreach (var lurl in file.Links)
			{
				if (!lurl.IsLocalFile)
					continue;

				var path = lurl.ToPathOnly();
				if (!computer.Project.BaseUrl.IsPrefixOf(path))
					continue;

				if (computer.Project.UsersFolder.IsPrefixOf(path))
					continue;

				if (mInputFiles.IndexOf(path) != -1)
					continue;

				if (!path.DoesFileExist())
				{
					ExecContext.LogStandard(S.Get(7, "Linked file does not exist: {0}"), path.ToUIString());
					continue;
				}

				var clonedPath = path.ToReplacedPrefix(computer.Project.BaseUrl, CatapultProject.BaseUrl).ToUrl();
				clonedPath.Tag = path;
				path.Tag = clonedPath;

				if (CatapultImportProjectFile.ExcludedFiles.IndexOf(clonedPath) >= 0)
				{
					ExecContext.LogStandard(S.Get(8, "Excluded linked file {0}"), path.ToUIString());
					continue;
				}

				mInputFiles.Add(path);
				mOutputFiles.Add(new UrlTimeStamp(clonedPath));
				// A file reached by a link is no longer deleted as unreferenced, even if the first
				// pass marked it.
				if (CatapultImportProjectFile.DeleteUnreferenced)
				{
					mDeleteUnreferencedFiles.Remove(path);
					mDeleteFiles.Remove(clonedPath);
				}

				ComputeDependentFiles(path, computer);
			}
		}

		/// <summary>
		/// Copies each source to the target held in its Tag, skipping missing sources and sources
		/// whose target is the same file. Images also bring their property file. Copies and their
		/// property files are made writable.
		/// </summary>
		private bool CopyFiles(IConsole console = null)
		{
			var outFileList = mOutputFiles.ToUrlList();
			// Progress goes to the dialog console when one is given, otherwise to ExecContext.
			var consoleSafe = console ?? ExecContext;
			foreach (var url in mInputFiles)
			{
				var clonedUrl = url.Tag as Url;
				if (!url.DoesFileExist())
				{
					ExecContext.LogStandard(S.Get(7, "Linked file does not exist: {0}"), url.ToUIString());
					consoleSafe.IncProgress(1);
					continue;
				}
				if (url.EqualsNormalizedPlain(clonedUrl))
				{
					consoleSafe.IncProgress(1);
					continue;
				}

				FileSystem.Shared.CopyFile(url, clonedUrl);


				// Images also copy their source props
				if (url.HasExtensionIn(FileExtensions.Image))
				{
					var propertyFile = FileSystem.Shared.GetFilePropertyFile(url);
					if (propertyFile != null && propertyFile.DoesFileExist())
					{
						var clonedPropertyFile = clonedUrl.ToFolder().AddFile(propertyFile.GetFileNameAndExtension());
						FileSystem.Shared.CopyFile(propertyFile, clonedPropertyFile);
					}
				}


				FileSystem.Shared.SetReadOnly(clonedUrl, false);
				var propUrl = FileSystem.Shared.GetFilePropertyFile(clonedUrl);
				if (propUrl.DoesFileExist())
				{
					FileSystem.Shared.SetReadOnly(propUrl, false);
				}

				consoleSafe.IncProgress(1);
			}

			return true; // Success
		}

		/// <summary>
		/// Without UI, files are deleted one by one and ExecContext.ThrowOnAborted is checked after
		/// each; with UI a dialog deletes them without recycling. The dialog reads files[0], and
		/// ImportAsync calls this only with a non-empty list.
		/// </summary>
		private bool DeleteFiles(UrlList files)
		{
			if (files == null)
				return true;

			if (mRunWithoutUI)
			{
				foreach (var url in files)
				{
					FileSystem.Shared.DeleteFile(url);
					ExecContext.ThrowOnAborted();
				}
				return true;
			}

			using (DeleteProgressDialog deleteDialog = new DeleteProgressDialog())
			{
				deleteDialog.SourceUrls = files;
				deleteDialog.Rfs = new RfsNativeFileSystem(files[0].ToFolder());
				deleteDialog.Recycle = false;
				return deleteDialog.Run(mRefControl) == DialogResult.OK;
			}
		}

		/// <summary>
		/// Deletes the cloned cloud project folder, if one was created.
		/// </summary>
		public override void CleanUp()
		{
			if (_tempLocation != null)
			{
				FileSystem.Shared.TryDeleteFolder(_tempLocation);
			}
		}
	}
}
