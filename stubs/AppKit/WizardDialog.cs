// Stand-in for TELTATRO.AppKit: WizardDialog, a Dialog showing its pages (Dialogs embedded in it, sharing its
// PropertyBag) one at a time under a heading, with Back, Next, Finish and Cancel.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace TELTATRO.AppKit
{
	public class WizardDialog : Dialog
	{
		readonly List<Dialog> mPages = new List<Dialog>();
		readonly Dictionary<string, Dialog> mPagesByName = new Dictionary<string, Dialog>();
		readonly Stack<Dialog> mHistory = new Stack<Dialog>();
		Dialog mCurrent;
		string mNextPage;
		bool mGoingBack;

		private Panel mHeaderPanel;
		private Label mHeading;
		private Label mSubheading;
		private Panel mPagePanel;
		private Panel mButtonPanel;
		private CheckBox mShowCheckBox;
		private Button mBack;
		private Button mNext;
		private Button mFinish;
		private Button mCancel;

		public WizardDialog()
		{
			InitializeComponent();
		}

		public string WizardHeading
		{
			get { return mHeading.Text; }
			set { mHeading.Text = value; }
		}

		public string WizardSubheading
		{
			get { return mSubheading.Text; }
			set { mSubheading.Text = value; }
		}

		public CheckBox ShowCheckBox => mShowCheckBox;
		public Control Caller => CallerControl;
		public bool IsGoingBack => mGoingBack;
		public bool InClosing => mClosing;
		public Dialog CurrentPage => mCurrent;
		internal override IEnumerable<Dialog> SubDialogs => mPages;

		public void AddPage(Dialog page, string name)
		{
			Size pageSize = page.ClientSize;
			page.mWizard = this;
			page.TopLevel = false;
			page.FormBorderStyle = FormBorderStyle.None;
			page.MinimumSize = Size.Empty;
			page.SizeGripStyle = SizeGripStyle.Hide;
			page.Dock = DockStyle.Fill;
			page.Visible = false;
			mPages.Add(page);
			mPagesByName[name] = page;
			mPagePanel.Controls.Add(page);
			// Room for the largest page
			int chromeHeight = mHeaderPanel.Height + mButtonPanel.Height + mPagePanel.Padding.Vertical;
			ClientSize = new Size(Math.Max(ClientSize.Width, pageSize.Width + mPagePanel.Padding.Horizontal), Math.Max(ClientSize.Height, pageSize.Height + chromeHeight));
		}

		// The page Next goes to; null: the current page is the last one
		public void SetNextPage(string name)
		{
			mNextPage = name;
			UpdateButtons();
		}

		public override void InitLocalizedStrings()
		{
			base.InitLocalizedStrings();
			mCancel.Text = SharedStrings.DialogCancel;
			foreach (Dialog page in mPages)
				page.InitLocalizedStrings();
		}

		protected override void OnDialogInit(EventArgs e)
		{
			base.OnDialogInit(e);
			foreach (Dialog page in mPages)
				page.InitPage();
			mHistory.Clear();
			if (mPages.Count > 0)
				ShowPage(mPages[0]);
		}

		internal override async Task HandleClickAsync(Control c)
		{
			if (c == mBack)
				GoBack();
			else if (c == mNext)
				GoNext();
			else if (c != mFinish || mCurrent == null || mCurrent.ValidatePage())
			{
				if (c == mFinish)
					mCurrent?.AcceptPage();
				await base.HandleClickAsync(c);
			}
		}

		void GoNext()
		{
			if (mCurrent == null || mNextPage == null || !mPagesByName.TryGetValue(mNextPage, out Dialog next) || !mCurrent.ValidatePage())
				return;
			mCurrent.AcceptPage();
			mHistory.Push(mCurrent);
			ShowPage(next);
		}

		void GoBack()
		{
			if (mHistory.Count == 0)
				return;
			mGoingBack = true;
			try
			{
				if (!mCurrent.ValidatePage())
					return;
			}
			finally
			{
				mGoingBack = false;
			}
			ShowPage(mHistory.Pop());
		}

		void ShowPage(Dialog page)
		{
			if (mCurrent != null && mCurrent != page)
				mCurrent.Visible = false;
			mCurrent = page;
			mNextPage = null;
			// Before the wizard is shown the page waits for OnShown: a page window made earlier would stay disabled
			// by the modal loop under Mono
			page.Visible = Visible;
			page.ActivatePage();
			UpdateButtons();
		}

		protected override void OnShown(EventArgs e)
		{
			if (mCurrent != null)
				mCurrent.Visible = true;
			base.OnShown(e);
		}

		void UpdateButtons()
		{
			mBack.Enabled = mHistory.Count > 0;
			mNext.Enabled = mNextPage != null && mPagesByName.ContainsKey(mNextPage);
		}

		private void InitializeComponent()
		{
			this.mHeaderPanel = new System.Windows.Forms.Panel();
			this.mHeading = new System.Windows.Forms.Label();
			this.mSubheading = new System.Windows.Forms.Label();
			this.mPagePanel = new System.Windows.Forms.Panel();
			this.mButtonPanel = new System.Windows.Forms.Panel();
			this.mShowCheckBox = new System.Windows.Forms.CheckBox();
			this.mBack = new System.Windows.Forms.Button();
			this.mNext = new System.Windows.Forms.Button();
			this.mFinish = new System.Windows.Forms.Button();
			this.mCancel = new System.Windows.Forms.Button();
			this.mHeaderPanel.SuspendLayout();
			this.mButtonPanel.SuspendLayout();
			this.SuspendLayout();
			// mHeaderPanel
			this.mHeaderPanel.BackColor = System.Drawing.Color.White;
			this.mHeaderPanel.Controls.Add(this.mSubheading);
			this.mHeaderPanel.Controls.Add(this.mHeading);
			this.mHeaderPanel.Dock = System.Windows.Forms.DockStyle.Top;
			this.mHeaderPanel.Name = "mHeaderPanel";
			this.mHeaderPanel.Size = new System.Drawing.Size(520, 56);
			// mHeading
			this.mHeading.AutoSize = true;
			this.mHeading.Font = new System.Drawing.Font(System.Drawing.SystemFonts.DefaultFont, System.Drawing.FontStyle.Bold);
			this.mHeading.Location = new System.Drawing.Point(12, 10);
			this.mHeading.Name = "mHeading";
			// mSubheading
			this.mSubheading.AutoSize = true;
			this.mSubheading.Location = new System.Drawing.Point(24, 32);
			this.mSubheading.Name = "mSubheading";
			// mPagePanel
			this.mPagePanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.mPagePanel.Name = "mPagePanel";
			this.mPagePanel.Padding = new System.Windows.Forms.Padding(4);
			// mButtonPanel
			this.mButtonPanel.Controls.Add(this.mShowCheckBox);
			this.mButtonPanel.Controls.Add(this.mBack);
			this.mButtonPanel.Controls.Add(this.mNext);
			this.mButtonPanel.Controls.Add(this.mFinish);
			this.mButtonPanel.Controls.Add(this.mCancel);
			this.mButtonPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.mButtonPanel.Name = "mButtonPanel";
			this.mButtonPanel.Size = new System.Drawing.Size(520, 44);
			// mShowCheckBox
			this.mShowCheckBox.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.mShowCheckBox.AutoSize = true;
			this.mShowCheckBox.Location = new System.Drawing.Point(12, 14);
			this.mShowCheckBox.Name = "mShowCheckBox";
			this.mShowCheckBox.Text = "Show at startup";
			// mBack
			this.mBack.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.mBack.Location = new System.Drawing.Point(172, 10);
			this.mBack.Name = "mBack";
			this.mBack.Size = new System.Drawing.Size(80, 23);
			this.mBack.TabIndex = 1;
			this.mBack.Text = "< Back";
			// mNext
			this.mNext.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.mNext.Location = new System.Drawing.Point(256, 10);
			this.mNext.Name = "mNext";
			this.mNext.Size = new System.Drawing.Size(80, 23);
			this.mNext.TabIndex = 2;
			this.mNext.Text = "Next >";
			// mFinish
			this.mFinish.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.mFinish.Location = new System.Drawing.Point(344, 10);
			this.mFinish.Name = "mFinish";
			this.mFinish.Size = new System.Drawing.Size(80, 23);
			this.mFinish.TabIndex = 3;
			this.mFinish.Text = "Finish";
			// mCancel
			this.mCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.mCancel.Location = new System.Drawing.Point(428, 10);
			this.mCancel.Name = "mCancel";
			this.mCancel.Size = new System.Drawing.Size(80, 23);
			this.mCancel.TabIndex = 4;
			this.mCancel.Text = "Cancel";
			// WizardDialog
			this.AcceptButton = this.mFinish;
			this.CancelButton = this.mCancel;
			this.ClientSize = new System.Drawing.Size(520, 400);
			this.Controls.Add(this.mPagePanel);
			this.Controls.Add(this.mButtonPanel);
			this.Controls.Add(this.mHeaderPanel);
			this.MinimizeBox = false;
			this.Name = "WizardDialog";
			this.Text = "Wizard";
			this.mHeaderPanel.ResumeLayout(false);
			this.mHeaderPanel.PerformLayout();
			this.mButtonPanel.ResumeLayout(false);
			this.mButtonPanel.PerformLayout();
			this.ResumeLayout(false);
		}
	}
}
