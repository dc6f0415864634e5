// Stand-in for TELTATRO.AppKit: CustomWebBrowser. There is no browser engine under Mono: it shows the
// DocumentText it is given, or for Navigate the text of a local file (other files and URLs: their path),
// in a read-only text box.
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace TELTATRO.AppKit
{
	public class CustomWebBrowser : UserControl
	{
		private TextBox mText;
		private string mUrl = "about:blank";
		private string mDocumentText = "";
		private Color mBorderColor;

		public CustomWebBrowser()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.mText = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// mText
			// 
			this.mText.BackColor = System.Drawing.SystemColors.Window;
			this.mText.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.mText.Dock = System.Windows.Forms.DockStyle.Fill;
			this.mText.Multiline = true;
			this.mText.Name = "mText";
			this.mText.ReadOnly = true;
			this.mText.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.mText.TabIndex = 0;
			this.mText.WordWrap = false;
			// 
			// CustomWebBrowser
			// 
			this.Controls.Add(this.mText);
			this.Name = "CustomWebBrowser";
			this.ResumeLayout(false);
		}

		// The border is the control's own back colour, seen in its Padding around the text box
		public Color BorderColor
		{
			get { return mBorderColor; }
			set { mBorderColor = value; BackColor = value; }
		}

		public bool UseSystemThemeColors { get; set; }

		public string ShownText
		{
			get { return mText.Text; }
		}

		public string Url
		{
			get { return mUrl; }
			set
			{
				if (string.IsNullOrEmpty(value) || value == "about:blank")
					DocumentText = "";
				else
					Navigate(value);
			}
		}

		public string DocumentText
		{
			get { return mDocumentText; }
			set
			{
				mUrl = "about:blank";
				mDocumentText = value ?? "";
				mText.Text = mDocumentText;
			}
		}

		public void Navigate(string path)
		{
			mUrl = path;
			string tText = TryReadText(path);
			mDocumentText = tText ?? "";
			mText.Text = tText ?? path;
		}

		// The text of a local file, or null when it is no local file or holds binary data
		private static string TryReadText(string path)
		{
			try
			{
				Uri tUri;
				string tFile = Uri.TryCreate(path, UriKind.Absolute, out tUri) && tUri.IsFile ? tUri.LocalPath : path;
				if (!File.Exists(tFile))
					return null;
				string tText = File.ReadAllText(tFile);
				return tText.IndexOf('\0') >= 0 ? null : tText;
			}
			catch (Exception)
			{
				return null;
			}
		}
	}
}
