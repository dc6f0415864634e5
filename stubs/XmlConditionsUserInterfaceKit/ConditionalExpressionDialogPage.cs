// Stand-in for TELTATRO.XmlConditionsUserInterfaceKit: ConditionalExpressionDialogPage, the dialog in which
// the author picks the condition tags to include or exclude. The table is bound ("sync") to the
// attribute_ConditionTagExpression entry of the dialog's PropertyBag.
using System;
using System.Windows.Forms;
using TELTATRO.AppKit;
using TELTATRO.CoreKit;

namespace TELTATRO.XmlConditionsUserInterfaceKit
{
	public class ConditionalExpressionDialogPage : Dialog
	{
		private const string ExpressionProperty = "attribute_ConditionTagExpression";

		private ConditionTagTableWrapper mTable;
		private ExpressionDualDisplayPanel mDisplayPanel;
		private Button mOK;
		private Button mCancel;

		public ConditionalExpressionDialogPage()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.mTable = new TELTATRO.XmlConditionsUserInterfaceKit.ConditionTagTableWrapper();
			this.mDisplayPanel = new TELTATRO.XmlConditionsUserInterfaceKit.ExpressionDualDisplayPanel();
			this.mOK = new System.Windows.Forms.Button();
			this.mCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// mTable
			// 
			this.mTable.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.mTable.Location = new System.Drawing.Point(12, 12);
			this.mTable.Name = "mTable";
			this.mTable.Size = new System.Drawing.Size(410, 276);
			this.mTable.TabIndex = 0;
			this.mTable.ValueChanged += new System.EventHandler(this.OnTableValueChanged);
			// 
			// mDisplayPanel
			// 
			this.mDisplayPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.mDisplayPanel.AutoScroll = true;
			this.mDisplayPanel.BackColor = System.Drawing.Color.White;
			this.mDisplayPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.mDisplayPanel.Location = new System.Drawing.Point(12, 296);
			this.mDisplayPanel.Name = "mDisplayPanel";
			this.mDisplayPanel.Size = new System.Drawing.Size(410, 90);
			this.mDisplayPanel.TabIndex = 1;
			// 
			// mOK
			// 
			this.mOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.mOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.mOK.Location = new System.Drawing.Point(228, 396);
			this.mOK.Name = "mOK";
			this.mOK.Size = new System.Drawing.Size(94, 23);
			this.mOK.TabIndex = 2;
			this.mOK.Text = "OK";
			// 
			// mCancel
			// 
			this.mCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.mCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.mCancel.Location = new System.Drawing.Point(328, 396);
			this.mCancel.Name = "mCancel";
			this.mCancel.Size = new System.Drawing.Size(94, 23);
			this.mCancel.TabIndex = 3;
			this.mCancel.Text = "Cancel";
			// 
			// ConditionalExpressionDialogPage
			// 
			this.AcceptButton = this.mOK;
			this.CancelButton = this.mCancel;
			this.ClientSize = new System.Drawing.Size(434, 429);
			this.Controls.Add(this.mTable);
			this.Controls.Add(this.mDisplayPanel);
			this.Controls.Add(this.mOK);
			this.Controls.Add(this.mCancel);
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(450, 400);
			this.Name = "ConditionalExpressionDialogPage";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.Text = "Condition Tag Expression";
			this.ResumeLayout(false);
		}

		public bool ShowResponsiveUI { get; set; }

		public IConditionTagProvider Provider
		{
			get { return mTable.ConditionTagProvider; }
			set
			{
				mTable.ConditionTagProvider = value;
				mDisplayPanel.ConditionTagProvider = value;
			}
		}

		public string Expression
		{
			get { return mTable.Value; }
		}

		// The real page words its texts for a target or a source project; the stand-in has one form
		public void ConfigureForTarget(bool forTarget, bool forImport)
		{
		}

		public override void InitLocalizedStrings()
		{
			base.InitLocalizedStrings();
			mOK.Text = SharedStrings.DialogOK;
			mCancel.Text = SharedStrings.DialogCancel;
			Text = "Condition Tag Expression";
		}

		protected override void OnDialogInit(EventArgs e)
		{
			base.OnDialogInit(e);
			SetControlProperty(mTable, "sync", ExpressionProperty);
			mDisplayPanel.ExpressionString = mTable.Value;
		}

		protected override void OnAcceptInput(EventArgs e)
		{
			mTable.Inner.EndEdit();
			base.OnAcceptInput(e);
		}

		protected override void OnUpdateUI(Control c)
		{
			mDisplayPanel.ExpressionString = mTable.Value;
			base.OnUpdateUI(c);
		}

		private void OnTableValueChanged(object sender, EventArgs e)
		{
			mDisplayPanel.ExpressionString = mTable.Value;
		}
	}
}
