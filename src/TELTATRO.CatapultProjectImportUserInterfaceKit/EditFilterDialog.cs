/*
 * Edits a semicolon-separated list of import filter patterns, shown as a table with one pattern
 * per row. On init the Pattern string is split on ';' and each piece becomes a row labelled with
 * the file type the project gives for its extension. Add opens AddFilterDialog for a new pattern
 * and Remove deletes the selected rows. On accept the Pattern cells are joined back into one
 * string, which the caller reads through Pattern, so Project and Pattern should be set before the
 * dialog initialises.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using TELTATRO.AppKit;
using TELTATRO.CoreKit;
using TELTATRO.FileBrowserKit;
using TELTATRO.ReplicatedFileSystemKit;
using TELTATRO.CatapultProjectKit;

namespace TELTATRO.CatapultProjectImportUserInterfaceKit
{
    public class EditFilterDialog : Dialog
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button mCancel;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button mOK;
        private CustomDataGridView mTable;
        System.Windows.Forms.Button mAdd;
        System.Windows.Forms.Button mRemove;
        #region Internal Members

        CatapultProject mProject;
        public CatapultProject Project {
            get { return mProject; }
            set { mProject = value; }
        }
		/// <summary>
		/// Holds the incoming list until OnDialogInit splits it, and the rejoined list after
		/// OnAcceptInput; it is not changed while rows are added or removed.
		/// </summary>
		string mPatternText;
		public string Pattern {
			get { return mPatternText; }
			set { mPatternText = value; }
		}

        public EditFilterDialog()
            : base()
        {
            InitializeComponent();
            HelpSystemCSHID = "Import_File_Filter_Dialog";
        }
        public override void InitLocalizedStrings()
        {
            base.InitLocalizedStrings();
            mCancel.Text = SharedStrings.DialogCancel;
            label1.Text = S.Get(27, "Select patterns:");
            mOK.Text = SharedStrings.DialogOK;
            mAdd.Text = S.Get(28, "Add...");
            mRemove.Text = S.Get(29, "Remove");
            Text = S.Get(30, "Import File Filter");
        }

        protected override bool OnControlClicked(Control c)
        {
            if (c == mAdd) {
                // The child dialog gets the same project and is disposed when the using block
                // ends; any result other than Cancel adds its pattern with the duplicate check on.
                using (AddFilterDialog aDialog = new AddFilterDialog()) {
                    aDialog.Project = Project;
                    if (aDialog.Run(this) != DialogResult.Cancel) {
                        AddPattern(aDialog.Pattern, true);
                    }
                }
                // Returning true reports the click as handled; the base handler runs only for
                // other controls.
                return true;
            } else if (c == mRemove) {
				// With MultiSelect on, this can remove several rows at once.
				mTable.RemoveSelectedRows();
                return true;
            } else {
                return base.OnControlClicked(c);
            }
        }

        protected override void OnDialogInit(EventArgs e)
        {
            base.OnDialogInit(e);
            mTable.RemoveSelectedRowsOnDelete = true;
            mTable.AllowUserToDeleteRows = false;
			mTable.AllowUserToResizeColumns = false;
            mTable.AllowUserToAddRows = false;
            mTable.AllowUserToResizeRows = false;
            mTable.MultiSelect = true;
            mTable.RowHeadersVisible = false;
            mTable.BackgroundColor = System.Drawing.Color.White;
            mTable.GridColor = mTable.BackgroundColor;
            mTable.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            mTable.Columns.Clear();
			DataGridViewTextBoxColumn c = mTable.AddStandardTextColumn("FileType", S.Get(19, "File Type"), true);
			c.MinimumWidth = DpiScaleHelper.GetScaledIntX(50);
			c.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
			DataGridViewTextBoxColumn d = mTable.AddStandardTextColumn("Pattern", S.Get(20, "Pattern"), false);
			// The Pattern column's starting width becomes its minimum, so it cannot shrink below
			// it.
			d.MinimumWidth = d.Width;
            mTable.AddFillerColumn();
            // A null list leaves the table empty; empty pieces, as from ";;" or a trailing ';',
            // are dropped by AddPattern.
            if (!PreviewMode && mPatternText != null) {
                foreach (string p in mPatternText.Split(new char[] { ';' })) {
                    AddPattern(p, false);
                }
            }
        }

        /// <summary>
        /// check is true for user input: an identical existing row is selected instead of adding a
        /// duplicate, and a new row is selected once added. The initial load passes false, so
        /// duplicates in the incoming string are kept. Matching is exact and case-sensitive.
        /// </summary>
        protected void AddPattern(string p, bool check)
        {
			if(string.IsNullOrEmpty(p))
			return;
            if (check) {
				foreach (DataGridViewRow row in mTable.Rows) {
					if ((row.Cells["Pattern"].Value as string) == p) {
						SelectItemAt(mTable, row.Index);
						return;
					}
				}
            }
            string typeName = S.Get(26, "Some File(s)");
            // The type label comes from the first ';' piece split on '.': for "*.htm" the second
            // part "htm" is passed to TryCreateFileForExtension, and if there is no second part
            // the fallback string is passed instead. With no project or no match the generic label
            // stays.
            StringList bits = new StringList(new StringList(p, ';', false).TryGetAt(0, ""), '.', false);
            CatapultFile catFile = mProject?.TryCreateFileForExtension(bits.TryGetAt(1, "ugly"));
            if (catFile != null) {
                typeName = catFile.TypeName;
            }
            AddRow(mTable, new object[] { typeName, p });
			if(check) {
				// Selects the last row, taken to be the one just added.
				SelectItemAt(mTable, mTable.Rows.Count-1);
			}
        }
        protected override void OnDialogVisible(EventArgs e)
        {
            base.OnDialogVisible(e);
        }
        protected override void OnSelectedIndexChanged(Control c)
        {
            base.OnSelectedIndexChanged(c);
        }
        protected override void OnUpdateUI(Control c)
        {
            base.OnUpdateUI(c);
        }
        protected override void OnAcceptInput(EventArgs e)
        {
            // Rebuilds the list from the rows in table order. This runs before base.OnAcceptInput,
            // so Pattern already holds the new value when the dialog closes.
            StringList pats = new StringList(';', false);
            foreach (DataGridViewRow row in mTable.Rows) {
                pats.Add(row.Cells["Pattern"].Value as string);
            }
			mPatternText = pats.ToString();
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
		/// Designer layout; the literal texts here are overwritten in InitLocalizedStrings.
		/// </summary>
		private void InitializeComponent()
		{
            this.mCancel = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.mOK = new System.Windows.Forms.Button();
            this.mTable = new TELTATRO.AppKit.CustomDataGridView();
            this.mAdd = new System.Windows.Forms.Button();
            this.mRemove = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.mTable)).BeginInit();
            this.SuspendLayout();
            // 
            // mCancel
            // 
            this.mCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.mCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.mCancel.Location = new System.Drawing.Point(320, 308);
            this.mCancel.Margin = new System.Windows.Forms.Padding(3, 3, 3, 1);
            this.mCancel.Name = "mCancel";
            this.mCancel.Size = new System.Drawing.Size(79, 23);
            this.mCancel.TabIndex = 5;
            this.mCancel.Text = "Cancel";
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(12, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(369, 18);
            this.label1.TabIndex = 0;
            this.label1.Text = "Select patterns:";
            // 
            // mOK
            // 
            this.mOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.mOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.mOK.Location = new System.Drawing.Point(235, 308);
            this.mOK.Margin = new System.Windows.Forms.Padding(3, 3, 3, 1);
            this.mOK.Name = "mOK";
            this.mOK.Size = new System.Drawing.Size(79, 23);
            this.mOK.TabIndex = 4;
            this.mOK.Text = "OK";
            // 
            // mTable
            // 
            this.mTable.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right);
            this.mTable.AutoSelectOnRightClick = true;
            this.mTable.BackgroundColor = System.Drawing.Color.White;
            this.mTable.BorderColor = System.Drawing.Color.DarkGray;
            this.mTable.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.mTable.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.mTable.Location = new System.Drawing.Point(15, 30);
            this.mTable.Name = "mTable";
            this.mTable.Size = new System.Drawing.Size(384, 219);
            this.mTable.SyncXml = false;
            this.mTable.SyncXmlChild = "Node";
            this.mTable.SyncXmlRoot = "Root";
            this.mTable.TabIndex = 1;
            // 
            // mAdd
            // 
            this.mAdd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.mAdd.Location = new System.Drawing.Point(15, 256);
            this.mAdd.Name = "mAdd";
            this.mAdd.Size = new System.Drawing.Size(75, 23);
            this.mAdd.TabIndex = 2;
            this.mAdd.Text = "Add...";
            this.mAdd.UseVisualStyleBackColor = true;
            // 
            // mRemove
            // 
            this.mRemove.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.mRemove.Location = new System.Drawing.Point(96, 256);
            this.mRemove.Name = "mRemove";
            this.mRemove.Size = new System.Drawing.Size(75, 23);
            this.mRemove.TabIndex = 3;
            this.mRemove.Text = "Remove";
            this.mRemove.UseVisualStyleBackColor = true;
            // 
            // EditFilterDialog
            // 
            this.AcceptButton = this.mOK;
            this.CancelButton = this.mCancel;
            this.ClientSize = new System.Drawing.Size(411, 341);
            this.Controls.Add(this.mRemove);
            this.Controls.Add(this.mAdd);
            this.Controls.Add(this.mTable);
            this.Controls.Add(this.mOK);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.mCancel);
            this.MinimumSize = new System.Drawing.Size(372, 238);
            this.Name = "EditFilterDialog";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.Text = "Import File Filter";
            ((System.ComponentModel.ISupportInitialize)(this.mTable)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion
    }
}
