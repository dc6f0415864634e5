// Stand-in for TELTATRO.AppKit's dialog framework: Dialog, a Form that binds controls named sync_attribute_X to its
// root dialog's PropertyBag, routes button clicks through virtual hooks, and runs an optional background task whose
// ExecContext writes to the dialog's output tab and progress bars.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using TELTATRO.CoreKit;

namespace TELTATRO.AppKit
{
	public static class DialogPropertyPath
	{
		public static char Delimiter => '_';
	}

	// The texts a list control offers
	public class DialogItemList : List<string>
	{
	}

	public static class ControlProperties
	{
		// A read-only text box with this property is still written back to the PropertyBag
		public static string alwaysSync => "alwaysSync";
	}

	public static class SharedStrings
	{
		public static string DialogOK => "OK";
		public static string DialogCancel => "Cancel";
	}

	public class Dialog : Form
	{
		const string SyncPrefix = "sync_";
		const string SyncProperty = "sync";
		static readonly List<Dialog> sRunning = new List<Dialog>();
		static readonly ConditionalWeakTable<Control, Dictionary<string, object>> sControlProperties = new ConditionalWeakTable<Control, Dictionary<string, object>>();

		internal WizardDialog mWizard;
		internal bool mClosing;
		PropertyBag mPropertyBag;
		DialogExecContext mExecContext;
		UserAssistent mUA;
		Url mTempUrl;
		Control mCaller;
		Thread mWorker;
		bool mInitializing;
		int mLoading;
		bool mCancelCloses;
		bool mAborted;
		readonly HashSet<Control> mWired = new HashSet<Control>();
		readonly object mProgressLock = new object();
		int mProgressValue;
		int mProgressMax;
		readonly Dictionary<ProgressBar, int[]> mPendingBars = new Dictionary<ProgressBar, int[]>();

		public Dialog()
		{
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
		}

		public ExecContext ExecContext => mExecContext ?? (mExecContext = new DialogExecContext(this));

		// A wizard's pages share the wizard's bag
		public PropertyBag PropertyBag
		{
			get { return mWizard != null ? mWizard.PropertyBag : mPropertyBag ?? (mPropertyBag = new PropertyBag(DialogPropertyPath.Delimiter)); }
			set { mPropertyBag = value; }
		}

		// The bag a root dialog saves its bound values into when accepted
		public PropertyBag AcceptPropertyBag { get; set; }
		public Dialog RootDialog => mWizard ?? this;
		public WizardDialog WizardDialog => mWizard;
		public string HelpSystemCSHID { get; set; }
		// No form designer preview exists in this host
		public bool PreviewMode => false;
		public UserAssistent UA => mUA ?? (mUA = new UserAssistent { Owner = this });
		public bool EnableBackgroundThread { get; set; }
		public bool Aborted => mAborted;
		public bool UserAborted { get; set; }
		public virtual IOutputControl OutputControl => null;
		public virtual ProgressBar ProgressBar => null;
		public virtual ProgressBar ProgressBar2 => null;
		public static string NoSelectionText => "no selection";
		public static string NoPreviewText => "no preview";
		public static string MissingFileText => "missing file";
		internal Control CallerControl => mCaller;
		internal virtual IEnumerable<Dialog> SubDialogs => Enumerable.Empty<Dialog>();
		internal static Dialog ActiveDialog { get { lock (sRunning) return sRunning.LastOrDefault(); } }

		// A temporary file the dialog owns: deleted when replaced or when the dialog is disposed
		public Url TempUrl
		{
			get { return mTempUrl; }
			set
			{
				if (mTempUrl != null && !mTempUrl.Equals(value))
					DeleteTempFile(mTempUrl);
				mTempUrl = value;
			}
		}

		// Hooks
		public virtual void InitLocalizedStrings() { }
		protected virtual void OnDialogInit(EventArgs e) => LoadControls(this);
		protected virtual void OnDialogVisible(EventArgs e) { }
		protected virtual void OnDialogActivated(EventArgs e) { }
		protected virtual void OnUpdateUI(Control c) { }
		protected virtual bool OnControlClicked(Control c) => false;
		protected virtual Task<bool> OnControlClickedAsync(Control c) => Task.FromResult(OnControlClicked(c));
		protected virtual void OnSelectedIndexChanged(Control c) { }
		protected virtual void OnValidateInput(CancelEventArgs e) { }
		protected virtual void OnDoBackgroundThreadTask(EventArgs e) { }
		protected virtual void OnBackgroundThreadFinished(EventArgs e) { }

