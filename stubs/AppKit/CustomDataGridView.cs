// Stand-in for TELTATRO.AppKit: CustomDataGridView, a DataGridView with the product's designer properties
// (kept, not acted on) and its column and check-box helpers.
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace TELTATRO.AppKit
{
	public class CustomDataGridView : DataGridView
	{
		public CustomDataGridView()
		{
			CurrentCellDirtyStateChanged += OnCheckBoxChanged;
			CellContentClick += OnCheckBoxChanged;
			KeyUp += OnCheckBoxChanged;
		}

		// Designer properties
		public bool AutoSelectOnRightClick { get; set; }
		public Color BorderColor { get; set; }
		public bool SyncXml { get; set; }
		public string SyncXmlChild { get; set; }
		public string SyncXmlRoot { get; set; }
		public bool RemoveSelectedRowsOnDelete { get; set; }
		public bool DisplayRowIndeces { get; set; }
		public bool HandleClipboardCommands { get; set; }
		public string ListValueColumn { get; set; }
		public bool RemoveRowsOnDelete { get; set; }
		public StringFormat RowIndexFormat { get; set; }
		public int RowIndexFormatRightMargin { get; set; }
		public bool SupportsFind { get; set; }
		public bool SupportsReplace { get; set; }
		public bool SyncXmlFromChildValues { get; set; }
		public bool WithinInit { get; set; }
		public bool AutoPatchHeaderCellsWithNonBreakingSpaces { get; set; }
		public bool AutoCommitCheckBoxes { get; set; }
		public bool AutoSaveSettings { get; set; }
		public int InLoadValue { get; set; }
		public int KeySearchColumnIndex { get; set; }
		public string Language { get; set; }
		public bool SaveColumnOrder { get; set; }
		public bool SaveUniqueColumnOrder { get; set; }
		public bool ShowColumnHeaderContextMenu { get; set; }
		public bool UpdateSelectedCheckBoxesInBulk { get; set; }

		public DataGridViewCheckBoxColumn AddStandardCheckboxColumn(string name, string header, bool readOnly)
		{
			DataGridViewCheckBoxColumn tColumn = new DataGridViewCheckBoxColumn();
			tColumn.Name = name;
			tColumn.HeaderText = header;
			tColumn.ReadOnly = readOnly;
			Columns.Add(tColumn);
			return tColumn;
		}

		public DataGridViewTextBoxColumn AddStandardTextColumn(string name, string header, bool readOnly = true)
		{
			DataGridViewTextBoxColumn tColumn = new DataGridViewTextBoxColumn();
			tColumn.Name = name;
			tColumn.HeaderText = header;
			tColumn.ReadOnly = readOnly;
			tColumn.SortMode = DataGridViewColumnSortMode.Automatic;
			Columns.Add(tColumn);
			return tColumn;
		}

		// An empty column taking the width that is left
		public DataGridViewTextBoxColumn AddFillerColumn()
		{
			DataGridViewTextBoxColumn tColumn = new DataGridViewTextBoxColumn();
			tColumn.Name = "Filler";
			tColumn.HeaderText = "";
			tColumn.ReadOnly = true;
			tColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
			tColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			Columns.Add(tColumn);
			return tColumn;
		}

		public void CheckAllRows(string column, bool check)
		{
			EndEdit();
			foreach (DataGridViewRow tRow in Rows)
			{
				if (!tRow.IsNewRow)
					tRow.Cells[column].Value = check;
			}
		}

		public IEnumerable<DataGridViewRow> GetCheckedRows(string column)
		{
			return CollectRows(column, true);
		}

		public IEnumerable<DataGridViewRow> GetUncheckedRows(string column)
		{
			return CollectRows(column, false);
		}

		public void RemoveSelectedRows()
		{
			EndEdit();
			List<DataGridViewRow> tRows = new List<DataGridViewRow>();
			foreach (DataGridViewCell tCell in SelectedCells)
			{
				if (!tCell.OwningRow.IsNewRow && !tRows.Contains(tCell.OwningRow))
					tRows.Add(tCell.OwningRow);
			}
			foreach (DataGridViewRow tRow in tRows)
				Rows.Remove(tRow);
		}

		private List<DataGridViewRow> CollectRows(string column, bool isChecked)
		{
			if (IsCurrentCellDirty || IsCurrentCellInEditMode)
				CommitEdit(DataGridViewDataErrorContexts.Commit);
			List<DataGridViewRow> tRows = new List<DataGridViewRow>();
			foreach (DataGridViewRow tRow in Rows)
			{
				if (!tRow.IsNewRow && (tRow.Cells[column].Value as bool? ?? false) == isChecked)
					tRows.Add(tRow);
			}
			return tRows;
		}

		// A check-box click or space is committed at once, so its value reads back without leaving the cell.
		// (Mono toggles check boxes without raising CurrentCellDirtyStateChanged, hence the click and key.)
		private void OnCheckBoxChanged(object sender, System.EventArgs e)
		{
			if (CurrentCell is DataGridViewCheckBoxCell && (IsCurrentCellDirty || IsCurrentCellInEditMode))
				CommitEdit(DataGridViewDataErrorContexts.Commit);
		}
	}
}
