// Stand-in for TELTATRO.XmlConditionsUserInterfaceKit: ConditionTagTable, the grid of condition tags ("Set.Tag",
// column "Tag") with their condition ("", include or exclude, column "Condition"). Its expression uses the
// syntax of TELTATRO.XmlConditionsKit.ConditionApplyer; tags match ignoring case, as there.
using System;
using System.Linq;
using System.Windows.Forms;
using TELTATRO.CoreKit;
using TELTATRO.XmlConditionsKit;

namespace TELTATRO.XmlConditionsUserInterfaceKit
{
	public class ConditionTagTable : DataGridView
	{
		private const string Include = "include";
		private const string Exclude = "exclude";

		private DataGridViewTextBoxColumn mTagColumn;
		private DataGridViewComboBoxColumn mConditionColumn;
		private int mBulk;

		// Raised once per change of the expression (not per cell during SetExpression)
		internal event EventHandler ExpressionChanged;

		public ConditionTagTable()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.mTagColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.mConditionColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
			// 
			// mTagColumn
			// 
			this.mTagColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.mTagColumn.HeaderText = "Condition Tag";
			this.mTagColumn.Name = "Tag";
			this.mTagColumn.ReadOnly = true;
			// 
			// mConditionColumn
			// 
			this.mConditionColumn.HeaderText = "Condition";
			this.mConditionColumn.Items.AddRange(new object[] { "", Include, Exclude });
			this.mConditionColumn.Name = "Condition";
			this.mConditionColumn.Width = 100;
			// 
			// ConditionTagTable
			// 
			this.AllowUserToAddRows = false;
			this.AllowUserToDeleteRows = false;
			this.AllowUserToResizeRows = false;
			this.BackgroundColor = System.Drawing.Color.White;
			this.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { this.mTagColumn, this.mConditionColumn });
			this.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
			this.MultiSelect = false;
			this.RowHeadersVisible = false;
			this.CurrentCellDirtyStateChanged += new System.EventHandler(this.OnDirtyStateChanged);
			this.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.OnEditingControlShowing);
			this.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.OnConditionChanged);
		}

		public string GetExpression()
		{
			StringList tInclude = new StringList(',');
			StringList tExclude = new StringList(',');
			foreach (DataGridViewRow tRow in Rows)
			{
				string tCondition = tRow.Cells["Condition"].Value as string;
				if (tCondition == Include)
					tInclude.Add((string)tRow.Cells["Tag"].Value);
				else if (tCondition == Exclude)
					tExclude.Add((string)tRow.Cells["Tag"].Value);
			}
			return ConditionApplyer.Format(tInclude, tExclude);
		}

		// Sets every row's condition from the expression; a tag the rows lack gets a row of its own
		public void SetExpression(string expression)
		{
			StringList tInclude = new StringList(',');
			StringList tExclude = new StringList(',');
			ConditionApplyer.Parse(expression, tInclude, tExclude);
			ChangeRows(() =>
			{
				foreach (string tTag in tInclude)
					FindOrAddRow(tTag);
				foreach (string tTag in tExclude)
					FindOrAddRow(tTag);
				foreach (DataGridViewRow tRow in Rows)
				{
					string tTag = (string)tRow.Cells["Tag"].Value;
					tRow.Cells["Condition"].Value = tInclude.Contains(tTag, StringComparer.OrdinalIgnoreCase) ? Include
						: tExclude.Contains(tTag, StringComparer.OrdinalIgnoreCase) ? Exclude : "";
				}
			});
		}

		// One row per tag, with no condition
		internal void LoadTags(StringList tags)
		{
			ChangeRows(() =>
			{
				Rows.Clear();
				foreach (string tTag in tags ?? new StringList(','))
					FindOrAddRow(tTag);
			});
		}

		// Changes many rows and tells of the expression once
		private void ChangeRows(Action change)
		{
			EndEdit();
			mBulk++;
			try
			{
				change();
			}
			finally
			{
				mBulk--;
			}
			ExpressionChanged?.Invoke(this, EventArgs.Empty);
		}

		private DataGridViewRow FindOrAddRow(string tag)
		{
			foreach (DataGridViewRow tRow in Rows)
			{
				if (string.Equals((string)tRow.Cells["Tag"].Value, tag, StringComparison.OrdinalIgnoreCase))
					return tRow;
			}
			return Rows[Rows.Add(tag, "")];
		}

		// A pick in the condition list is committed at once, so the expression follows it
		private void OnDirtyStateChanged(object sender, EventArgs e)
		{
			if (IsCurrentCellDirty)
				CommitEdit(DataGridViewDataErrorContexts.Commit);
		}

		// Mono's drop-down edit does not mark the cell dirty: commit a pick from the list itself
		private void OnEditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
		{
			if (e.Control is ComboBox tCombo)
			{
				tCombo.SelectedIndexChanged -= OnEditingComboChanged;
				tCombo.SelectedIndexChanged += OnEditingComboChanged;
			}
		}

		private void OnEditingComboChanged(object sender, EventArgs e)
		{
			if (IsCurrentCellInEditMode && EditingControl == sender && !Equals(((ComboBox)sender).SelectedItem, CurrentCell.Value))
				CommitEdit(DataGridViewDataErrorContexts.Commit);
		}

		private void OnConditionChanged(object sender, DataGridViewCellEventArgs e)
		{
			if (mBulk == 0 && e.RowIndex >= 0 && e.ColumnIndex == mConditionColumn.Index)
				ExpressionChanged?.Invoke(this, EventArgs.Empty);
		}
	}
}
