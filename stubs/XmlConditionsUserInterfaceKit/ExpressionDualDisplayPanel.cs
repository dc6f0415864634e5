// Stand-in for TELTATRO.XmlConditionsUserInterfaceKit: ExpressionDualDisplayPanel, which shows a condition
// expression; here as the plain text in a label.
using System.Windows.Forms;
using TELTATRO.CoreKit;

namespace TELTATRO.XmlConditionsUserInterfaceKit
{
	public class ExpressionDualDisplayPanel : Panel
	{
		private Label mLabel;
		private string mExpressionString;

		public ExpressionDualDisplayPanel()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.mLabel = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// mLabel
			// 
			this.mLabel.AutoSize = true;
			this.mLabel.Location = new System.Drawing.Point(3, 3);
			this.mLabel.Name = "mLabel";
			this.mLabel.TabIndex = 0;
			// 
			// ExpressionDualDisplayPanel
			// 
			this.Controls.Add(this.mLabel);
			this.ResumeLayout(false);
		}

		public IConditionTagProvider ConditionTagProvider { get; set; }

		public string ExpressionString
		{
			get { return mExpressionString; }
			set
			{
				mExpressionString = value;
				mLabel.Text = value ?? "";
			}
		}
	}
}
