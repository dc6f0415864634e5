/*
 * Builds the first page of the project import wizard, where the user picks the source project from
 * recent projects, a file browser or a central project window, and sets three options. Activation
 * outside preview sets the subheading and names "Options" as the next page. OnValidateInput parses
 * the source text as a Url. A relative path must exist as a file unless a positive
 * attribute_CentralId is stored, and an absolute path goes through ValidateExistingFile.
 * OnAcceptInput reads a TorbeTraCentralId attribute from the browsed file's root element and
 * stores it as attribute/CentralId when the text still matches the browsed file.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using TELTATRO.AppKit;
using TELTATRO.CatapultProjectKit;
using TELTATRO.CoreKit;
using TELTATRO.CloudApiKit.Interfaces;
using TELTATRO.CloudApiKit.Models.Project;
using TELTATRO.CloudWpfKit;
using TELTATRO.XmlKit;

namespace TELTATRO.CatapultProjectImportUserInterfaceKit
{
	public class ImportStartDialogPage : TELTATRO.AppKit.Dialog
	{
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Holds the file last chosen in the browse dialog. Activation uses it to restore the
		/// source text, and OnAcceptInput compares against it.
		/// </summary>
		private string mSelectedFile;

		/// <summary>
		/// Returns null when the caller editor has no ProjectSourceUrl, which is the case when the
		/// page is embedded in the wizard.
		/// </summary>
		public CatapultProject Project
		{
			get
			{
				if (FindCallerEditor().ProjectSourceUrl != null)
					return FindCallerEditor().GetCurrentProject() as CatapultProject;
				else //Page is embedded in Wizard
					return null;
			}
		}

		/// <summary>
		/// Returns the main root editor when it implements IMadCloudServiceProvider, and null
		/// otherwise.
		/// </summary>
		public IMadCloudServiceProvider CloudPane
		{
			get 
			{
				if (AppKit.Application.Shared.PrimaryEditor.MainRootEditor is IMadCloudServiceProvider)
				{
					return AppKit.Application.Shared.PrimaryEditor.MainRootEditor as IMadCloudServiceProvider;
				}
				return null;
			}
		}

		public ImportStartDialogPage()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		private GroupBox groupBox1;
		private Button mPickSource;
		private TextBox sync_attribute_Source;
		private Label label1;
		private CheckBox sync_attribute_DeleteStale;
		private CheckBox sync_attribute_AutoSync;
		private CheckBox sync_attribute_DeleteUnreferenced;
		private TableLayoutPanel tableLayoutPanel2;
		private TableLayoutPanel tableLayoutPanel1;
		private Button _centralButton;

		public override void InitLocalizedStrings()
		{
			base.InitLocalizedStrings();

			this.groupBox1.Text = S.Get(64, "Select Project to Import");
			this.label1.Text = S.Get(65, "Project file:");

			this.Text = S.Get(66, "Import Project");
			
			this.sync_attribute_AutoSync.Text = S.Get(67, "Auto-reimport before \"Generate Output\"");
			this.sync_attribute_DeleteStale.Text = S.Get(79, "Delete stale files");
			this.sync_attribute_DeleteUnreferenced.Text = S.Get(80, "Delete unreferenced files");
		}

		protected override void OnDialogInit(EventArgs e)
		{
			base.OnDialogInit (e);

			// Recent projects are loaded only outside preview mode.
			if (PreviewMode == false)
				LoadProjects();
		}

		protected override void OnDialogVisible(EventArgs e)
		{
			base.OnDialogVisible (e);
		}

		protected override void OnDialogActivated(EventArgs e)
		{
			base.OnDialogActivated(e);

			if (!PreviewMode) //AppKitHack
			{
				WizardDialog.WizardSubheading = S.Get(68, "Pick project to import");

				WizardDialog.SetNextPage("Options");

				// Every activation rewrites the source box with the browsed file, replacing any
				// text typed since that file was chosen.
				if (String.IsNullOrEmpty(mSelectedFile) == false)
				{
					this.sync_attribute_Source.Text = mSelectedFile;
				}
			}
		}

		//
		// Event Handlers
		//
		protected override bool OnControlClicked (Control c)
		{
			if (c == mPickSource)
			{
				using (OpenFileDialog ofd = new OpenFileDialog())
				{
					// The stored folder becomes the initial directory only if it still exists as a
					// directory.
					string lastFolder = Registry.GetString("LastSourceFolder", null);
					Url urlLastFolder;
					if (lastFolder != null)
						urlLastFolder = new Url(lastFolder, UrlParseOptions.None, System.UriKind.RelativeOrAbsolute);
					else
						urlLastFolder = null;
					if (urlLastFolder != null
						&& FileSystem.Shared.DoesDirectoryExist(urlLastFolder))
						ofd.InitialDirectory = lastFolder;

					// Filters are added in this order: all types, then the main type, then the
					// alternate type.
					AddFilterPattern(ofd, CatapultProject.AllTypeNamePlural, CatapultProject.AllFilePatterns);
					AddFilterPattern(ofd, CatapultProject.TypeNamePlural, CatapultProject.FilePatterns);
					AddFilterPattern(ofd, CatapultProject.AlternateTypeNamePlural, CatapultProject.AlternateFilePatterns);

					if (Visible == false)
						_ = WizardDialog.Caller;

					if (ofd.ShowDialog() == DialogResult.OK)
					{
						this.sync_attribute_Source.Text = ofd.FileName;

						mSelectedFile = ofd.FileName;

                        // Saves the chosen file's folder so that the next browse starts there.
                        string s = new Url(ofd.FileName, UrlParseOptions.None, System.UriKind.RelativeOrAbsolute).ToFolderPath();
						Registry.Set("LastSourceFolder", s);

                        // Refreshes the UI tree after the source changes.
                        RootDialog.UpdateUITree(mPickSource);
					}
				}

				return true;
			}
			else if (c == _centralButton)
			{
				// Unlike the browse branch, there is no return here, so the base handler also sees
				// this click.
				SelectCentralProject();
			}

			return base.OnControlClicked(c);
		}

		/// <summary>
		/// Shows a WPF window owned by the application main window. On confirmation it puts the
		/// project's name, not a path, into the source box and stores the project Id under
		/// attribute/CentralId.
		/// </summary>
		private void SelectCentralProject()
		{
				SelectProjectModel model = new SelectProjectModel();

				System.Windows.Window window = new SelectProjectWindow(model);
				window.Owner = System.Windows.Application.Current.MainWindow;
				window.ShowDialog(); // Modal

				// A null DialogResult counts as not confirmed.
				if (window.DialogResult.GetValueOrDefault())
				{
					this.sync_attribute_Source.Text = model.SelectedProject.Name;

					RootDialog.PropertyBag.SetProperty(new PropertyPath("attribute/CentralId"), model.SelectedProject.Id);
				}
				
		}

		protected override void OnUpdateUI(Control c)
		{
			base.OnUpdateUI (c);

			// Any change to the source text refreshes the whole root dialog.
			if (c == sync_attribute_Source)
				RootDialog.UpdateUI();
		}

		protected override void OnValidateInput(CancelEventArgs e)
		{
			// Going back skips all checks but still runs the base validation, while closing skips
			// both.
			if (WizardDialog.IsGoingBack)
			{
				base.OnValidateInput(e);
				return;
			}

			if (WizardDialog.InClosing)
				return;

			// All checks start off, so the validator at first only reports text that cannot be
			// parsed.
			PathValidator pv = new PathValidator(S.Get(69, "Source project"), false);
			pv.CheckAbsolute = false;
			pv.CheckExistFile = false;
			pv.CheckExistFolder = false;

			// TryCreate returns null for unparsable text, which cancels the page.
			Url sourceUrl = Url.TryCreate(this.sync_attribute_Source.Text.Trim());
			if (sourceUrl == null)
			{
				pv.TryValidateWithUI(this.sync_attribute_Source.Text.Trim());

				e.Cancel = true;
				this.ShowValidationError(this.sync_attribute_Source);
				return;
			}

			if (sourceUrl.IsRelative)
			{
				// A positive attribute_CentralId value skips the file check. A name picked from
				// the central window therefore passes without existing on disk.
				if (RootDialog.PropertyBag.GetInt("attribute_CentralId", 0) <= 0)
				{
					// Without a current project, the relative Url is checked as given.
					Url absUrl = Project != null ? sourceUrl.ToAbsolute(Project.ImportFileFolder) : sourceUrl;

					pv.CheckExistFile = true;
					if (!pv.TryValidateWithUI(absUrl.ToFileSystemPath()))
					{
						this.ShowValidationError(this.sync_attribute_Source);

						e.Cancel = true;
						return;
					}
				}
			}
			else
			{
				//Absolute
				if (!ValidateExistingFile(this.sync_attribute_Source, S.Get(69, "Source project")))
				{
					e.Cancel = true;
					return;
				}
			}

			// The base validation runs only after every check has passed.
			base.OnValidateInput (e);
		}

		protected override void OnAcceptInput(EventArgs e)
		{
			// Set the Central ID
			if (mSelectedFile != null && mSelectedFile == this.sync_attribute_Source.Text.Trim())
			{
				// The file is reloaded here as XML. A missing TorbeTraCentralId attribute yields
				// null, and then nothing is stored.
				XmlDocument xmlDoc = new XmlDocument();
				XmlDocumentWrapper.Load(xmlDoc, new Url(mSelectedFile, UrlParseOptions.None, System.UriKind.RelativeOrAbsolute));
				string centralId = XmlNodeWrapper.GetAttributeString(xmlDoc.DocumentElement, "TorbeTraCentralId", null, true);
				if (centralId != null)
				{
					RootDialog.PropertyBag.SetProperty(new PropertyPath("attribute/CentralId"), centralId);
				}
			}
			base.OnAcceptInput(e);
		}

		//
		// Local functions
		//
		private void LoadProjects()
		{
			// Fills the source box's list with the file system paths of the recent projects.
			UrlList projects = (UrlList) AppKit.Application.Shared.PrimaryEditor.GetRecentProjects();

			this.AddList(sync_attribute_Source, projects.ToFileSystemPathStringList(), true);
		}

		//
		// Dispose
		//
		protected override void Dispose( bool disposing )
		{
			// Disposes designer components only on an explicit dispose.
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// The group box holds a one-column table. Its first row contains the label, source box and
		/// browse button, and rows 1 to 3 hold AutoSync, DeleteStale and DeleteUnreferenced. Cell
		/// indices, not the order of the Add calls, decide where each row appears.
		/// </summary>
		private void InitializeComponent()
		{
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.sync_attribute_DeleteStale = new System.Windows.Forms.CheckBox();
            this.sync_attribute_DeleteUnreferenced = new System.Windows.Forms.CheckBox();
            this.mPickSource = new System.Windows.Forms.Button();
            this.sync_attribute_AutoSync = new System.Windows.Forms.CheckBox();
            this.sync_attribute_Source = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.groupBox1.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.SuspendLayout();

            // groupBox1
            this.groupBox1.AutoSize = true;
            this.groupBox1.Controls.Add(this.tableLayoutPanel2);
            this.groupBox1.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupBox1.Location = new System.Drawing.Point(10, 10);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(482, 134);
            this.groupBox1.TabIndex = 11;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Select Project to Import";
            // 
            // sync_attribute_DeleteStale
            // 
            this.sync_attribute_DeleteStale.AutoSize = true;
            this.sync_attribute_DeleteStale.Location = new System.Drawing.Point(13, 62);
            this.sync_attribute_DeleteStale.Name = "sync_attribute_DeleteStale";
            this.sync_attribute_DeleteStale.Size = new System.Drawing.Size(103, 17);
            this.sync_attribute_DeleteStale.TabIndex = 19;
            this.sync_attribute_DeleteStale.Text = "Delete stale files";
            this.sync_attribute_DeleteStale.UseVisualStyleBackColor = true;
            // 
            // sync_attribute_DeleteUnreferenced
            // 
            this.sync_attribute_DeleteUnreferenced.AutoSize = true;
            this.sync_attribute_DeleteUnreferenced.Location = new System.Drawing.Point(13, 85);
            this.sync_attribute_DeleteUnreferenced.Name = "sync_attribute_DeleteUnreferenced";
            this.sync_attribute_DeleteUnreferenced.Size = new System.Drawing.Size(144, 17);
            this.sync_attribute_DeleteUnreferenced.TabIndex = 20;
            this.sync_attribute_DeleteUnreferenced.Text = "Delete unreferenced files";
            this.sync_attribute_DeleteUnreferenced.UseVisualStyleBackColor = true;
            // 
            // mPickSource
            // 
            this.mPickSource.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.mPickSource.Location = new System.Drawing.Point(422, 3);
            this.mPickSource.Name = "mPickSource";
            this.mPickSource.Size = new System.Drawing.Size(31, 20);
            this.mPickSource.TabIndex = 2;
            this.mPickSource.Text = "...";
            // 
            // sync_attribute_AutoSync
            // 
            this.sync_attribute_AutoSync.AutoSize = true;
            this.sync_attribute_AutoSync.Location = new System.Drawing.Point(13, 39);
            this.sync_attribute_AutoSync.Name = "sync_attribute_AutoSync";
            this.sync_attribute_AutoSync.Size = new System.Drawing.Size(213, 17);
            this.sync_attribute_AutoSync.TabIndex = 18;
            this.sync_attribute_AutoSync.Text = "Auto-reimport before \"Generate Output\"";
            this.sync_attribute_AutoSync.UseVisualStyleBackColor = true;
            // 
            // sync_attribute_Source
            // 
            this.sync_attribute_Source.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.sync_attribute_Source.Location = new System.Drawing.Point(68, 3);
            this.sync_attribute_Source.Name = "sync_attribute_Source";
            this.sync_attribute_Source.Size = new System.Drawing.Size(348, 20);
            this.sync_attribute_Source.TabIndex = 1;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(3, 3);
            this.label1.Margin = new System.Windows.Forms.Padding(3);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(59, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Project file:";
            //
            // tableLayoutPanel1
            //
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.ColumnCount = 3;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(System.Windows.Forms.SizeType.Percent, 100));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel1.Controls.Add(this.label1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.sync_attribute_Source, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.mPickSource, 2, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(10, 10);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(System.Windows.Forms.SizeType.Percent, 100));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(456, 26);
            this.tableLayoutPanel1.TabIndex = 12;
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.AutoSize = true;
            this.tableLayoutPanel2.ColumnCount = 1;
            this.tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(System.Windows.Forms.SizeType.Percent, 100));
            this.tableLayoutPanel2.Controls.Add(this.tableLayoutPanel1, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.sync_attribute_AutoSync, 0, 1);
            this.tableLayoutPanel2.Controls.Add(this.sync_attribute_DeleteUnreferenced, 0, 3);
            this.tableLayoutPanel2.Controls.Add(this.sync_attribute_DeleteStale, 0, 2);
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel2.Location = new System.Drawing.Point(3, 16);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.Padding = new System.Windows.Forms.Padding(10);
            this.tableLayoutPanel2.RowCount = 4;
            this.tableLayoutPanel2.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel2.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel2.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel2.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel2.Size = new System.Drawing.Size(476, 115);
            this.tableLayoutPanel2.TabIndex = 12;
            // 
            // ImportStartDialogPage
            // 
            this.ClientSize = new System.Drawing.Size(502, 367);
            this.Controls.Add(this.groupBox1);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(510, 139);
            this.Name = "ImportStartDialogPage";
            this.Padding = new System.Windows.Forms.Padding(10);
            this.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.Text = "Import Project";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
		}
		#endregion //Component Designer generated code
	}
}
