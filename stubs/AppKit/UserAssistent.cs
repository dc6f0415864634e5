// Stand-in for TELTATRO.AppKit: UserAssistent (message boxes owned by the active dialog, raised on the UI thread
// even when called from a background task), PathValidator, and Registry (named values kept for the user between
// runs, in a file under the user's application-data folder).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace TELTATRO.AppKit
{
	public class UserAssistent
	{
		string mMessage = "";

		internal Dialog Owner { get; set; }

		public void Format(string format, params object[] args)
		{
			mMessage = args == null || args.Length == 0 ? format : string.Format(format, args);
		}

		public void ConfirmOK()
		{
			Show("Information", mMessage, false);
		}

		public bool ConfirmOKCancel(string message)
		{
			mMessage = message;
			return Show("Confirm", message, true) == DialogResult.OK;
		}

		public void ReportException(string message)
		{
			mMessage = message;
			Show("Error", message, false);
		}

		DialogResult Show(string title, string message, bool withCancel)
		{
			Form owner = Owner?.TopLevelControl as Form;
			if (owner == null || !owner.IsHandleCreated || owner.IsDisposed)
				owner = Dialog.ActiveDialog;
			Func<DialogResult> show = () =>
			{
				using (var box = new UserAssistentBox(title, message, withCancel))
					return owner != null && owner.Visible ? box.ShowDialog(owner) : box.ShowDialog();
			};
			if (owner != null && owner.IsHandleCreated && owner.InvokeRequired)
				return (DialogResult)owner.Invoke(show);
			return show();
		}
	}

	// The message box of UserAssistent
	public class UserAssistentBox : Form
	{
		private Label mMessage;
		private Button mOK;
		private Button mCancel;

		public UserAssistentBox(string title, string message, bool withCancel)
		{
			InitializeComponent();
			Text = title;
			mMessage.Text = message ?? "";
			mCancel.Visible = withCancel;
			CancelButton = withCancel ? mCancel : mOK;
			Size text = TextRenderer.MeasureText(mMessage.Text, mMessage.Font, new Size(440, 0), TextFormatFlags.WordBreak);
			ClientSize = new Size(Math.Max(280, text.Width + 36), Math.Min(560, text.Height + 72));
		}

		public string Message => mMessage.Text;

		private void InitializeComponent()
		{
			this.mMessage = new System.Windows.Forms.Label();
			this.mOK = new System.Windows.Forms.Button();
			this.mCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// mMessage
			this.mMessage.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.mMessage.Location = new System.Drawing.Point(12, 12);
			this.mMessage.Name = "mMessage";
			this.mMessage.Size = new System.Drawing.Size(256, 40);
			// mOK
			this.mOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.mOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.mOK.Location = new System.Drawing.Point(108, 62);
			this.mOK.Name = "mOK";
			this.mOK.Size = new System.Drawing.Size(76, 23);
			this.mOK.TabIndex = 0;
			this.mOK.Text = "OK";
			// mCancel
			this.mCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.mCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.mCancel.Location = new System.Drawing.Point(192, 62);
			this.mCancel.Name = "mCancel";
			this.mCancel.Size = new System.Drawing.Size(76, 23);
			this.mCancel.TabIndex = 1;
			this.mCancel.Text = "Cancel";
			// UserAssistentBox
			this.AcceptButton = this.mOK;
			this.ClientSize = new System.Drawing.Size(280, 96);
			this.Controls.Add(this.mMessage);
			this.Controls.Add(this.mOK);
			this.Controls.Add(this.mCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "UserAssistentBox";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.ResumeLayout(false);
		}
	}

	public class PathValidator
	{
		readonly string mName;
		readonly bool mAllowEmpty;

		public PathValidator(string name, bool allowEmpty)
		{
			mName = name;
			mAllowEmpty = allowEmpty;
		}

		public bool CheckAbsolute { get; set; }
		public bool CheckExistFile { get; set; }
		public bool CheckExistFolder { get; set; }

		// Reports the first problem of the path to the user
		public bool TryValidateWithUI(string path)
		{
			string error = null;
			if (string.IsNullOrWhiteSpace(path))
				error = mAllowEmpty ? null : "{0}: no path is given.";
			else if (path.IndexOfAny(System.IO.Path.GetInvalidPathChars()) >= 0)
				error = "{0}: \"{1}\" is not a valid path.";
			else if (CheckAbsolute && !System.IO.Path.IsPathRooted(path))
				error = "{0}: \"{1}\" is not an absolute path.";
			else if (CheckExistFile && !File.Exists(path))
				error = "{0}: the file \"{1}\" does not exist.";
			else if (CheckExistFolder && !Directory.Exists(path))
				error = "{0}: the folder \"{1}\" does not exist.";
			if (error == null)
				return true;
			new UserAssistent().ReportException(string.Format(error, mName, path));
			return false;
		}
	}

	public static class Registry
	{
		static readonly object sLock = new object();

		static string FilePath => System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "TELTATRO", "registry.txt");

		public static string GetString(string name, string def)
		{
			lock (sLock)
				return Load().TryGetValue(name, out string value) ? value : def;
		}

		public static void Set(string name, object value)
		{
			lock (sLock)
			{
				Dictionary<string, string> values = Load();
				if (value == null)
					values.Remove(name);
				else
					values[name] = Convert.ToString(value, CultureInfo.InvariantCulture);
				try
				{
					Directory.CreateDirectory(System.IO.Path.GetDirectoryName(FilePath));
					File.WriteAllLines(FilePath, values.Select(v => Uri.EscapeDataString(v.Key) + "=" + Uri.EscapeDataString(v.Value)));
				}
				catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
				{
					// A profile that cannot be written just does not remember the value
				}
			}
		}

		static Dictionary<string, string> Load()
		{
			var values = new Dictionary<string, string>();
			if (File.Exists(FilePath))
				foreach (string line in File.ReadAllLines(FilePath))
				{
					int split = line.IndexOf('=');
					if (split > 0)
						values[Uri.UnescapeDataString(line.Substring(0, split))] = Uri.UnescapeDataString(line.Substring(split + 1));
				}
			return values;
		}
	}
}