		public virtual void OnFileSystemChangedOutside(FileSystemEventArgs e)
		{
			foreach (Dialog page in SubDialogs)
				page.OnFileSystemChangedOutside(e);
		}

		protected virtual void OnAcceptInput(EventArgs e)
		{
			if (RootDialog == this && AcceptPropertyBag != null)
				SaveToPropertyBag(AcceptPropertyBag);
		}

		// Entry points a wizard uses on its pages
		internal void InitPage() => OnDialogInit(EventArgs.Empty);
		internal void ActivatePage() => OnDialogActivated(EventArgs.Empty);
		internal void AcceptPage() => OnAcceptInput(EventArgs.Empty);

		internal bool ValidatePage()
		{
			var e = new CancelEventArgs();
			OnValidateInput(e);
			return !e.Cancel;
		}

		// Running
		public DialogResult Run(Control owner)
		{
			mCaller = owner;
			mClosing = false;
			InitLocalizedStrings();
			mInitializing = true;
			try
			{
				OnDialogInit(EventArgs.Empty);
			}
			finally
			{
				mInitializing = false;
			}
			WireTree(this, this);
			UpdateUITree(null);

			// Bound controls write to the bag as they change: a dialog that is not accepted puts the old values back
			PropertyBag bag = PropertyBag;
			Dictionary<string, object> saved = bag.Names.ToDictionary(name => name, name => bag[name]);
			Form ownerForm = owner?.TopLevelControl as Form ?? ActiveDialog;
			lock (sRunning)
				sRunning.Add(this);
			DialogResult result;
			try
			{
				result = ownerForm != null && ownerForm != this && ownerForm.Visible ? ShowDialog(ownerForm) : ShowDialog();
			}
			finally
			{
				lock (sRunning)
					sRunning.Remove(this);
			}
			if (result != DialogResult.OK)
				foreach (string name in bag.Names.ToList())
					bag[name] = saved.TryGetValue(name, out object value) ? value : null;
			return result;
		}

		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			if (mWizard != null)
				return;
			OnDialogVisible(e);
			foreach (Dialog page in SubDialogs)
				page.OnDialogVisible(e);
			if (EnableBackgroundThread)
			{
				mAborted = false;
				UserAborted = false;
				ExecContext.Aborted = false;
				mWorker = new Thread(RunBackgroundTask) { IsBackground = true, Name = "Dialog background task" };
				mWorker.Start();
			}
		}

		void RunBackgroundTask()
		{
			try
			{
				OnDoBackgroundThreadTask(EventArgs.Empty);
			}
			catch (Exception ex)
			{
				// After the user's cancel the task ends by the context's OperationCanceledException
				if (!mAborted)
				{
					ExecContext.LastException = ex;
					Log("Output", "Error: " + ex.Message);
				}
			}
			RunOnUi(() =>
			{
				mWorker = null;
				OnBackgroundThreadFinished(EventArgs.Empty);
			});
		}

		public void CloseDialog(DialogResult result)
		{
			if (mWizard != null)
			{
				mWizard.CloseDialog(result);
				return;
			}
			mClosing = true;
			DialogResult = result;
			if (!Modal && Visible)
				Close();
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			// Closing the window while the task runs aborts the task instead
			if (!mClosing && mWorker != null)
			{
				e.Cancel = true;
				Abort();
			}
			else
				mClosing = true;
			base.OnFormClosing(e);
		}

