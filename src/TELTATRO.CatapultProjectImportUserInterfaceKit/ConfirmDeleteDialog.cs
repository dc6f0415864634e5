/*
 * Lists the previously imported documents in OutUrls with an Overwrite checkbox on each row and
 * previews the selected one in a browser pane beside the table. Every row starts unchecked. On
 * accept, each row left unchecked is collected into FilesToKeep. The caller must set OutUrls,
 * unless in preview mode, and ProjectRoot before the dialog initialises: the rows are built from
 * OutUrls, and folders are shown relative to ProjectRoot. Each row's Tag holds its IUrl. Accepting
 * and previewing cast it with "as Url", so a tag that is not a Url is neither kept nor previewed.
 */
using TELTATRO.AppKit;
using TELTATRO.CatapultProjectKit;
using TELTATRO.CoreKit;
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace TELTATRO.CatapultProjectImportUserInterfaceKit
{
    public partial class ConfirmDeleteDialog : Dialog
    {
        UrlTimeStampList mOutUrls;

        public UrlTimeStampList OutUrls
        {
            get { return mOutUrls; }
            set { mOutUrls = value; }
        }

        IUrl mProjectRoot;

        public IUrl ProjectRoot
        {
            get { return mProjectRoot; }
            set { mProjectRoot = value; }
        }

        /// <summary>
        /// Starts empty so FilesToKeep is never null, even if the dialog is cancelled. Each accept
        /// replaces it with a new list.
        /// </summary>
        UrlList mFilesToKeep = new UrlList();

        public UrlList FilesToKeep
        {
            get { return mFilesToKeep; }
        }

        public ConfirmDeleteDialog()
        {
            InitializeComponent();

            // Note: dividers do not work in designer mode.
            if (TELTATRO.AppKit.Application.Shared != null)
                WrapInVerticalSplitter(mTable, mBrowser);
        }

        public override void InitLocalizedStrings()
        {
            base.InitLocalizedStrings();
            mCancel.Text = SharedStrings.DialogCancel;
            label1.Text = S.Get("A3_ImportSystem_DeleteConfirmationDialog_Text",
               "Some previously imported documents have been changed, do you want to overwrite these?\r\n ");
            mOK.Text = SharedStrings.DialogOK;
            Text = S.Get("A3_ImportSystem_DeleteConfirmationDialog_Title", "Confirm Overwrite Documents");
        }

        protected override bool OnControlClicked(Control c)
        {
            return base.OnControlClicked(c);
        }

        protected override void OnDialogInit(EventArgs e)
        {
            base.OnDialogInit(e);
            mTable.AllowUserToDeleteRows = false;
            mTable.AllowUserToResizeColumns = false;
            mTable.AllowUserToAddRows = false;
            mTable.AllowUserToResizeRows = false;
            mTable.MultiSelect = true;
            mTable.RowHeadersVisible = false;
            mTable.BackgroundColor = Color.White;
            // Setting the grid line colour to the background colour hides the cell borders.
            mTable.GridColor = mTable.BackgroundColor;
            mTable.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            // Clearing first keeps the columns defined here as the only ones, so the column names
            // used below always resolve.
            mTable.Columns.Clear();
            {
                // The checkbox column is the only column that is not read-only, so it is the only
                // input the user gives.
                DataGridViewCheckBoxColumn tColumn = new DataGridViewCheckBoxColumn();
                tColumn.Name = "Overwrite";
                tColumn.HeaderText = S.Get("A3_ImportSystem_DeleteConfirmationDialog_Column_Overwrite", "Overwrite");
                tColumn.MinimumWidth = 50;
                tColumn.ReadOnly = false;
                tColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader;
                mTable.Columns.Add(tColumn);

                DataGridViewTextBoxColumn tColumn1 = new DataGridViewTextBoxColumn();
                tColumn1.Name = "File";
                tColumn1.HeaderText = S.Get("A3_ImportSystem_DeleteConfirmationDialog_Column_File", "File");
                tColumn1.ReadOnly = true;
                tColumn1.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                tColumn1.Resizable = DataGridViewTriState.True;
                mTable.Columns.Add(tColumn1);

                DataGridViewTextBoxColumn tColumn2 = new DataGridViewTextBoxColumn();
                tColumn2.Name = "Date";
                tColumn2.HeaderText = S.Get("A3_ImportSystem_DeleteConfirmationDialog_Column_Modified_Date", "Modified Date");
                tColumn2.ReadOnly = true;
                tColumn2.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                tColumn2.Resizable = DataGridViewTriState.True;
                mTable.Columns.Add(tColumn2);

                DataGridViewTextBoxColumn tColumn3 = new DataGridViewTextBoxColumn();
                tColumn3.Name = "Type";
                tColumn3.HeaderText = S.Get("A3_ImportSystem_DeleteConfirmationDialog_Column_Type", "Type");
                tColumn3.ReadOnly = true;
                tColumn3.AutoSizeMode = DataGridViewAutoSizeColumnMode.NotSet;
                tColumn3.Resizable = DataGridViewTriState.True;
                mTable.Columns.Add(tColumn3);

                DataGridViewTextBoxColumn tColumn4 = new DataGridViewTextBoxColumn();
                tColumn4.Name = "Folder";
                tColumn4.HeaderText = S.Get("A3_ImportSystem_DeleteConfirmationDialog_Column_Folder", "Folder");
                tColumn4.ReadOnly = true;
                tColumn4.AutoSizeMode = DataGridViewAutoSizeColumnMode.NotSet;
                tColumn4.Resizable = DataGridViewTriState.True;
                mTable.Columns.Add(tColumn4);

                // The empty Fill column takes up any width left over, so the real columns keep
                // their natural sizes.
                DataGridViewTextBoxColumn tColumn5 = new DataGridViewTextBoxColumn();
                tColumn5.Name = "Filler";
                tColumn5.HeaderText = "";
                tColumn5.ReadOnly = true;
                tColumn5.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                mTable.Columns.Add(tColumn5);

            }

            if (!PreviewMode)
            {
                // One row is added per time stamp, in list order. An empty list gives an empty
                // table and, on accept, an empty FilesToKeep.
                foreach (UrlTimeStamp tTimeStamp in mOutUrls)
                {
                    IUrl tUrl = tTimeStamp.Url;
                    DataGridViewRow tRow = AddRow(mTable);
                    tRow.Tag = tUrl;

                    // Starting unchecked means accepting without changes keeps every listed file.
                    tRow.Cells["Overwrite"].Value = false;
                    tRow.Cells["File"].Value = tUrl.Name;
                    tRow.Cells["Date"].Value = tUrl.TryGetLastWriteTime(false).ToString();
                    // The folder is shown relative to ProjectRoot, so ProjectRoot must be set by
                    // this point.
                    tRow.Cells["Folder"].Value = tUrl.ToFolder().ToRelative(ProjectRoot);
                    tRow.Cells["Type"].Value = tUrl.Extension;
                }
            }
        }

        protected override void OnDialogVisible(EventArgs e)
        {
            base.OnDialogVisible(e);
            UpdatePreview();
        }

        protected override void OnSelectedIndexChanged(Control c)
        {
            base.OnSelectedIndexChanged(c);
            if (c == mTable)
                UpdatePreview();
        }

        protected override void OnUpdateUI(Control c)
        {
            base.OnUpdateUI(c);
        }

        protected override void OnAcceptInput(EventArgs e)
        {
            base.OnAcceptInput(e);

            mFilesToKeep = new UrlList();
            foreach (DataGridViewRow tRow in mTable.Rows)
                if (!Value.GetBooleanValue(tRow.Cells["Overwrite"].Value, false))
                {
                    Url tUrl = tRow.Tag as Url;
                    if (tUrl != null)
                        mFilesToKeep.Add(tUrl);
                }
        }

        protected void UpdatePreview()
        {
            // With several rows selected, only the first selected row is previewed.
            if (mTable.SelectedRows.Count == 0)
            {
                mBrowser.DocumentText = Dialog.NoSelectionText;
                return;
            }
            Url tUrl = mTable.SelectedRows[0].Tag as Url;
            // Only files with a topic extension are loaded into the browser. Any other file, or a
            // tag that is not a Url, shows the no-preview text instead.
            if (tUrl != null && tUrl.HasExtensionIn(CatapultTopicFile.ExtensionList))
                mBrowser.Navigate(tUrl.ToString());
            else
                mBrowser.DocumentText = Dialog.NoPreviewText;
        }
    }
}
