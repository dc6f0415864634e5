/*
 * Builds the import options page of a project import wizard, which offers include and exclude file
 * pattern combo boxes, two check boxes and a read-only condition expression box. OnDialogInit
 * fills both pattern lists from the CatapultProject filter loaders. Each activation outside
 * preview sets the wizard subheading and passes null to SetNextPage. The three Edit buttons open
 * modal editors, and a confirmed result is written back to its control and passed to RunOperation.
 * The condition editor first loads the source project named by "attribute_Source" in the root
 * dialog's property bag, and uses that project as the editor's tag provider.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using TELTATRO.AppKit;
using TELTATRO.CatapultProjectKit;
using TELTATRO.XmlConditionsUserInterfaceKit;
using TELTATRO.CoreKit;

namespace TELTATRO.CatapultProjectImportUserInterfaceKit
{
	public partial class ImportOptionsDialogPage : TELTATRO.AppKit.Dialog
	{
		private System.ComponentModel.IContainer components = null;

		private CheckBox sync_attribute_AutoExcludeNonTaggedFiles;
		private TextBox sync_attribute_ConditionTagExpression;
		private CheckBox sync_attribute_IncludeLinkedFiles;
		private Button mEditExpression;
		private Label label5;
		private Button mEditExcludePattern;
		private Button mEditIncludePattern;
		private ComboBox sync_attribute_ExcludePattern;
		private Label label3;
		private ComboBox sync_attribute_IncludePattern;
		private Label label2;

		/// <summary>
		/// Yields null whenever the caller editor has no ProjectSourceUrl. It also yields null when
		/// the current project is not a CatapultProject, because of the "as" cast.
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

		public ImportOptionsDialogPage()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Placed after InitializeComponent so that the text box already exists. The box is
			// read-only, and the shown code changes its text only in the Edit expression handler.
			SetControlProperty(sync_attribute_ConditionTagExpression, TELTATRO.AppKit.ControlProperties.alwaysSync, true);
		}

		public override void InitLocalizedStrings()
		{
			base.InitLocalizedStrings();

			// String 74 serves all three Edit buttons.
			this.sync_attribute_AutoExcludeNonTaggedFiles.Text = S.Get(72, "Auto-Exclude Non-Tagged Files");
			this.sync_attribute_IncludeLinkedFiles.Text = S.Get(73, "Auto-include linked files");
			this.mEditExpression.Text = S.Get(74, "Edit...");
			this.label5.Text = S.Get(75, "Import Conditions:");
			this.mEditExcludePattern.Text = S.Get(74, "Edit...");
			this.mEditIncludePattern.Text = S.Get(74, "Edit...");
			this.label3.Text = S.Get(76, "Exclude Files:");
			this.label2.Text = S.Get(77, "Include Files:");

			// Sets the page caption.
			this.Text = S.Get(78, "ImportOptionsDialogPage");
		}

		protected override void OnDialogInit(EventArgs e)
		{
			base.OnDialogInit (e);

			// Include and exclude patterns come from separate loaders and go into separate lists.
			DialogItemList filePatternList = new DialogItemList();
			CatapultProject.LoadFileFilters(filePatternList);
			AddList(this.sync_attribute_IncludePattern, filePatternList, true);

			DialogItemList excludePatternList = new DialogItemList();
			CatapultProject.LoadExcludeFileFilters(excludePatternList);
			AddList(this.sync_attribute_ExcludePattern, excludePatternList, true);
		}

		protected override void OnDialogVisible(EventArgs e)
		{
			base.OnDialogVisible (e);
		}

		protected override void OnDialogActivated(EventArgs e)
		{
			base.OnDialogActivated (e);

			// Outside preview mode only, WizardDialog is touched.
			if (!PreviewMode) //AppKitHack
			{
				WizardDialog.WizardSubheading = S.Get (60, "Import Options");
				WizardDialog.SetNextPage(null);
			}

			// With no exclude selection (-1), the first exclude pattern is selected.
			if (this.sync_attribute_ExcludePattern.SelectedIndex == -1)
				this.sync_attribute_ExcludePattern.SelectedIndex = 0;
		}

		//
		// Event Handlers
		//
		protected override bool OnControlClicked (Control c)
		{
			// Each Edit branch returns true even on Cancel, so the click counts as handled. Other
			// controls fall through to the base handler.
			if (c == mEditIncludePattern)
			{
				using (EditFilterDialog d = new EditFilterDialog())
				{
					d.Project = Project;
					d.Pattern = GetControlString(sync_attribute_IncludePattern);

					// On Cancel the combo box keeps its old pattern, and the using block still
					// disposes the editor.
					if (d.Run(this) == DialogResult.Cancel)
						return true;

					// The control is updated before RunOperation receives the same pattern.
					SetControl(sync_attribute_IncludePattern, d.Pattern);
					RunOperation(sync_attribute_IncludePattern, d.Pattern);
				}

				return true;
			}

			if (c == mEditExcludePattern)
			{
				using (EditFilterDialog d = new EditFilterDialog())
				{
					d.Project = Project;
					d.Pattern = GetControlString(sync_attribute_ExcludePattern);

					if (d.Run(this) == DialogResult.Cancel)
						return true;

					SetControl(sync_attribute_ExcludePattern, d.Pattern);
					RunOperation(sync_attribute_ExcludePattern, d.Pattern);
				}

				return true;
			}


			if (c == mEditExpression)
			{
				//Use conditionExpressionEditorDialog.

				//  Provider needs to be set for the Dialog
				//  This could be just the provider when the source project has not been linked yet.

				string filespec = RootDialog.PropertyBag.GetString("attribute_Source");
				// A null or empty source reports an error and stops before any Url is built.
				if (String.IsNullOrEmpty(filespec))
				{
					UA.ReportException(S.Get(61, "No source project has been selected."));
					return true;
				}

				CatapultProject sourceProject = new CatapultProject();
				Url sourceUrl = new Url(filespec, UrlParseOptions.None, UriKind.RelativeOrAbsolute);
				Url absUrl = null;
				// A relative source is resolved against the current project's import folder only
				// when a project exists. Inside the wizard, where Project is null, the relative
				// Url is checked as given.
				if (sourceUrl.IsRelative && Project != null)
				{
					absUrl = sourceUrl.ToAbsolute(Project.ImportFileFolder);
				}
				else
				{
					absUrl = sourceUrl;
				}
				if (!absUrl.DoesFileExist())
				{
					UA.ReportException(S.Get(62, "Selected project does not exist:\n\t") + filespec);
					return true;
				}

				// A load failure is reported with the exception message, and the editor is not
				// opened.
				try
				{
					sourceProject.Load(absUrl);
				}
				catch(Exception ex)
				{
					UA.ReportException(S.Get(63, "Failed to load project: ") + ex.Message);
					return true;
				}


				using (TELTATRO.XmlConditionsUserInterfaceKit.ConditionalExpressionDialogPage d = new TELTATRO.XmlConditionsUserInterfaceKit.ConditionalExpressionDialogPage())
				{
					d.ShowResponsiveUI = false;
					d.ConfigureForTarget(false, true);
					// The editor shares the root dialog's property bag.
					d.PropertyBag = RootDialog.PropertyBag;
					
					//Set the custom condition tag provider
					d.Provider = sourceProject;

					if (d.Run(this) == DialogResult.Cancel)
						return true;

					// Unlike the pattern branches, RunOperation gets only the control here, with
					// no value argument.
					this.sync_attribute_ConditionTagExpression.Text = d.Expression;
					RunOperation(sync_attribute_ConditionTagExpression);
				}

				return true;
			}

			return base.OnControlClicked(c);
		}

		protected override void OnUpdateUI(Control c)
		{
			base.OnUpdateUI (c);
		}

		protected override void OnValidateInput(CancelEventArgs e)
		{
			base.OnValidateInput (e);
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
		private void InitializeComponent()
		{
			this.sync_attribute_AutoExcludeNonTaggedFiles = new System.Windows.Forms.CheckBox();
			this.sync_attribute_ConditionTagExpression = new System.Windows.Forms.TextBox();
			this.sync_attribute_IncludeLinkedFiles = new System.Windows.Forms.CheckBox();
			this.mEditExpression = new System.Windows.Forms.Button();
			this.label5 = new System.Windows.Forms.Label();
			this.mEditExcludePattern = new System.Windows.Forms.Button();
			this.mEditIncludePattern = new System.Windows.Forms.Button();
			this.sync_attribute_ExcludePattern = new System.Windows.Forms.ComboBox();
			this.label3 = new System.Windows.Forms.Label();
			this.sync_attribute_IncludePattern = new System.Windows.Forms.ComboBox();
			this.label2 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// sync_attribute_AutoExcludeNonTaggedFiles
			// 
			this.sync_attribute_AutoExcludeNonTaggedFiles.AutoSize = true;
			this.sync_attribute_AutoExcludeNonTaggedFiles.Location = new System.Drawing.Point(27, 224);
			this.sync_attribute_AutoExcludeNonTaggedFiles.Name = "sync_attribute_AutoExcludeNonTaggedFiles";
			this.sync_attribute_AutoExcludeNonTaggedFiles.Size = new System.Drawing.Size(176, 17);
			this.sync_attribute_AutoExcludeNonTaggedFiles.TabIndex = 27;
			this.sync_attribute_AutoExcludeNonTaggedFiles.Text = "Auto-Exclude Non-Tagged Files";
			this.sync_attribute_AutoExcludeNonTaggedFiles.UseVisualStyleBackColor = true;
			// 
			// sync_attribute_ConditionTagExpression
			// 
			this.sync_attribute_ConditionTagExpression.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.sync_attribute_ConditionTagExpression.Location = new System.Drawing.Point(27, 198);
			this.sync_attribute_ConditionTagExpression.Name = "sync_attribute_ConditionTagExpression";
			this.sync_attribute_ConditionTagExpression.ReadOnly = true;
			this.sync_attribute_ConditionTagExpression.Size = new System.Drawing.Size(400, 20);
			this.sync_attribute_ConditionTagExpression.TabIndex = 26;
			// 
			// sync_attribute_IncludeLinkedFiles
			// 
			this.sync_attribute_IncludeLinkedFiles.AutoSize = true;
			this.sync_attribute_IncludeLinkedFiles.Location = new System.Drawing.Point(27, 68);
			this.sync_attribute_IncludeLinkedFiles.Name = "sync_attribute_IncludeLinkedFiles";
			this.sync_attribute_IncludeLinkedFiles.Size = new System.Drawing.Size(137, 17);
			this.sync_attribute_IncludeLinkedFiles.TabIndex = 19;
			this.sync_attribute_IncludeLinkedFiles.Text = "Auto-include linked files";
			this.sync_attribute_IncludeLinkedFiles.UseVisualStyleBackColor = true;
			// 
			// mEditExpression
			// 
			this.mEditExpression.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.mEditExpression.Location = new System.Drawing.Point(323, 224);
			this.mEditExpression.Name = "mEditExpression";
			this.mEditExpression.Size = new System.Drawing.Size(104, 21);
			this.mEditExpression.TabIndex = 28;
			this.mEditExpression.Text = "Edit...";
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point(24, 181);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(91, 13);
			this.label5.TabIndex = 25;
			this.label5.Text = "Import Conditions:";
			// 
			// mEditExcludePattern
			// 
			this.mEditExcludePattern.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.mEditExcludePattern.Location = new System.Drawing.Point(323, 149);
			this.mEditExcludePattern.Name = "mEditExcludePattern";
			this.mEditExcludePattern.Size = new System.Drawing.Size(104, 21);
			this.mEditExcludePattern.TabIndex = 23;
			this.mEditExcludePattern.Text = "Edit...";
			// 
			// mEditIncludePattern
			// 
			this.mEditIncludePattern.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.mEditIncludePattern.Location = new System.Drawing.Point(323, 68);
			this.mEditIncludePattern.Name = "mEditIncludePattern";
			this.mEditIncludePattern.Size = new System.Drawing.Size(104, 21);
			this.mEditIncludePattern.TabIndex = 20;
			this.mEditIncludePattern.Text = "Edit...";
			// 
			// sync_attribute_ExcludePattern
			// 
			this.sync_attribute_ExcludePattern.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.sync_attribute_ExcludePattern.FormattingEnabled = true;
			this.sync_attribute_ExcludePattern.Location = new System.Drawing.Point(27, 122);
			this.sync_attribute_ExcludePattern.Name = "sync_attribute_ExcludePattern";
			this.sync_attribute_ExcludePattern.Size = new System.Drawing.Size(400, 21);
			this.sync_attribute_ExcludePattern.TabIndex = 22;
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(24, 106);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(72, 13);
			this.label3.TabIndex = 21;
			this.label3.Text = "Exclude Files:";
			// 
			// sync_attribute_IncludePattern
			// 
			this.sync_attribute_IncludePattern.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.sync_attribute_IncludePattern.FormattingEnabled = true;
			this.sync_attribute_IncludePattern.Location = new System.Drawing.Point(27, 41);
			this.sync_attribute_IncludePattern.Name = "sync_attribute_IncludePattern";
			this.sync_attribute_IncludePattern.Size = new System.Drawing.Size(400, 21);
			this.sync_attribute_IncludePattern.TabIndex = 18;
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(24, 25);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(69, 13);
			this.label2.TabIndex = 17;
			this.label2.Text = "Include Files:";
			// 
			// ImportOptionsDialogPage
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(452, 413);
			this.Controls.Add(this.sync_attribute_AutoExcludeNonTaggedFiles);
			this.Controls.Add(this.sync_attribute_ConditionTagExpression);
			this.Controls.Add(this.sync_attribute_IncludeLinkedFiles);
			this.Controls.Add(this.mEditExpression);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.mEditExcludePattern);
			this.Controls.Add(this.mEditIncludePattern);
			this.Controls.Add(this.sync_attribute_ExcludePattern);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.sync_attribute_IncludePattern);
			this.Controls.Add(this.label2);
			this.Name = "ImportOptionsDialogPage";
			this.Text = "ImportOptionsDialogPage";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion //Component Designer generated code

	}
}
