// Stand-in for TELTATRO.FileBrowserKit: DeleteProgressDialog, which deletes files on a worker thread with a
// progress bar and closes itself with OK when done.
using System;
using TELTATRO.AppKit;
using TELTATRO.CoreKit;
using TELTATRO.ReplicatedFileSystemKit;

namespace TELTATRO.FileBrowserKit
{
	public class DeleteProgressDialog : ThreadProgressDialog
	{
		public DeleteProgressDialog()
		{
			DelayVisibility = false;
			AutoIncrement = false;
			Text = "Deleting Files";
		}

		public UrlList SourceUrls { get; set; }
		public RfsNativeFileSystem Rfs { get; set; }
		// There is no recycle bin in this host: files are always deleted
		public bool Recycle { get; set; }

		protected override void OnDoBackgroundThreadTask(EventArgs e)
		{
			UrlList urls = SourceUrls ?? new UrlList();
			SetProgress(0, urls.Count);
			foreach (IUrl url in urls)
			{
				StatusText = "Deleting " + url.Name + "...";
				FileSystem.Shared.DeleteFile(url);
				IncProgress(1);
			}
		}
	}
}
