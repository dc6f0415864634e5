/*
 * Lets the user pick one file-name pattern for an import filter, either by choosing a row in a
 * table of project file types or by typing in the text box. In OnDialogInit the table is filled by
 * reflecting over CatapultFile subclasses, building each eligible type with the current project
 * and reading its type name and patterns. Selecting a row copies its Pattern cell into the text
 * box, and OK is enabled only while that box is non-empty. Project should be set before the dialog
 * initialises, because its value is what each constructor receives; Pattern is read back after the
 * dialog closes.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using System.ComponentModel;
using TELTATRO.AppKit;
using TELTATRO.CoreKit;
using TELTATRO.FileBrowserKit;
using TELTATRO.ReplicatedFileSystemKit;
using TELTATRO.CatapultProjectKit;

namespace TELTATRO.CatapultProjectImportUserInterfaceKit
{
    public class AddFilterDialog : Dialog
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button mCancel;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button mOK;
        private CustomDataGridView mTable;
        private System.Windows.Forms.TextBox mPattern;
        private System.Windows.Forms.Label label3;
        private CSHControl cshControl2;
        #region Internal Members

        /// <summary>
        /// Only stored here and passed to every reflected file-type constructor in OnDialogInit.
        /// </summary>
        CatapultProject mProject;
        public CatapultProject Project {
            get { return mProject; }
            set { mProject = value; }
        }
		/// <summary>
		/// Reads and writes the text box directly, so a value set before showing becomes the
		/// starting text, and the value read afterwards includes any hand edits.
		/// </summary>
		public string Pattern {
            get { return mPattern.Text; }
            set { mPattern.Text = value; }
		}

        public AddFilterDialog()
            : base()
        {
            InitializeComponent();
            HelpSystemCSHID = "Import_File_Filter_Designer_Dialog";
        }
        public override void InitLocalizedStrings()
        {
            base.InitLocalizedStrings();
            mCancel.Text = SharedStrings.DialogCancel;
            label1.Text = S.Get(21, "You can edit this field to customize your pattern. Click the Help button for more information and examples.");
            mOK.Text = SharedStrings.DialogOK;
            label3.Text = S.Get(22, "Pattern:");
            Text = S.Get(23, "Import File Filter Designer");
        }

        protected override bool OnControlClicked(Control c)
        {
            return base.OnControlClicked(c);
        }

        protected override void OnDialogInit(EventArgs e)
        {
            base.OnDialogInit(e);
            // The grid acts as a read-only pick list: one full row selected at a time, and no rows
            // added, deleted or resized. Grid lines take the background color, so they do not
            // show.
            mTable.AllowUserToDeleteRows = false;
            mTable.AllowUserToResizeColumns = false;
            mTable.AllowUserToAddRows = false;
            mTable.AllowUserToResizeRows = false;
            mTable.MultiSelect = false;
            mTable.RowHeadersVisible = false;
            mTable.BackgroundColor = System.Drawing.Color.White;
            mTable.GridColor = mTable.BackgroundColor;
            mTable.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            mTable.CellDoubleClick += AcceptOnDoubleClick;
            // Columns are rebuilt here: two auto-sized read-only columns for type name and
            // patterns, plus a Fill column that takes the leftover width so the first two stay as
            // wide as their content.
            mTable.Columns.Clear();

            DataGridViewTextBoxColumn c;
            c = new DataGridViewTextBoxColumn();
            c.Name = "FileType";
            c.HeaderText = S.Get(19, "File Type");
            c.MinimumWidth = DpiScaleHelper.GetScaledIntX(50);
            c.ReadOnly = true;
            c.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            mTable.Columns.Add(c);

            c = new DataGridViewTextBoxColumn();
            c.Name = "Pattern";
            c.HeaderText = S.Get(20, "Pattern");
            c.MinimumWidth = DpiScaleHelper.GetScaledIntX(50);
            c.ReadOnly = true;
            c.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            mTable.Columns.Add(c);

            c = new DataGridViewTextBoxColumn();
            c.Name = "Filler";
            c.HeaderText = "";
            c.ReadOnly = true;
            c.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            mTable.Columns.Add(c);

            // In preview mode the table stays empty and no file objects are constructed.
            if (!PreviewMode) {
                foreach (Type t in ReflectionHelpers.GetSubClasses(typeof(CatapultFile))) {
                    if (!t.IsAbstract) {
                        // GetConstructor looks for a public constructor taking exactly one
                        // CatapultProject; types without one get null and are skipped.
                        ConstructorInfo ctor = t.GetConstructor(new Type[] { typeof(CatapultProject) });
                        if (ctor != null) {
                            // Skip generated, user, misc and see-also term set files
                            if (!t.IsSubclassOf(typeof(CatapultGeneratedFile)) && t != typeof(CatapultUserFile) && t != typeof(CatapultMiscFile) && t != typeof(CatapultSeeAlsoTermSetFile)) {

                                //minimal catalog specific types
                                if(Branding.Name == Brand.Minimal && (t == typeof(CatapultSkinFile) || t == typeof(CatapultAliasFile) || t == typeof(CatapultBrowseSequenceFile)
                                    || t == typeof(CatapultMasterPageFile) || t == typeof(CatapultSearchFilterSetFile) || t == typeof(CatapultHeaderFile) 
                                    || t == typeof(CatapultSynonymFile) || t == typeof(CatapultMultimediaFile)))
                                {
                                    // Under the Minimal brand these types are left out of the list
                                    // entirely.
                                    continue;
                                }


                                // Only include files that can be created directly
                                CatapultFile file = (CatapultFile)ctor.Invoke(new object[] { mProject });
								// The instance exists only to read TypeName and TypeFilePatterns;
								// the second cell is what OnSelectedIndexChanged later copies into
								// the text box.
								AddRow(mTable, new object[] { file.TypeName, file.TypeFilePatterns });
							}
						}
					}
				}
				// Rows are sorted ascending by type name once all have been added.
				mTable.Sort(mTable.Columns["FileType"], ListSortDirection.Ascending);
			}
        }
        protected override void OnDialogVisible(EventArgs e)
        {
            base.OnDialogVisible(e);
        }
        /// <summary>
        /// Only table selections are handled here; picking a row overwrites whatever was typed.
        /// With MultiSelect off at most one row is selected, and the Count check skips the case
        /// where the selection is cleared.
        /// </summary>
        protected override void OnSelectedIndexChanged(Control c)
        {
            if (c == mTable) {
                if (mTable.SelectedRows.Count > 0) {
                    string pattern = (string)mTable.SelectedRows[0].Cells["Pattern"].Value;
                    mPattern.Text = pattern;
                }
            } else {
                base.OnSelectedIndexChanged(c);
            }
        }
        protected override void OnUpdateUI(Control c)
        {
            // A blank box disables OK, but a pattern made only of spaces still counts as
            // non-empty.
            EnableOkButton(!string.IsNullOrEmpty(mPattern.Text));
            base.OnUpdateUI(c);
        }
        protected override void OnAcceptInput(EventArgs e)
        {
            base.OnAcceptInput(e);
        }
        protected override void OnValidateInput(CancelEventArgs e)
        {
            base.OnValidateInput(e);
        }
		#endregion
		#region Windows Form Designer generated code

		/// <summary>
		/// Disposes designer-owned components before the base form releases its own resources.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		/// <summary>
		/// Designer layout; the literal texts set here are replaced by localized strings in
		/// InitLocalizedStrings.
		/// </summary>
		private void InitializeComponent()
		{
            this.mCancel = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.mOK = new System.Windows.Forms.Button();
            this.mTable = new TELTATRO.AppKit.CustomDataGridView();
            this.mPattern = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.cshControl2 = new TELTATRO.AppKit.CSHControl();
            ((System.ComponentModel.ISupportInitialize)(this.mTable)).BeginInit();
            this.SuspendLayout();
            // 
            // mCancel
            // 
            this.mCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.mCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.mCancel.Location = new System.Drawing.Point(352, 378);
            this.mCancel.Margin = new System.Windows.Forms.Padding(3, 3, 3, 1);
            this.mCancel.Name = "mCancel";
            this.mCancel.Size = new System.Drawing.Size(79, 23);
            this.mCancel.TabIndex = 6;
            this.mCancel.Text = "Cancel";
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label1.Location = new System.Drawing.Point(12, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(399, 43);
            this.label1.TabIndex = 0;
            this.label1.Text = "You can edit this field to customize your pattern. Click the Help button for more" +
                " information and examples.";
            // 
            // mOK
            // 
            this.mOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.mOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.mOK.Location = new System.Drawing.Point(267, 378);
            this.mOK.Margin = new System.Windows.Forms.Padding(3, 3, 3, 1);
            this.mOK.Name = "mOK";
            this.mOK.Size = new System.Drawing.Size(79, 23);
            this.mOK.TabIndex = 5;
            this.mOK.Text = "OK";
            // 
            // mTable
            // 
            this.mTable.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right);
            this.mTable.AutoPatchHeaderCellsWithNonBreakingSpaces = true;
            this.mTable.AutoSelectOnRightClick = true;
            this.mTable.BackgroundColor = System.Drawing.Color.White;
            this.mTable.BorderColor = System.Drawing.Color.DarkGray;
            this.mTable.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.mTable.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.mTable.Location = new System.Drawing.Point(15, 47);
            this.mTable.Name = "mTable";
            this.mTable.RemoveSelectedRowsOnDelete = false;
            this.mTable.Size = new System.Drawing.Size(416, 272);
            this.mTable.SyncXml = false;
            this.mTable.SyncXmlChild = "Node";
            this.mTable.SyncXmlRoot = "Root";
            this.mTable.TabIndex = 2;
            // 
            // mPattern
            // 
            this.mPattern.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.mPattern.Location = new System.Drawing.Point(15, 344);
            this.mPattern.Name = "mPattern";
            this.mPattern.Size = new System.Drawing.Size(416, 20);
            this.mPattern.TabIndex = 4;
            // 
            // label3
            // 
            this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(12, 327);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(44, 13);
            this.label3.TabIndex = 3;
            this.label3.Text = "Pattern:";
            // 
            // cshControl2
            // 
            this.cshControl2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cshControl2.Location = new System.Drawing.Point(410, 20);
            this.cshControl2.Name = "cshControl2";
            this.cshControl2.Size = new System.Drawing.Size(21, 21);
            this.cshControl2.TabIndex = 1;
            this.cshControl2.Tag = "CSH:Import_File_Filter_Designer_Dialog";
            // 
            // AddFilterDialog
            // 
            this.AcceptButton = this.mOK;
            this.CancelButton = this.mCancel;
            this.ClientSize = new System.Drawing.Size(443, 411);
            this.Controls.Add(this.cshControl2);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.mPattern);
            this.Controls.Add(this.mTable);
            this.Controls.Add(this.mOK);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.mCancel);
            this.MinimumSize = new System.Drawing.Size(237, 261);
            this.Name = "AddFilterDialog";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.Text = "Import File Filter Designer";
            ((System.ComponentModel.ISupportInitialize)(this.mTable)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion
    }
}
