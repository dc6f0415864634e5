/*
 * Shows the generated output files from an import beside their source files, lets the user tick
 * which ones to keep, and previews the selected entry in a browser pane. When the dialog is not in
 * preview mode, OnDialogInit reads OutUrls, DeleteUnreferencedUrls, ExcludedSourceUrls and
 * ProjectRoot, so the caller must set them before showing it. In each OutUrls entry, the Url is
 * the generated file and its Tag holds the source Url. On Accept, OnValidateInput asks the user to
 * confirm the overwrites and deletions. OnAcceptInput then replaces OutUrls, DeleteUrls and
 * ExcludedSourceUrls with the results of the ticked and unticked rows.
 */
using TELTATRO.AppKit;
using TELTATRO.CatapultProjectKit;
using TELTATRO.CoreKit;
using System;
using System.Windows.Forms;

namespace TELTATRO.CatapultProjectImportUserInterfaceKit
{
	public class ResultDialog : TELTATRO.AppKit.Dialog
	{
		#region Private Attributes

		/// <summary>
		/// These captions are looked up once per instance, when the fields are initialized, which
		/// happens before the constructor body runs.
		/// </summary>
		private readonly string ImportCompleteText = S.Get(41, "The import is complete. Please review the generated documents and accept/cancel the import.");
		private readonly string AcceptText = S.Get(42, "Accept");
		private readonly string SelectAllText = S.Get(43, "Select All");
		private readonly string ClearAllText = S.Get(44, "Clear All");
		private readonly string AcceptImportText = S.Get(45, "Accept Imported Documents");

		private System.ComponentModel.IContainer components;

		private System.Windows.Forms.Button mCancel;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button mOK;
		private TELTATRO.AppKit.CustomDataGridView mTable;
		private TELTATRO.AppKit.CustomWebBrowser mBrowser;
		private System.Windows.Forms.Button mCheckAll;
		private System.Windows.Forms.Button mUncheckAll;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
		#endregion
		#region Public Attributes

		/// <summary>
		/// Input: one entry per generated file, with the source Url in Url.Tag. After Accept it
		/// holds only the ticked rows whose source exists and is not marked unreferenced.
		/// </summary>
		public TELTATRO.CoreKit.UrlTimeStampList OutUrls { get; set; }
		/// <summary>
		/// Output only: set on Accept to the generated files of ticked rows whose source is missing
		/// or listed in DeleteUnreferencedUrls.
		/// </summary>
		public TELTATRO.CoreKit.UrlList DeleteUrls { get; set; }
		/// <summary>
		/// Input: sources listed here are treated as deletions rather than updates, both in the
		/// Status column and on Accept.
		/// </summary>
		public TELTATRO.CoreKit.UrlList DeleteUnreferencedUrls { get; set; }
		/// <summary>
		/// Input: rows whose source is listed here start unticked. On Accept this is replaced with
		/// the source of every unticked row, so a later run keeps the user's choices.
		/// </summary>
		public TELTATRO.CoreKit.UrlList ExcludedSourceUrls { get; set; }
		/// <summary>
		/// Base folder used to turn the Folder and Source Folder columns into relative paths.
		/// </summary>
		public TELTATRO.CoreKit.IUrl ProjectRoot { get; set; }
		#endregion
		#region Constructor

		/// <summary>
		/// Constructor
		/// </summary>
		public ResultDialog()
			: base()
		{
			this.HelpSystemCSHID = "Accept_Imported_Documents_Dialog";
			InitializeComponent();

			// The grid and browser are wrapped in a splitter only when a shared application
			// exists; otherwise they keep the fixed side-by-side layout set in
			// InitializeComponent.
			if (TELTATRO.AppKit.Application.Shared != null)
                WrapInVerticalSplitter(mTable, mBrowser);

        }
        public override void InitLocalizedStrings()
        {
            base.InitLocalizedStrings();
            mCancel.Text = SharedStrings.DialogCancel;

            label1.Text = ImportCompleteText;
            mOK.Text = AcceptText;
            mCheckAll.Text = SelectAllText;
            mUncheckAll.Text = ClearAllText;
            this.Text = AcceptImportText;

            label1.Text = S.Get(87, "The import is complete. Please review the generated documents and accept/cancel the import.");
            label1.Text = S.Get(88, "The import is complete. Please review the generated documents and accept/cancel the import.");
            mOK.Text = S.Get(89, "Accept");
            mCheckAll.Text = S.Get(90, "Select All");
            mUncheckAll.Text = S.Get(91, "Clear All");
            this.Text = S.Get(92, "Accept Imported Documents");
        }
		#endregion