		void Abort()
		{
			mAborted = true;
			UserAborted = true;
			ExecContext.Aborted = true;
			EnableCancelButton(false);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && mTempUrl != null)
			{
				DeleteTempFile(mTempUrl);
				mTempUrl = null;
			}
			base.Dispose(disposing);
		}

		static void DeleteTempFile(Url url)
		{
			try
			{
				File.Delete(url.ToFileSystemPath());
			}
			catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is ArgumentException)
			{
			}
		}

		internal void RunOnUi(Action action)
		{
			if (IsDisposed)
				return;
			if (!InvokeRequired)
				action();
			else
			{
				try
				{
					BeginInvoke(action);
				}
				catch (InvalidOperationException)
				{
				}
			}
		}

		// Events of the controls
		static void WireTree(Control parent, Dialog owner)
		{
			if (owner.mWired.Add(parent))
			{
				parent.ControlAdded += (s, e) => WireTree(e.Control, e.Control as Dialog ?? owner);
				owner.WireControl(parent);
			}
			foreach (Control child in parent.Controls)
				WireTree(child, child as Dialog ?? owner);
		}

		void WireControl(Control c)
		{
			switch (c)
			{
				case Button button:
					// The dialog closes itself after routing the click: a designer DialogResult would close it first
					button.DialogResult = DialogResult.None;
					button.Click += OnButtonClick;
					break;
				case CheckBox check:
					check.CheckedChanged += (s, e) => OnValueChanged(check);
					break;
				case ComboBox combo:
					combo.TextChanged += (s, e) => OnValueChanged(combo);
					combo.SelectedIndexChanged += (s, e) => OnValueChanged(combo);
					break;
				case TextBoxBase text:
					text.TextChanged += (s, e) => OnValueChanged(text);
					break;
				case DataGridView grid:
					grid.SelectionChanged += (s, e) => OnSelectionChanged(grid);
					grid.CellValueChanged += (s, e) => OnValueChanged(grid);
					break;
				case ListBox list:
					list.SelectedIndexChanged += (s, e) => OnSelectionChanged(list);
					break;
				default:
					// Custom bound controls (e.g. a condition tag table) report through a ValueChanged event
					EventInfo valueChanged = c.GetType().GetEvent("ValueChanged");
					if (valueChanged != null && valueChanged.EventHandlerType == typeof(EventHandler))
						valueChanged.AddEventHandler(c, new EventHandler((s, e) => { if (GetBindingName(c) != null) OnValueChanged(c); }));
					break;
			}
		}

		bool EventsSuppressed => mLoading > 0 || mInitializing || RootDialog.mInitializing || IsDisposed;

		async void OnButtonClick(object sender, EventArgs e)
		{
			await HandleClickAsync((Control)sender);
		}

		internal virtual async Task HandleClickAsync(Control c)
		{
			if (await OnControlClickedAsync(c) || mClosing || IsDisposed)
				return;
			if (ReferenceEquals(c, AcceptButton))
			{
				if (!ValidatePage())
					return;
				OnAcceptInput(EventArgs.Empty);
				CloseDialog(DialogResult.OK);
			}
			else if (ReferenceEquals(c, CancelButton))
			{
				if (mWorker != null && !mCancelCloses)
					Abort();
				else
					CloseDialog(DialogResult.Cancel);
			}
		}

		void OnValueChanged(Control c)
		{
			if (EventsSuppressed)
				return;
			string name = GetBindingName(c);
			if (name != null && IsWriteBack(c))
				RootDialog.PropertyBag[name] = ReadControl(c);
			OnUpdateUI(c);
		}

		void OnSelectionChanged(Control c)
		{
			if (EventsSuppressed)
				return;
			OnSelectedIndexChanged(c);
			OnUpdateUI(c);
		}

		// Bound controls
		static object GetControlProperty(Control c, string name)
		{
			return sControlProperties.TryGetValue(c, out Dictionary<string, object> properties) && properties.TryGetValue(name, out object value) ? value : null;
		}

		static string GetBindingName(Control c)
		{
			return GetControlProperty(c, SyncProperty) as string ?? (c.Name != null && c.Name.StartsWith(SyncPrefix) ? c.Name.Substring(SyncPrefix.Length) : null);
		}

		static bool IsWriteBack(Control c)
		{
			return !(c is TextBoxBase text && text.ReadOnly) || Value.GetBooleanValue(GetControlProperty(c, ControlProperties.alwaysSync), false);
		}

		static object ReadControl(Control c)
		{
			switch (c)
			{
				case CheckBox check: return check.Checked;
				case TextBoxBase _:
				case ComboBox _: return c.Text;
			}
			PropertyInfo property = c.GetType().GetProperty("Value");
			return property != null && property.CanRead ? property.GetValue(c) : c.Text;
		}

		static void WriteControl(Control c, object value)
		{
			switch (c)
			{
				case CheckBox check: check.Checked = Value.GetBooleanValue(value, false); return;
				case TextBoxBase _:
				case ComboBox _: c.Text = Convert.ToString(value); return;
			}
			PropertyInfo property = c.GetType().GetProperty("Value");
			if (property != null && property.CanWrite && property.PropertyType == typeof(string))
				property.SetValue(c, Convert.ToString(value));
			else if (property != null && property.CanWrite && property.PropertyType.IsInstanceOfType(value))
				property.SetValue(c, value);
			else
				c.Text = Convert.ToString(value);
		}

		void LoadControl(Control c)
		{
			string name = GetBindingName(c);
			object value = name == null ? null : RootDialog.PropertyBag[name];
			if (value == null)
				return;
			mLoading++;
			try
			{
				WriteControl(c, value);
			}
			finally
			{
				mLoading--;
			}
		}

		void LoadControls(Control parent)
		{
			foreach (Control child in parent.Controls)
			{
				if (child is Dialog)
					continue;
				LoadControl(child);
				LoadControls(child);
			}
		}

		public void SaveToPropertyBag(PropertyBag bag)
		{
			SaveControls(this, bag);
		}

		static void SaveControls(Control parent, PropertyBag bag)
		{
			foreach (Control child in parent.Controls)
			{
				string name = GetBindingName(child);
				if (name != null && IsWriteBack(child))
					bag[name] = ReadControl(child);
				SaveControls(child, bag);
			}
		}

		public void SetControlProperty(Control c, string name, object value)
		{
			sControlProperties.GetOrCreateValue(c)[name] = value;
			if (name == SyncProperty)
				LoadControl(c);
		}

		public string GetControlString(Control c) => c is ButtonBase ? c.Text : Convert.ToString(ReadControl(c));

		public void SetControl(Control c, object value) => WriteControl(c, value);

		// Stores the control's value (or the given one) as a user change would, and updates the UI
		public void RunOperation(Control c, object value = null)
		{
			string name = GetBindingName(c);
			if (name != null)
				RootDialog.PropertyBag[name] = value ?? ReadControl(c);
			OnUpdateUI(c);
		}

		// UI helpers
		public void UpdateUI() => OnUpdateUI(null);

		public void UpdateUITree(Control c)
		{
			OnUpdateUI(c);
			foreach (Dialog page in SubDialogs)
				page.OnUpdateUI(c);
		}

		public ProjectEditor FindCallerEditor() => Application.Shared?.PrimaryEditor;

		public void EnableOkButton(bool enable)
		{
			if (AcceptButton is Control ok)
				ok.Enabled = enable;
			else
				mWizard?.EnableOkButton(enable);
		}

		public void EnableCancelButton(bool enable)
		{
			if (CancelButton is Control cancel)
				cancel.Enabled = enable;
			else
				mWizard?.EnableCancelButton(enable);
		}

		public void MakeCancelButtonCloseButton()
		{
			mCancelCloses = true;
			if (CancelButton is Control cancel)
			{
				cancel.Text = "Close";
				cancel.Enabled = true;
			}
		}

		public void SetProgress(int value, int max)
		{
			lock (mProgressLock)
			{
				mProgressValue = value;
				mProgressMax = max;
			}
			SetBar(ProgressBar, value, max);
		}

		public void SetProgress2(int value, int max) => SetBar(ProgressBar2, value, max);

		internal void IncrementProgress(int delta)
		{
			int value, max;
			lock (mProgressLock)
			{
				value = mProgressValue += delta;
				max = mProgressMax;
			}
			SetBar(ProgressBar, value, max);
		}

		// A worker's updates are coalesced: one pending update per bar showing the latest values, so that a fast job
		// does not flood the UI thread (which then could neither paint nor take the Cancel click)
		void SetBar(ProgressBar bar, int value, int max)
		{
			if (bar == null)
				return;
			lock (mPendingBars)
			{
				bool posted = mPendingBars.ContainsKey(bar);
				mPendingBars[bar] = new[] { value, max };
				if (posted)
					return;
			}
			RunOnUi(() =>
			{
				int[] latest;
				lock (mPendingBars)
				{
					latest = mPendingBars[bar];
					mPendingBars.Remove(bar);
				}
				bar.Maximum = Math.Max(0, latest[1]);
				bar.Value = Math.Max(0, Math.Min(latest[0], bar.Maximum));
			});
		}

		public void Log(string tab, string text)
		{
			IOutputControl output = OutputControl;
			if (output == null)
				Console.WriteLine(text);
			else
				RunOnUi(() => output.Log(tab, text));
		}

		public void SafeFocus(Control c)
		{
			if (c == null || c.IsDisposed)
				return;
			if (c.CanFocus)
				c.Focus();
			else if (c.FindForm() is Form form && form != c)
				form.ActiveControl = c;
		}

		public void ShowValidationError(Control c)
		{
			SafeFocus(c);
			if (c is TextBoxBase text)
				text.SelectAll();
			else if (c is ComboBox combo && combo.DropDownStyle != ComboBoxStyle.DropDownList)
				combo.SelectAll();
		}

		public bool ValidateExistingFile(Control c, string name)
		{
			string path = GetControlString(c)?.Trim();
			if (!string.IsNullOrEmpty(path) && File.Exists(path))
				return true;
			UA.ReportException(string.IsNullOrEmpty(path) ? name + ": no file is given." : string.Format("{0}: the file \"{1}\" does not exist.", name, path));
			ShowValidationError(c);
			return false;
		}

		public void AddFilterPattern(FileDialog dialog, string name, string patterns)
		{
			dialog.Filter = (string.IsNullOrEmpty(dialog.Filter) ? "" : dialog.Filter + "|") + name + "|" + patterns;
		}

		public void AddList(Control c, DialogItemList items, bool clear) => FillList(c, items, clear);
		public void AddList(Control c, StringList items, bool clear) => FillList(c, items, clear);

		static void FillList(Control c, List<string> items, bool clear)
		{
			switch (c)
			{
				case ComboBox combo:
					string text = combo.Text;
					if (clear)
						combo.Items.Clear();
					combo.Items.AddRange(items.Cast<object>().ToArray());
					if (combo.DropDownStyle != ComboBoxStyle.DropDownList)
						combo.Text = text;
					break;
				case TextBox box:
					// A text box offers the list as completions
					if (clear)
						box.AutoCompleteCustomSource.Clear();
					box.AutoCompleteCustomSource.AddRange(items.ToArray());
					box.AutoCompleteSource = AutoCompleteSource.CustomSource;
					box.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
					break;
			}
		}

		// Called as AddRow(table), AddRow(table, firstCell) and AddRow(table, values)
		public DataGridViewRow AddRow(DataGridView table, params object[] values)
		{
			int index = values == null || values.Length == 0 ? table.Rows.Add() : table.Rows.Add(values);
			return table.Rows[index];
		}

		public void SelectItemAt(Control c, int index)
		{
			switch (c)
			{
				case DataGridView grid when index >= 0 && index < grid.Rows.Count:
					DataGridViewRow row = grid.Rows[index];
					DataGridViewCell cell = row.Cells.Cast<DataGridViewCell>().FirstOrDefault(x => x.Visible);
					grid.ClearSelection();
					if (cell != null)
						grid.CurrentCell = cell;
					row.Selected = true;
					break;
				case ListBox list:
					list.SelectedIndex = index;
					break;
				case ComboBox combo:
					combo.SelectedIndex = index;
					break;
			}
		}

		// Bound to a grid's CellDoubleClick: a double click on a row acts as the OK button
		public void AcceptOnDoubleClick(object sender, EventArgs e)
		{
			if (e is DataGridViewCellEventArgs cellEvent && cellEvent.RowIndex < 0)
				return;
			if (AcceptButton is Control ok && ok.Enabled)
				OnButtonClick(ok, e);
		}

		// Puts both controls side by side into a vertical SplitContainer where they are now
		public void WrapInVerticalSplitter(Control left, Control right)
		{
			Control parent = left.Parent;
			Rectangle bounds = Rectangle.Union(left.Bounds, right.Bounds);
			int leftWidth = left.Width;
			var splitter = new SplitContainer();
			splitter.Name = left.Name + "Splitter";
			splitter.Orientation = Orientation.Vertical;
			splitter.Bounds = bounds;
			splitter.Anchor = left.Anchor;
			splitter.Dock = left.Dock;
			splitter.TabIndex = left.TabIndex;
			int index = parent.Controls.GetChildIndex(left);
			parent.Controls.Add(splitter);
			parent.Controls.SetChildIndex(splitter, index);
			left.Dock = DockStyle.Fill;
			right.Dock = DockStyle.Fill;
			splitter.Panel1.Controls.Add(left);
			splitter.Panel2.Controls.Add(right);
			int maxDistance = bounds.Width - splitter.SplitterWidth - splitter.Panel2MinSize;
			splitter.SplitterDistance = Math.Max(splitter.Panel1MinSize, Math.Min(leftWidth, maxDistance));
		}
	}

	// The context of a dialog's job: its log lines go to the Output tab, its progress to the progress bars
	class DialogExecContext : ExecContext
	{
		readonly Dialog mDialog;

		public DialogExecContext(Dialog dialog)
		{
			mDialog = dialog;
		}

		protected override void Write(string line)
		{
			if (mDialog.OutputControl == null)
				base.Write(line);
			else
				mDialog.Log("Output", line);
		}

		protected override void OnProgressChanged()
		{
			mDialog.SetProgress(Progress, ProgressMax);
			mDialog.SetProgress2(Progress2, Progress2Max);
		}
	}
}
