namespace TELTATRO.CatapultProjectImportUserInterfaceKit
{
    partial class ConfirmDeleteDialog
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.Drawing.StringFormat stringFormat1 = new System.Drawing.StringFormat();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConfirmDeleteDialog));
            this.mCancel = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.mOK = new System.Windows.Forms.Button();
            this.mTable = new TELTATRO.AppKit.CustomDataGridView();
            this.mBrowser = new TELTATRO.AppKit.CustomWebBrowser();
            ((System.ComponentModel.ISupportInitialize)(this.mTable)).BeginInit();
            this.SuspendLayout();
            // 
            // mCancel
            // 
            this.mCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.mCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.mCancel.Location = new System.Drawing.Point(557, 415);
            this.mCancel.Margin = new System.Windows.Forms.Padding(3, 3, 3, 1);
            this.mCancel.Name = "mCancel";
            this.mCancel.Size = new System.Drawing.Size(79, 23);
            this.mCancel.TabIndex = 4;
            this.mCancel.Text = "Cancel";
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(12, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(624, 37);
            this.label1.TabIndex = 0;
            this.label1.Text = "Some previously imported documents have been changed, do you want to overwrite these?\r\n ";
            // 
            // mOK
            // 
            this.mOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.mOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.mOK.Location = new System.Drawing.Point(472, 415);
            this.mOK.Margin = new System.Windows.Forms.Padding(3, 3, 3, 1);
            this.mOK.Name = "mOK";
            this.mOK.Size = new System.Drawing.Size(79, 23);
            this.mOK.TabIndex = 3;
            this.mOK.Text = "OK";
            // 
            // mTable
            // 
            this.mTable.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.mTable.AutoPatchHeaderCellsWithNonBreakingSpaces = true;
            this.mTable.AutoSelectOnRightClick = true;
            this.mTable.BackgroundColor = System.Drawing.Color.White;
            this.mTable.BorderColor = System.Drawing.Color.DarkGray;
            this.mTable.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.mTable.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.mTable.DisplayRowIndeces = false;
            this.mTable.HandleClipboardCommands = true;
            this.mTable.ListValueColumn = null;
            this.mTable.Location = new System.Drawing.Point(15, 54);
            this.mTable.Name = "mTable";
            this.mTable.RemoveRowsOnDelete = false;
            this.mTable.RemoveSelectedRowsOnDelete = false;
            stringFormat1.Alignment = System.Drawing.StringAlignment.Far;
            stringFormat1.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None;
            stringFormat1.LineAlignment = System.Drawing.StringAlignment.Center;
            stringFormat1.Trimming = System.Drawing.StringTrimming.Character;
            this.mTable.RowIndexFormat = stringFormat1;
            this.mTable.RowIndexFormatRightMargin = 5;
            this.mTable.Size = new System.Drawing.Size(297, 347);
            this.mTable.SupportsFind = false;
            this.mTable.SupportsReplace = false;
            this.mTable.SyncXml = false;
            this.mTable.SyncXmlChild = "Node";
            this.mTable.SyncXmlFromChildValues = false;
            this.mTable.SyncXmlRoot = "Root";
            this.mTable.TabIndex = 1;
            this.mTable.WithinInit = false;
            // 
            // mBrowser
            // 
            this.mBrowser.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.mBrowser.BorderColor = System.Drawing.Color.DarkGray;
            this.mBrowser.Location = new System.Drawing.Point(318, 54);
            this.mBrowser.MinimumSize = new System.Drawing.Size(20, 20);
            this.mBrowser.Name = "mBrowser";
            this.mBrowser.Padding = new System.Windows.Forms.Padding(1);
            this.mBrowser.Size = new System.Drawing.Size(318, 347);
            this.mBrowser.TabIndex = 2;
            this.mBrowser.Url = "about:blank";
            // 
            // ConfirmDeleteDialog
            // 
            this.AcceptButton = this.mOK;
            this.CancelButton = this.mCancel;
            this.ClientSize = new System.Drawing.Size(649, 448);
            this.Controls.Add(this.mBrowser);
            this.Controls.Add(this.mTable);
            this.Controls.Add(this.mOK);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.mCancel);
            this.MinimumSize = new System.Drawing.Size(480, 234);
            this.Name = "ConfirmDeleteDialog";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.Text = "Confirm Overwrite Documents";
            ((System.ComponentModel.ISupportInitialize)(this.mTable)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Button mCancel;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button mOK;
        private TELTATRO.AppKit.CustomDataGridView mTable;
        private TELTATRO.AppKit.CustomWebBrowser mBrowser;
    }
}