		#region Public Overriden Methods

		/// <summary>
		/// Returning true marks the click as handled. Clicks on any other control fall through to
		/// the base dialog.
		/// </summary>
		protected override bool OnControlClicked(Control c)
		{
			if (c == mCheckAll)
			{
				mTable.CheckAllRows("Update", true);
				return true;
			}

			if (c == mUncheckAll)
			{
				mTable.CheckAllRows("Update", false);
				return true;
			}
			return base.OnControlClicked(c);
		}

		/// <summary>
		/// A callback for initialize the dialog
		/// </summary>
		/// <param name="e"></param>
		protected override void OnDialogInit(EventArgs e)
		{
			base.OnDialogInit(e);

			mTable.AllowUserToDeleteRows = false;
			mTable.AllowUserToResizeColumns = true;
			mTable.AllowUserToOrderColumns = true;
			mTable.AllowUserToAddRows = false;
			mTable.AllowUserToResizeRows = false;
			mTable.MultiSelect = true;
			mTable.RowHeadersVisible = false;
			mTable.BackgroundColor = System.Drawing.Color.White;
			mTable.GridColor = mTable.BackgroundColor;
			mTable.SelectionMode = DataGridViewSelectionMode.FullRowSelect;

			mTable.Columns.Clear();

			// The "Update" key is also used by CheckAllRows, GetCheckedRows and GetUncheckedRows,
			// so every use must stay in step with it.
			DataGridViewColumn col = mTable.AddStandardCheckboxColumn("Update", S.Get(84, "Update"), false);
			col.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;

			mTable.AddStandardTextColumn("File", S.Get(12, "File"));
			mTable.AddStandardTextColumn("Status", S.Get(33, "Status"));
			mTable.AddStandardTextColumn("Type", S.Get(14, "Type"));

			mTable.AddStandardTextColumn("Folder", S.Get(15, "Folder"));
			mTable.AddStandardTextColumn("SourceFolder", S.Get(36, "Source Folder"));

			mTable.AddFillerColumn();

			if (PreviewMode == false)
			{
				foreach (UrlTimeStamp pair in OutUrls)
				{
					IUrl left = pair.Url;
					// The source file; the next line dereferences it, so every OutUrls entry needs
					// a Url in its Tag.
					IUrl right = left.Tag as Url;

					// Entries are skipped when neither the generated file nor its source exists on
					// disk.
					if (right.DoesFileExist() || left.DoesFileExist())
					{
						DataGridViewRow row = AddRow(mTable, left.Name);
						row.Tag = pair;
						row.Cells["Update"].Value = true;
						row.Cells["File"].Value = left.Name;
						row.Cells["Folder"].Value = left.ToFolder().ToRelative(ProjectRoot);
						row.Cells["SourceFolder"].Value = right.ToFolder().ToRelative(ProjectRoot);
						row.Cells["SourceFolder"].Tag = right;

						row.Cells["Type"].Value = left.Extension;

						// A source that exists and is still referenced is an update candidate, so
						// the two files' timestamps are compared.
						if (right.DoesFileExist() && !DeleteUnreferencedUrls.Contains(right))
						{
							// Only exactly 1 and -1 are matched below; any other result falls
							// through to "File exists". For example, a source written at 10:05 and
							// a local file written at 10:00 gives 1, which produces "Source is
							// Newer".
							int compare = right.GetLastWriteTime().CompareTo(left.GetLastWriteTime());

							// An excluded source is unticked here. The "Source is Newer" branch
							// does not re-tick it, so the exclusion survives.
							if (ExcludedSourceUrls.IndexOf(right) >= 0)
							{
								row.Cells["Update"].Value = false;
							}
							// If the generated file is missing, Status stays empty and the row
							// keeps its tick. OnValidateInput leaves such rows out of its
							// confirmation list.
							if (left.DoesFileExist())
							{
								if (compare == 1)
								{
									row.Cells["Status"].Value = S.Get(37, " Source is Newer");
									row.Cells["Status"].Style.BackColor = System.Drawing.Color.Green;
								}
								else if (compare == -1 && left.DoesFileExist())
								{
									row.Cells["Status"].Value = S.Get(38, "Local is Newer");
									row.Cells["Status"].Style.BackColor = System.Drawing.Color.Red;
									row.Cells["Update"].Value = false;
								}
								else
								{
									row.Cells["Status"].Value = S.Get(39, "File exists");
									row.Cells["Update"].Value = false;
								}
							}
						}
						else
						{
							// The source is missing, or it exists but is marked unreferenced.
							// Either way the row starts ticked, and accepting it deletes the
							// generated file.
							string status = S.Get(40, "Source is Missing");

							if (right.DoesFileExist() && DeleteUnreferencedUrls.Contains(right))
							{
								status = S.Get(81, "Delete unreferenced");
							}

							row.Cells["Status"].Value = status;
							row.Cells["Status"].Style.BackColor = System.Drawing.Color.PapayaWhip;
							row.Cells["Update"].Value = true;
						}
					}
				}
			}
		}

