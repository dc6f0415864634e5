/*
 * Shows a project import running on the dialog's background thread, with two progress bars, an
 * output tab control and a Save Log button. The base Dialog calls OnDoBackgroundThreadTask, which
 * runs Import on that thread. Import hands the dialog's ExecContext to the ImporterController,
 * waits for the import, and turns any exception into log entries and the Failed flag. When the
 * thread ends, OnBackgroundThreadFinished closes the dialog with OK on success. After a failure
 * the dialog stays open, and only then is Save Log enabled, which writes the output to the
 * project's Reports folder.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using TELTATRO.CoreKit;
using TELTATRO.AppKit;
using TELTATRO.XmlKit;
using TELTATRO.CatapultProjectKit;



namespace TELTATRO.CatapultProjectImportUserInterfaceKit
{
	public  class ImportProgressDialog : Dialog
	{
		


		/// <summary>
		/// Import, OnBackgroundThreadFinished and the Save Log handler read this with no null
		/// check, so it has to be set before the dialog runs.
		/// </summary>
		private ImporterController mImporter;

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ProgressBar mProgress;
		private System.Windows.Forms.Button mCancel;
		private TELTATRO.AppKit.OutputTabControl mOutputBox;
		private System.Windows.Forms.ProgressBar mProgress2;
		private System.Windows.Forms.Button mSaveLog;

		public           ImporterController Importer       { get { return mImporter; } set { mImporter = value; } }



		public override IOutputControl  OutputControl            { get { return mOutputBox; } }
		public override        ProgressBar    ProgressBar       { get { return mProgress; } }
		public override        ProgressBar    ProgressBar2       { get { return mProgress2; } }





		public ImportProgressDialog() : base() 
		{
			InitializeComponent();
			
			// This is a dialog that should run the background thread.
			base.EnableBackgroundThread = true;
		}


		public override void InitLocalizedStrings()
		{
			base.InitLocalizedStrings();

			mCancel.Text		= SharedStrings.DialogCancel;

			mSaveLog.Text							    = S.Get(53, "Save Log");

			this.Text = S.Get(54, "Import Progress");
		}






		/// <summary>
		/// Runs once Import has returned. On abort the dialog logs and re-enables the button, which
		/// is now a close button. On failure it stays open with Save Log enabled.
		/// </summary>
		protected override void OnBackgroundThreadFinished(EventArgs e)
		{
			MakeCancelButtonCloseButton();
			SetProgress(0, 0);
			SetProgress2(0, 0);

			if (base.Aborted)
			{
				Log("Output", S.Get(46, "Aborted."));
				EnableCancelButton(true);
			}
			else
			{
				if (Importer.Failed)
				{
					mSaveLog.Enabled = true;
					Log("Output", S.Get(47, "Import failed."));
				}
				else
				CloseDialog ( DialogResult.OK );
			}
		}






		protected override bool	 OnControlClicked(Control c)
		{
			if ( c == mSaveLog )
			{
				LogFile lf = new LogFile();
				mOutputBox.WriteToFile(lf);

				string project_name = "";

				// If there are no import files, the description ends with an empty project name.
				if ( Importer.CatapultImportProjectFile.Files.Count > 0 )
				{
					project_name = Importer.CatapultImportProjectFile.Files[0].GetFileName();
				}


				lf.Date							= DateTime.Now;
				lf.Description					= string.Format(S.Get(48, "Import Project, {0}"), project_name);

				string name = string.Format( "{0} - {1} [{2}].{3}", S.Get(49, "Project Import"),  DateTime.Now.ToLongDateString(), DateTime.Now.ToShortTimeString(), LogFile.Extension);
				// ToShortTimeString often contains ':', which cannot appear in a file name, so for
				// example "10:30" becomes "10.30".
				name = name.Replace(":", ".");

				IUrl lurl = Importer.CatapultProject.ReportsFolder.AddFile(name);

				if ( lf.TrySaveWithUI(lurl, UA) )
				{
					UA.Format(S.Get(50, "The new import log file \"{0}\" was saved to the Reports folder in the Project Organizer"), lurl.Name);
					UA.ConfirmOK();
					// The button stays enabled if the save fails or is declined.
					mSaveLog.Enabled = false;
				}

				return true;
			}

			return base.OnControlClicked (c);
		}




		protected override void OnDialogInit(EventArgs e)
		{
			base.OnDialogInit(e);

			mSaveLog.Enabled	= false;
		}




		protected override void OnDialogVisible(EventArgs e)
		{
			base.OnDialogVisible(e);
		}
	



		protected override void OnDoBackgroundThreadTask(EventArgs eventArgs)
		{
			Import();
		}
	



		protected override void OnUpdateUI(Control c)
		{
			base.OnUpdateUI(c);
		}




		/// <summary>
		/// GetAwaiter().GetResult() blocks the background thread and rethrows the original
		/// exception rather than an AggregateException. A user abort only sets Failed and returns.
		/// Every other exception is logged, reported, and marks the import as failed and aborted.
		/// </summary>
		protected        void          Import()
		{
			Importer.ExecContext	= base.ExecContext;

			try
			{
				Importer.ImportNowAsync().GetAwaiter().GetResult();
			}
			catch(Exception e)
			{
				if ( UserAborted )
				{
					Importer.Failed = true;
					return;
				}
				else
				if ( e is LogEntryException )
				{
					// This path does not set Failed here; that happens at the end of the catch.
					base.ExecContext.LogException( (e as LogEntryException).LogEntry );
				}
				else
				{
					Importer.Failed = true;

					LogEntry le = new LogEntry();

					le.Message								= e.Message;
					le.Subsystem							= S.Get(51, "Project Importer (Internal Error)");

					base.ExecContext.LogException(le);
				}

				new UserAssistent().ReportException(S.Get(52, "Project Importer (Internal Error): ")+ e.Message);
				Importer.Failed		= true;
				UserAborted			= true;
			}
		}



        protected override void Dispose( bool disposing )
		{
				if(disposing && components != null)
				{
					components.Dispose();
				}
				base.Dispose( disposing );
		}


		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.mProgress = new System.Windows.Forms.ProgressBar();
			this.mCancel = new System.Windows.Forms.Button();
			this.mOutputBox = new TELTATRO.AppKit.OutputTabControl();
			this.mProgress2 = new System.Windows.Forms.ProgressBar();
			this.mSaveLog = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// mProgress
			// 
			this.mProgress.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.mProgress.Location = new System.Drawing.Point(12, 13);
			this.mProgress.Name = "mProgress";
			this.mProgress.Size = new System.Drawing.Size(401, 11);
			this.mProgress.TabIndex = 7;
			// 
			// mCancel
			// 
			this.mCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.mCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.mCancel.Location = new System.Drawing.Point(334, 175);
			this.mCancel.Margin = new System.Windows.Forms.Padding(3, 3, 3, 1);
			this.mCancel.Name = "mCancel";
			this.mCancel.Size = new System.Drawing.Size(79, 23);
			this.mCancel.TabIndex = 9;
			this.mCancel.Text = "Cancel";
			// 
			// mOutputBox
			// 
			this.mOutputBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.mOutputBox.Location = new System.Drawing.Point(13, 49);
			this.mOutputBox.Name = "mOutputBox";
			this.mOutputBox.SelectedIndex = 0;
			this.mOutputBox.Size = new System.Drawing.Size(400, 119);
			this.mOutputBox.TabIndex = 14;
			// 
			// mProgress2
			// 
			this.mProgress2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.mProgress2.Location = new System.Drawing.Point(12, 31);
			this.mProgress2.Name = "mProgress2";
			this.mProgress2.Size = new System.Drawing.Size(401, 11);
			this.mProgress2.TabIndex = 15;
			// 
			// mSaveLog
			// 
			this.mSaveLog.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.mSaveLog.Location = new System.Drawing.Point(13, 175);
			this.mSaveLog.Name = "mSaveLog";
			this.mSaveLog.Size = new System.Drawing.Size(125, 23);
			this.mSaveLog.TabIndex = 18;
			this.mSaveLog.Text = "Save Log";
			this.mSaveLog.UseVisualStyleBackColor = true;
			// 
			// ImportProgressDialog
			// 
			this.CancelButton = this.mCancel;
			this.ClientSize = new System.Drawing.Size(426, 208);
			this.Controls.Add(this.mSaveLog);
			this.Controls.Add(this.mProgress2);
			this.Controls.Add(this.mOutputBox);
			this.Controls.Add(this.mCancel);
			this.Controls.Add(this.mProgress);
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(257, 191);
			this.Name = "ImportProgressDialog";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.Text = "Import Progress";
			this.ResumeLayout(false);

		}
		#endregion

	}
}
