// Stand-in for TELTATRO.CoreKit's file system: file operations on local paths and the filtered file collection
// the importer uses. Filters are ';'-separated wildcard lists matched on file (or folder) names.
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace TELTATRO.CoreKit
{
	public enum FileTreeOperation
	{
		Recursive,
		FilesInDirectory
	}

	public enum HiddenAttributeOperation
	{
		Include,
		Skip
	}

	public class FileSystem
	{
		Regex mInclude, mExclude, mExclude2, mExcludeFolders;

		public static FileSystem Shared { get; } = new FileSystem();

		public UrlList ExcludeFolders { get; } = new UrlList();

		public void SetIncludeFilter(string patterns) => mInclude = ToRegex(patterns);
		public void SetExcludeFilter(string patterns) => mExclude = ToRegex(patterns);
		public void SetExcludeFilter2(string patterns) => mExclude2 = ToRegex(patterns);
		public void SetExcludeFoldersFilter(string patterns) => mExcludeFolders = ToRegex(patterns);

		static Regex ToRegex(string patterns)
		{
			var parts = (patterns ?? "").Split(';').Select(p => p.Trim()).Where(p => p.Length > 0)
				.Select(p => p == "*.*" ? ".*" : Regex.Escape(p).Replace(@"\*", ".*").Replace(@"\?", "."));
			return parts.Any() ? new Regex("^(" + string.Join("|", parts) + ")$", RegexOptions.IgnoreCase) : null;
		}

		// True when the file passes the include filter and none of the exclude filters.
		public bool Include(string path)
		{
			string name = System.IO.Path.GetFileName(path);
			return (mInclude == null || mInclude.IsMatch(name))
				&& (mExclude == null || !mExclude.IsMatch(name))
				&& (mExclude2 == null || !mExclude2.IsMatch(name));
		}

		bool IncludeFolder(string path)
		{
			var url = new Url(path, UrlParseOptions.None, UriKind.Absolute);
			return (mExcludeFolders == null || !mExcludeFolders.IsMatch(url.Name)) && !ExcludeFolders.Contains(url);
		}

		public void CollectFiles(IUrl folder, UrlList into)
		{
			string path = folder.ToFileSystemPath();
			if (!Directory.Exists(path) || !IncludeFolder(path))
				return;
			foreach (string file in Directory.GetFiles(path).OrderBy(f => f, StringComparer.Ordinal))
				if (Include(file))
					into.Add(new Url(file, UrlParseOptions.None, UriKind.Absolute));
			foreach (string sub in Directory.GetDirectories(path).OrderBy(f => f, StringComparer.Ordinal))
				CollectFiles(new Url(sub, UrlParseOptions.None, UriKind.Absolute), into);
		}

		public UrlList CollectFiles(IUrl folder, string patterns, FileTreeOperation operation = FileTreeOperation.Recursive, HiddenAttributeOperation hidden = HiddenAttributeOperation.Include)
		{
			var result = new UrlList();
			string path = folder.ToFileSystemPath();
			if (!Directory.Exists(path))
				return result;
			Regex filter = ToRegex(patterns);
			var option = operation == FileTreeOperation.FilesInDirectory ? SearchOption.TopDirectoryOnly : SearchOption.AllDirectories;
			foreach (string file in Directory.GetFiles(path, "*", option).OrderBy(f => f, StringComparer.Ordinal))
			{
				var info = new FileInfo(file);
				if (hidden == HiddenAttributeOperation.Skip && (info.Name.StartsWith(".") || info.Attributes.HasFlag(FileAttributes.Hidden)))
					continue;
				if (filter == null || filter.IsMatch(info.Name))
					result.Add(new Url(file, UrlParseOptions.None, UriKind.Absolute));
			}
			return result;
		}

		// Numbers the file name (name1.ext, name2.ext, ...) until no such file exists.
		public Url GenerateUniqueUrl(IUrl url)
		{
			IUrl folder = url.ToFolder();
			for (int i = 1; ; i++)
			{
				Url candidate = folder.AddFile(url.GetFileName() + i + (url.Extension.Length > 0 ? "." + url.Extension : "")).ToUrl();
				if (!candidate.DoesExist())
					return candidate;
			}
		}

		public void CopyFile(IUrl from, IUrl to)
		{
			Directory.CreateDirectory(System.IO.Path.GetDirectoryName(to.ToFileSystemPath()));
			File.Copy(from.ToFileSystemPath(), to.ToFileSystemPath(), true);
		}

		public void DeleteFile(IUrl url, bool ignoreErrors = false)
		{
			try
			{
				if (File.Exists(url.ToFileSystemPath()))
					File.Delete(url.ToFileSystemPath());
			}
			catch (Exception) when (ignoreErrors)
			{
			}
		}

		public bool DoesDirectoryExist(IUrl url) => Directory.Exists(url.ToFileSystemPath());
		public bool IsReadOnly(IUrl url) => File.Exists(url.ToFileSystemPath()) && File.GetAttributes(url.ToFileSystemPath()).HasFlag(FileAttributes.ReadOnly);

		public void SetReadOnly(IUrl url, bool readOnly)
		{
			var info = new FileInfo(url.ToFileSystemPath());
			if (info.Exists)
				info.IsReadOnly = readOnly;
		}

		public void SetLastWriteTime(IUrl url, DateTime time) => File.SetLastWriteTime(url.ToFileSystemPath(), time);

		public bool TryDeleteFolder(IUrl url)
		{
			try
			{
				if (Directory.Exists(url.ToFileSystemPath()))
					Directory.Delete(url.ToFileSystemPath(), true);
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		public IUrl GetFilePropertyFile(IUrl url) => new Url(url.ToFileSystemPath() + ".props", UrlParseOptions.None, UriKind.RelativeOrAbsolute);
	}
}