		/// <summary>
		/// The preview is filled once the dialog is visible, so the initial selection is shown
		/// without a click.
		/// </summary>
		protected override void OnDialogVisible(EventArgs e)
		{
			base.OnDialogVisible(e);
			UpdatePreview();
		}

		protected override void OnSelectedIndexChanged(Control c)
		{
			base.OnSelectedIndexChanged(c);
			if (c == mTable)
			{
				UpdatePreview();
			}
		}

		/// <summary>
		/// A callback for updating the state of the Ok button
		/// </summary>
		/// <param name="c"></param>
		protected override void OnUpdateUI(Control c)
		{
			base.OnUpdateUI(c);
		}

		/// <summary>
		/// Splits the ticked rows with the same test OnValidateInput uses: keep when the source
		/// exists and is referenced, otherwise delete. OutUrls is overwritten, so the caller's
		/// original list is gone after Accept.
		/// </summary>
		protected override void OnAcceptInput(EventArgs e)
        {
            var set = new UrlTimeStampList();
            var deleteSet = new UrlList();

            var checkedRows = mTable.GetCheckedRows("Update");
            foreach (DataGridViewRow row in checkedRows)
            {
                var pair = row.Tag as UrlTimeStamp;
                var source = pair.Url.Tag as Url;

                if (source.DoesFileExist() && !DeleteUnreferencedUrls.Contains(source))
                {
                    set.Add(pair);
                }
                else
                    deleteSet.Add(pair.Url);
            }

            OutUrls = set;
            DeleteUrls = deleteSet;

            var exclude = new UrlList();

            // The source of each unticked row becomes an exclusion, and OnDialogInit unticks those
            // rows next time.
            var notselected = mTable.GetUncheckedRows("Update");
            foreach (DataGridViewRow row in notselected)
            {
                var cur = row.Cells["SourceFolder"].Tag as Url;
                exclude.Add(cur);
            }
            ExcludedSourceUrls = exclude;
            base.OnAcceptInput(e);
        }

