// Stand-in for TELTATRO.XmlConditionsUserInterfaceKit: ConditionTagTableWrapper, the control holding a
// ConditionTagTable (Inner). Value is its expression; the dialog framework's "sync" binding reads and writes
// Value and listens to ValueChanged.
using System;
using System.Windows.Forms;
using TELTATRO.CoreKit;

namespace TELTATRO.XmlConditionsUserInterfaceKit
{
	public class ConditionTagTableWrapper : UserControl
	{
		private ConditionTagTable mInner;
		private IConditionTagProvider mConditionTagProvider;
		private string mLastValue = "";
		private bool mReloading;

		public event EventHandler ValueChanged;

		public ConditionTagTableWrapper()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.mInner = new TELTATRO.XmlConditionsUserInterfaceKit.ConditionTagTable();
			this.SuspendLayout();
			// 
			// mInner
			// 
			this.mInner.Dock = System.Windows.Forms.DockStyle.Fill;
			this.mInner.Name = "mInner";
			this.mInner.TabIndex = 0;
			this.mInner.ExpressionChanged += new System.EventHandler(this.OnInnerExpressionChanged);
			// 
			// ConditionTagTableWrapper
			// 
			// (its own BindingContext: Mono creates one lazily on the first drop-down edit and rebinds the
			// table, which ends that edit at once)
			this.BindingContext = new System.Windows.Forms.BindingContext();
			this.Controls.Add(this.mInner);
			this.Name = "ConditionTagTableWrapper";
			this.ResumeLayout(false);
		}

		public ConditionTagTable Inner
		{
			get { return mInner; }
		}

		// Setting the provider reloads the rows and keeps the current expression
		public IConditionTagProvider ConditionTagProvider
		{
			get { return mConditionTagProvider; }
			set
			{
				string tExpression = mInner.GetExpression();
				mConditionTagProvider = value;
				mReloading = true;
				try
				{
					mInner.LoadTags(value?.GetConditionTags());
					mInner.SetExpression(tExpression);
				}
				finally
				{
					mReloading = false;
				}
				OnInnerExpressionChanged(this, EventArgs.Empty);
			}
		}

		public string Value
		{
			get { return mInner.GetExpression(); }
			set { mInner.SetExpression(value); }
		}

		private void OnInnerExpressionChanged(object sender, EventArgs e)
		{
			string tValue = mInner.GetExpression();
			if (mReloading || tValue == mLastValue)
				return;
			mLastValue = tValue;
			ValueChanged?.Invoke(this, EventArgs.Empty);
		}
	}
}
