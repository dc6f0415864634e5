namespace TELTATRO.CatapultProjectImportUserInterfaceKit
{
    partial class ConditionalExpressionDialog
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
            this.mEdit = new System.Windows.Forms.Button();
            this.mTable = new TELTATRO.XmlConditionsUserInterfaceKit.ConditionTagTableWrapper();
            this.mDisplayPanel = new TELTATRO.XmlConditionsUserInterfaceKit.ExpressionDualDisplayPanel();
            this.mOK = new System.Windows.Forms.Button();
            this.mCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // mEdit
            // 
            this.mEdit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.mEdit.Location = new System.Drawing.Point(292, 264);
            this.mEdit.Name = "mEdit";
            this.mEdit.Size = new System.Drawing.Size(130, 22);
            this.mEdit.TabIndex = 1;
            this.mEdit.Text = "Edit Set";
            // 
            // mTable
            // 
            this.mTable.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.mTable.ConditionTagProvider = null;
            this.mTable.Location = new System.Drawing.Point(12, 12);
            this.mTable.Name = "mTable";
            this.mTable.Size = new System.Drawing.Size(410, 246);
            this.mTable.TabIndex = 0;
            this.mTable.Value = "";
            // 
            // mDisplayPanel
            // 
            this.mDisplayPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.mDisplayPanel.AutoScroll = true;
            this.mDisplayPanel.AutoScrollMinSize = new System.Drawing.Size(334, 22);
            this.mDisplayPanel.BackColor = System.Drawing.Color.White;
            this.mDisplayPanel.ConditionTagProvider = null;
            this.mDisplayPanel.ExpressionString = null;
            this.mDisplayPanel.Location = new System.Drawing.Point(12, 300);
            this.mDisplayPanel.MinimumSize = new System.Drawing.Size(0, 42);
            this.mDisplayPanel.Name = "mDisplayPanel";
            this.mDisplayPanel.Size = new System.Drawing.Size(410, 114);
            this.mDisplayPanel.TabIndex = 2;
            // 
            // mOK
            // 
            this.mOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.mOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.mOK.Location = new System.Drawing.Point(228, 420);
            this.mOK.Margin = new System.Windows.Forms.Padding(3, 3, 3, 1);
            this.mOK.Name = "mOK";
            this.mOK.Size = new System.Drawing.Size(94, 23);
            this.mOK.TabIndex = 3;
            this.mOK.Text = "OK";
            // 
            // mCancel
            // 
            this.mCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.mCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.mCancel.Location = new System.Drawing.Point(328, 420);
            this.mCancel.Margin = new System.Windows.Forms.Padding(3, 3, 3, 1);
            this.mCancel.Name = "mCancel";
            this.mCancel.Size = new System.Drawing.Size(94, 23);
            this.mCancel.TabIndex = 4;
            this.mCancel.Text = "Cancel";
            // 
            // ConditionalExpressionDialog
            // 
            this.AcceptButton = this.mOK;
            this.CancelButton = this.mCancel;
            this.ClientSize = new System.Drawing.Size(434, 453);
            this.Controls.Add(this.mOK);
            this.Controls.Add(this.mCancel);
            this.Controls.Add(this.mDisplayPanel);
            this.Controls.Add(this.mTable);
            this.Controls.Add(this.mEdit);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(450, 489);
            this.Name = "ConditionalExpressionDialog";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.Text = "Import Conditions";
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Button mEdit;
        private TELTATRO.XmlConditionsUserInterfaceKit.ConditionTagTableWrapper mTable;
        private TELTATRO.XmlConditionsUserInterfaceKit.ExpressionDualDisplayPanel mDisplayPanel;
        private System.Windows.Forms.Button mOK;
        private System.Windows.Forms.Button mCancel;
    }
}