        /// <summary>
        /// Builds a confirmation that lists at most 10 file names each for overwrites and
        /// deletions; rows with an empty Status are left out of both. For example, 13 ticked
        /// updates give 10 names plus "3 more file(s)". If nothing is listed, no prompt appears.
        /// Pressing Cancel sets e.Cancel and skips the base validation.
        /// </summary>
        protected override void OnValidateInput(System.ComponentModel.CancelEventArgs e)
        {
            var checkedRows = mTable.GetCheckedRows("Update");
            int updateCount = 0;
            int deleteCount = 0;
            const int limit = 10;
            bool hasUpdates = false;
            bool hasdeletes = false;

            StringList updates = new StringList('\n');
            StringList deletes = new StringList('\n');

            foreach (DataGridViewRow row in checkedRows)
            {
                var pair = row.Tag as UrlTimeStamp;
                var source = pair.Url.Tag as Url;

                if (!string.IsNullOrEmpty(row.Cells["Status"].Value as string))
                {
                    if (source.DoesFileExist() && !DeleteUnreferencedUrls.Contains(source))
                    {
                        if (updateCount < limit)
                        {
                            updates.AddUnique(pair.Url.GetFileNameAndExtension());
                            hasUpdates = true;
                        }
                        updateCount++;
                    }
                    else
                    {
                        if (deleteCount < limit)
                        {
                            deletes.AddUnique(pair.Url.GetFileNameAndExtension());
                            hasdeletes = true;
                        }
                        deleteCount++;
                    }
                }

            }

            // The count still includes the 10 listed names, so subtracting the limit leaves only
            // the unlisted remainder.
            if (updateCount > limit)
            {
                updateCount -= limit;
                updates.AddUnique(string.Format(S.Get(55, "{0} more file(s)"), updateCount));
            }
            if (deleteCount > limit)
            {
                deleteCount -= limit;
                deletes.AddUnique(string.Format(S.Get(55, "{0} more file(s)"), deleteCount));
            }

            string msg = string.Empty;
            if (hasUpdates)
            {
                msg += string.Format(S.Get(57, "The following files will be overwritten:\n\n{0}"), updates);
            }
            if (hasdeletes)
            {
                if (hasUpdates)
                    msg += "\n\n";

                msg += string.Format(S.Get(58, "The following files will be deleted:\n\n{0}"), deletes);
            }

            // The question is always appended, but the message is shown only when at least one
            // list has entries.
            msg = msg + "\n\n" + S.Get(59, "Are you sure you wish to continue?");

            if ((hasUpdates || hasdeletes) && !UA.ConfirmOKCancel(msg))
            {
                e.Cancel = true;
                return;
            }
            base.OnValidateInput(e);
        }

