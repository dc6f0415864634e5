// Stand-in for TELTATRO.AppKit: ThreadProgressDialog, a small progress window that runs its BackgroundJob on a
// worker thread once shown and closes itself with OK when the job is done (Cancel when it was cancelled or failed).
using System;
using System.Windows.Forms;
using TELTATRO.CoreKit;

namespace TELTATRO.AppKit
{
	public class ThreadProgressDialog : Dialog, IConsole
	{
		private Label mStatus;
		private ProgressBar mProgress;
		private Button mCancel;

		public ThreadProgressDialog()
		{
			InitializeComponent();
			EnableBackgroundThread = true;
			DelayVisibility = true;
			AutoIncrement = true;
		}

		// Keep the window transparent for its first half second, so that short jobs do not flash it
		public bool DelayVisibility { get; set; }
		// No counted progress: the bar just moves
		public bool AutoIncrement { get; set; }
		public event EventHandler BackgroundJob;
		public override ProgressBar ProgressBar => mProgress;

		internal string StatusText
		{
			set { RunOnUi(() => mStatus.Text = value); }
		}

		// Thread-safe; throws OperationCanceledException once the user cancelled
		public void IncProgress(int delta)
		{
			ExecContext.ThrowOnAborted();
			IncrementProgress(delta);
		}

		public override void InitLocalizedStrings()
		{
			base.InitLocalizedStrings();
			mCancel.Text = SharedStrings.DialogCancel;
		}

		protected override void OnDialogVisible(EventArgs e)
		{
			base.OnDialogVisible(e);
			if (AutoIncrement)
				mProgress.Style = ProgressBarStyle.Marquee;
			if (DelayVisibility)
			{
				Opacity = 0;
				var timer = new Timer { Interval = 500 };
				timer.Tick += (s, a) =>
				{
					timer.Dispose();
					if (!IsDisposed)
						Opacity = 1;
				};
				timer.Start();
			}
		}

		protected override void OnDoBackgroundThreadTask(EventArgs e)
		{
			BackgroundJob?.Invoke(this, EventArgs.Empty);
		}

		protected override void OnBackgroundThreadFinished(EventArgs e)
		{
			Exception failure = Aborted ? null : ExecContext.LastException;
			if (failure != null)
				UA.ReportException(failure.Message);
			CloseDialog(Aborted || failure != null ? DialogResult.Cancel : DialogResult.OK);
		}

		private void InitializeComponent()
		{
			this.mStatus = new System.Windows.Forms.Label();
			this.mProgress = new System.Windows.Forms.ProgressBar();
			this.mCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// mStatus
			this.mStatus.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.mStatus.AutoEllipsis = true;
			this.mStatus.Location = new System.Drawing.Point(12, 12);
			this.mStatus.Name = "mStatus";
			this.mStatus.Size = new System.Drawing.Size(356, 18);
			this.mStatus.Text = "Please wait...";
			// mProgress
			this.mProgress.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.mProgress.Location = new System.Drawing.Point(12, 36);
			this.mProgress.Name = "mProgress";
			this.mProgress.Size = new System.Drawing.Size(356, 16);
			// mCancel
			this.mCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.mCancel.Location = new System.Drawing.Point(288, 68);
			this.mCancel.Name = "mCancel";
			this.mCancel.Size = new System.Drawing.Size(80, 23);
			this.mCancel.TabIndex = 0;
			this.mCancel.Text = "Cancel";
			// ThreadProgressDialog
			this.CancelButton = this.mCancel;
			this.ClientSize = new System.Drawing.Size(380, 102);
			this.Controls.Add(this.mStatus);
			this.Controls.Add(this.mProgress);
			this.Controls.Add(this.mCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ThreadProgressDialog";
			this.Text = "Working";
			this.ResumeLayout(false);
		}
	}
}
