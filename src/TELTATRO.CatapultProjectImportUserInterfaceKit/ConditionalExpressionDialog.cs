/*
 * Lets the user edit a condition tag expression in a table and shows the same expression in a
 * display panel below it; the Expression property reads the result straight from the table.
 * Project must be set before the dialog initialises, because OnDialogInit hands it to both
 * controls as their condition tag provider. The Edit Set button opens the tag set file behind the
 * selected row's tag. When a tag set file changes on disk, Reload refreshes the controls and keeps
 * the expression the user has built.
 */
using TELTATRO.AppKit;
using TELTATRO.CatapultProjectKit;
using TELTATRO.CloudKit;
using TELTATRO.CoreKit;
using TELTATRO.XmlConditionsUserInterfaceKit;
using System;
using System.IO;
using System.Windows.Forms;

namespace TELTATRO.CatapultProjectImportUserInterfaceKit
{
    public partial class ConditionalExpressionDialog : Dialog
    {
        /// <summary>
        /// Supplies the condition tags to both controls and resolves tag set names to file
        /// locations for the Edit Set button.
        /// </summary>
        CatapultProject mProject;

        public CatapultProject Project
        {
            get { return mProject; }
            set { mProject = value; }
        }

        public string Expression
        {
            get { return mTable.Inner.GetExpression(); }
        }

        public ConditionalExpressionDialog()
        {
            InitializeComponent();
            HelpSystemCSHID = "Import_Conditions_Dialog";
        }

        public override void InitLocalizedStrings()
        {
            base.InitLocalizedStrings();
            mEdit.Text = S.Get("A3_ImportSystem_ConditionalExpression_Edit_Set_Button", "Edit Set");
            mOK.Text = SharedStrings.DialogOK;
            mCancel.Text = SharedStrings.DialogCancel;
            Text = S.Get("A3_ImportSystem_ConditionalExpressionEdit_Dialog_Title", "Import Conditions");
        }

        protected void Reload()
        {
            // Pending edits are ended and the current cell is committed first, so text still being
            // typed is part of the captured expression.
            CommandRouter.EndEditing();
            mTable.Inner.CommitEdit(DataGridViewDataErrorContexts.Commit);
            // The expression is captured before the providers are reassigned and set again
            // afterwards, so it is restored whatever the reassignment does to the table's rows.
            string tExpression = mTable.Inner.GetExpression();
            mTable.ConditionTagProvider = Project;
            mDisplayPanel.ConditionTagProvider = Project;
            mTable.Inner.SetExpression(tExpression);
        }

        protected override void OnAcceptInput(EventArgs e)
        {
            base.OnAcceptInput(e);
        }

        protected override void OnDialogInit(EventArgs e)
        {
            base.OnDialogInit(e);

            SetControlProperty(mTable, "sync", "attribute_ConditionTagExpression");
            mTable.ConditionTagProvider = Project;
            mDisplayPanel.ConditionTagProvider = Project;
            OnUpdateUI(null);
        }

        protected override void OnDialogVisible(EventArgs e)
        {
            base.OnDialogVisible(e);

            SafeFocus(mTable.Inner);
        }

        public override void OnFileSystemChangedOutside(FileSystemEventArgs e)
        {
            // Only changes to files with a condition tag set extension trigger a reload.
            if ((new Url(e.FullPath, UrlParseOptions.None, UriKind.RelativeOrAbsolute)).HasExtensionIn(CatapultConditionTagSetFile.ExtensionList))
                Reload();
        }

        protected override void OnValidateInput(System.ComponentModel.CancelEventArgs e)
        {
            base.OnValidateInput(e);
        }

        protected override bool OnControlClicked(Control c)
        {
            if (c == mEdit)
            {
                CatapultProject tProject = Project;

                // Index 0 is safe here only because OnUpdateUI enables the button just when at
                // least one cell is selected.
                int tRow = mTable.Inner.SelectedCells[0].RowIndex;
                string tSetName, tTagName;
                // Only the set half of the split tag is used, to locate the file that defines that
                // set.
                CatapultProject.SplitLongConditionTag((string)mTable.Inner.Rows[tRow].Cells["Tag"].FormattedValue, out tSetName, out tTagName);

                Url tDocUrl = tProject.GetConditionTagSetUrl(tSetName);

                Command cOpen = new FileOpenThisFileCommand();
                cOpen.DefaultArgument = tDocUrl;
                CommandRouter.TryInvoke(FindCallerEditor(), this, cOpen, null);

                // True marks the click as handled, so the base class does not process it again.
                return true;
            }
            return base.OnControlClicked(c);
        }

        protected override void OnSelectedIndexChanged(Control c)
        {
            base.OnSelectedIndexChanged(c);
        }

        protected override void OnUpdateUI(Control c)
        {
            mEdit.Enabled = mTable.Inner.SelectedCells.Count > 0;

            // The display panel is refreshed from the table except during a focus-change update.
            if (!CommandRouter.InChangedFocusUpdate)
                mDisplayPanel.ExpressionString = mTable.Inner.GetExpression();

            base.OnUpdateUI(c);
        }
    }
}