		/// <summary>
		/// Previews only the first selected row. The order of the checks matters: a missing source
		/// is reported before any extension test, and topic and media sources open directly. CSS
		/// and snippet sources are copied to a temporary .txt or .htm file, so the browser shows
		/// them as text or renders them as HTML.
		/// </summary>
		protected void UpdatePreview()
		{
			mBrowser.BackColor = System.Drawing.Color.White;
			if (mTable.SelectedRows.Count == 0)
			{
				mBrowser.DocumentText = NoSelectionText;
				return;
			}

			var pair = mTable.SelectedRows[0].Tag as UrlTimeStamp;
			Url cur = pair.Url as Url;
			Url source = cur.Tag as Url;
			// System theme colours are turned on only when the generated file is a CSS file.
			mBrowser.UseSystemThemeColors = cur.HasExtensionIn(CatapultCssFile.ExtensionList);

			if (source != null && source.DoesFileExist() == false)
			{
				mBrowser.DocumentText = MissingFileText;
			}else if (source != null && source.HasExtensionIn(CatapultTopicFile.ExtensionList))
			{
                mBrowser.Navigate(source.ToString());
            }
			else if (source != null && cur.HasExtensionIn(CatapultCssFile.ExtensionList))
			{
				
					// TempUrl is reused across selections while its extension matches; a new
					// temporary file is generated only when the needed type changes.
					if (TempUrl == null || TempUrl.Extension != "txt")
						TempUrl = Url.GenerateTemporary("txt");

					// The previous temporary copy is removed before the selected source is copied
					// into the same path.
					FileSystem.Shared.DeleteFile(TempUrl, true);
					FileSystem.Shared.CopyFile(source, TempUrl);
					mBrowser.Navigate(TempUrl.ToString());
				
			}else if (source != null && cur.HasExtensionIn(CatapultSnippetFile.ExtensionList))
            {
				
					if (TempUrl == null || TempUrl.Extension != "htm")
						TempUrl = Url.GenerateTemporary("htm");

					FileSystem.Shared.DeleteFile(TempUrl, true);
					FileSystem.Shared.CopyFile(source, TempUrl);
					mBrowser.Navigate(TempUrl.ToString());
				
			}
			else if (source != null && source.HasExtensionIn(CatapultProject.MediaFileExtensionList))
			{
                mBrowser.Navigate(source.ToString());
            }
			else
				mBrowser.DocumentText = NoPreviewText;
		}
		/// <summary>
		/// Dispose
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose(bool disposing)
		{
			// Designer-created components are released only on an explicit dispose, not during
			// finalization.
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Drawing.StringFormat gridViewTableStyle1_RowHeaderStyle_Alignment = new System.Drawing.StringFormat();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ResultDialog));
			this.mCancel = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.mOK = new System.Windows.Forms.Button();
			this.mTable = new TELTATRO.AppKit.CustomDataGridView();
			this.mBrowser = new TELTATRO.AppKit.CustomWebBrowser();
			this.mCheckAll = new System.Windows.Forms.Button();
			this.mUncheckAll = new System.Windows.Forms.Button();
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.panel1 = new System.Windows.Forms.Panel();
			this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
			((System.ComponentModel.ISupportInitialize)(this.mTable)).BeginInit();
			this.tableLayoutPanel1.SuspendLayout();
			this.panel1.SuspendLayout();
			this.tableLayoutPanel2.SuspendLayout();
			this.SuspendLayout();
			// 
			// mCancel
			// 
			this.mCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.mCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.mCancel.Location = new System.Drawing.Point(541, 5);
			this.mCancel.Margin = new System.Windows.Forms.Padding(3, 3, 3, 1);
			this.mCancel.Name = "mCancel";
			this.mCancel.Size = new System.Drawing.Size(79, 23);
			this.mCancel.TabIndex = 6;
			this.mCancel.Text = "Cancel";
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(13, 13);
			this.label1.Margin = new System.Windows.Forms.Padding(3);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(455, 13);
			this.label1.TabIndex = 0;
			this.label1.Text = "The import is complete. Please review the generated documents and accept/cancel th" +
    "e import.";
			// 
			// mOK
			// 
			this.mOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.mOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.mOK.Location = new System.Drawing.Point(456, 5);
			this.mOK.Margin = new System.Windows.Forms.Padding(3, 3, 3, 1);
			this.mOK.Name = "mOK";
			this.mOK.Size = new System.Drawing.Size(79, 23);
			this.mOK.TabIndex = 5;
			this.mOK.Text = "Accept";
			// 
			// mTable
			// 
			this.mTable.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.mTable.AutoCommitCheckBoxes = false;
			this.mTable.AutoPatchHeaderCellsWithNonBreakingSpaces = true;
			this.mTable.AutoSaveSettings = true;
			this.mTable.AutoSelectOnRightClick = true;
			this.mTable.BackgroundColor = System.Drawing.Color.White;
			this.mTable.BorderColor = System.Drawing.Color.DarkGray;
			this.mTable.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.mTable.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.mTable.DisplayRowIndeces = false;
			this.mTable.HandleClipboardCommands = true;
			this.mTable.InLoadValue = 0;
			this.mTable.KeySearchColumnIndex = 0;
			this.mTable.Language = null;
			this.mTable.ListValueColumn = null;
			this.mTable.Location = new System.Drawing.Point(3, 3);
			this.mTable.Name = "mTable";
			this.mTable.RemoveRowsOnDelete = false;
			this.mTable.RemoveSelectedRowsOnDelete = false;
			gridViewTableStyle1_RowHeaderStyle_Alignment.Alignment = System.Drawing.StringAlignment.Far;
			gridViewTableStyle1_RowHeaderStyle_Alignment.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None;
			gridViewTableStyle1_RowHeaderStyle_Alignment.LineAlignment = System.Drawing.StringAlignment.Center;
			gridViewTableStyle1_RowHeaderStyle_Alignment.Trimming = System.Drawing.StringTrimming.Character;
			this.mTable.RowIndexFormat = gridViewTableStyle1_RowHeaderStyle_Alignment;
			this.mTable.RowIndexFormatRightMargin = 5;
			this.mTable.SaveColumnOrder = true;
			this.mTable.SaveUniqueColumnOrder = true;
			this.mTable.ShowColumnHeaderContextMenu = false;
			this.mTable.Size = new System.Drawing.Size(297, 362);
			this.mTable.SupportsFind = false;
			this.mTable.SupportsReplace = false;
			this.mTable.SyncXml = false;
			this.mTable.SyncXmlChild = "Node";
			this.mTable.SyncXmlFromChildValues = false;
			this.mTable.SyncXmlRoot = "Root";
			this.mTable.TabIndex = 1;
			this.mTable.UpdateSelectedCheckBoxesInBulk = false;
			this.mTable.WithinInit = false;
			// 
			// mBrowser
			// 
			this.mBrowser.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.mBrowser.BorderColor = System.Drawing.Color.DarkGray;
			this.mBrowser.Location = new System.Drawing.Point(306, 3);
			this.mBrowser.MinimumSize = new System.Drawing.Size(20, 20);
			this.mBrowser.Name = "mBrowser";
			this.mBrowser.Padding = new System.Windows.Forms.Padding(1);
			this.mBrowser.Size = new System.Drawing.Size(314, 362);
			this.mBrowser.TabIndex = 2;
			this.mBrowser.Url = "about:blank";
			// 
			// mCheckAll
			// 
			this.mCheckAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.mCheckAll.Location = new System.Drawing.Point(3, 3);
			this.mCheckAll.Name = "mCheckAll";
			this.mCheckAll.Size = new System.Drawing.Size(109, 23);
			this.mCheckAll.TabIndex = 3;
			this.mCheckAll.Text = "Select All";
			this.mCheckAll.UseVisualStyleBackColor = true;
			// 
			// mUncheckAll
			// 
			this.mUncheckAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.mUncheckAll.Location = new System.Drawing.Point(118, 3);
			this.mUncheckAll.Name = "mUncheckAll";
			this.mUncheckAll.Size = new System.Drawing.Size(109, 23);
			this.mUncheckAll.TabIndex = 4;
			this.mUncheckAll.Text = "Clear All";
			this.mUncheckAll.UseVisualStyleBackColor = true;
			// 
			// tableLayoutPanel1
			// 
			this.tableLayoutPanel1.AutoSize = true;
			this.tableLayoutPanel1.ColumnCount = 4;
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel1.Controls.Add(this.mCheckAll, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this.mUncheckAll, 1, 0);
			this.tableLayoutPanel1.Controls.Add(this.mOK, 2, 0);
			this.tableLayoutPanel1.Controls.Add(this.mCancel, 3, 0);
			this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel1.Location = new System.Drawing.Point(13, 406);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.RowCount = 1;
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel1.Size = new System.Drawing.Size(623, 29);
			this.tableLayoutPanel1.TabIndex = 7;
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.mTable);
			this.panel1.Controls.Add(this.mBrowser);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel1.Location = new System.Drawing.Point(13, 32);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(623, 368);
			this.panel1.TabIndex = 8;
			// 
			// tableLayoutPanel2
			// 
			this.tableLayoutPanel2.ColumnCount = 1;
			this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel2.Controls.Add(this.label1, 0, 0);
			this.tableLayoutPanel2.Controls.Add(this.panel1, 0, 1);
			this.tableLayoutPanel2.Controls.Add(this.tableLayoutPanel1, 0, 2);
			this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel2.Location = new System.Drawing.Point(0, 0);
			this.tableLayoutPanel2.Name = "tableLayoutPanel2";
			this.tableLayoutPanel2.Padding = new System.Windows.Forms.Padding(10);
			this.tableLayoutPanel2.RowCount = 3;
			this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel2.Size = new System.Drawing.Size(649, 448);
			this.tableLayoutPanel2.TabIndex = 9;
			// 
			// ResultDialog
			// 
			this.AcceptButton = this.mOK;
			this.CancelButton = this.mCancel;
			this.ClientSize = new System.Drawing.Size(649, 448);
			this.Controls.Add(this.tableLayoutPanel2);
			this.MinimumSize = new System.Drawing.Size(665, 487);
			this.Name = "ResultDialog";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.Text = "Accept Imported Documents";
			((System.ComponentModel.ISupportInitialize)(this.mTable)).EndInit();
			this.tableLayoutPanel1.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.tableLayoutPanel2.ResumeLayout(false);
			this.tableLayoutPanel2.PerformLayout();
			this.ResumeLayout(false);

		}

		#endregion
	}
}
