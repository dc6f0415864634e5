// Stand-in for TELTATRO.CoreKit's URLs: file-system paths (absolute, or relative by their text) and the
// few non-file URLs (http:, mailto:) that links hold. Equality is by normalized full path; Tag is not part of it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace TELTATRO.CoreKit
{
	public enum UrlParseOptions
	{
		None = 0
	}

	public interface IUrl
	{
		string Name { get; }
		string Extension { get; }
		object Tag { get; set; }
		bool IsRelative { get; }
		bool IsLocalFile { get; }
		Url Clone();
		Url ToUrl();
		UrlList ToUrlList();
		Url ToAbsolute(IUrl baseFolder);
		IUrl ToRelative(IUrl baseFolder);
		IUrl ToFolder();
		IUrl ToPathOnly();
		IUrl AddFile(string name);
		IUrl AddFolder(string name);
		IUrl ToReplacedPrefix(IUrl from, IUrl to);
		bool IsPrefixOf(IUrl url);
		bool DoesFileExist();
		bool DoesExist();
		bool HasExtensionIn(StringList extensions);
		bool EqualsNormalizedPlain(IUrl url);
		string ToFileSystemPath();
		string ToUIString();
		string GetFileName();
		string GetFileNameAndExtension();
		DateTime GetLastWriteTime();
		DateTime TryGetLastWriteTime(bool throwOnError);
	}

	public class Url : IUrl
	{
		string mPath;
		bool mRelative;

		public Url(string path, UrlParseOptions options, UriKind kind)
		{
			path = path ?? "";
			if (path.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
				path = new Uri(path).LocalPath;
			mRelative = !System.IO.Path.IsPathRooted(path) && !HasScheme(path);
			mPath = IsLocal(path) ? Normalize(path, mRelative) : path;
		}

		public Url(IUrl folder, string relativePath)
			: this(System.IO.Path.Combine(folder.ToFileSystemPath(), relativePath), UrlParseOptions.None, UriKind.RelativeOrAbsolute)
		{
		}

		public static Url TryCreate(string text)
		{
			if (string.IsNullOrWhiteSpace(text) || text.IndexOfAny(System.IO.Path.GetInvalidPathChars()) >= 0)
				return null;
			return new Url(text, UrlParseOptions.None, UriKind.RelativeOrAbsolute);
		}

		public static Url GenerateTemporary(string extension)
		{
			return new Url(System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString("N") + "." + extension), UrlParseOptions.None, UriKind.Absolute);
		}

		static bool HasScheme(string path)
		{
			int colon = path.IndexOf(':');
			return colon > 1 && path.Substring(0, colon).All(char.IsLetter);
		}

		static bool IsLocal(string path)
		{
			return !HasScheme(path);
		}

		static string Normalize(string path, bool relative)
		{
			path = path.Replace('\\', '/');
			if (relative)
				return path;
			string full = System.IO.Path.GetFullPath(path);
			return full.Length > 1 ? full.TrimEnd('/') : full;
		}

		public object Tag { get; set; }
		public bool IsRelative => mRelative;
		public bool IsLocalFile => IsLocal(mPath);
		public string Name => System.IO.Path.GetFileName(PathOnly(mPath));

		public string Extension
		{
			get { return System.IO.Path.GetExtension(PathOnly(mPath)).TrimStart('.'); }
			set { mPath = System.IO.Path.ChangeExtension(mPath, value); }
		}

		static string PathOnly(string path)
		{
			int cut = path.IndexOfAny(new[] { '#', '?' });
			return cut >= 0 ? path.Substring(0, cut) : path;
		}

		Url Make(string path)
		{
			return new Url(path, UrlParseOptions.None, UriKind.RelativeOrAbsolute);
		}

		public Url Clone() => Make(mPath);
		public Url ToUrl() => this;
		public UrlList ToUrlList() => new UrlList { this };

		public Url ToAbsolute(IUrl baseFolder)
		{
			return mRelative ? Make(System.IO.Path.Combine(baseFolder.ToFileSystemPath(), mPath)) : Clone();
		}

		public IUrl ToRelative(IUrl baseFolder)
		{
			string root = baseFolder.ToFileSystemPath().TrimEnd('/') + "/";
			if (mRelative)
				return Clone();
			if (mPath == root.TrimEnd('/'))
				return Make("");
			if (!mPath.StartsWith(root, StringComparison.Ordinal))
				return Clone();
			return Make(mPath.Substring(root.Length));
		}

		public IUrl ToFolder() => Make(System.IO.Path.GetDirectoryName(PathOnly(mPath)) ?? "");
		public IUrl ToPathOnly() => Make(PathOnly(mPath));
		public IUrl AddFile(string name) => Make(System.IO.Path.Combine(mPath, name));
		public IUrl AddFolder(string name) => Make(System.IO.Path.Combine(mPath, name));
		public string ToFolderPath() => ToFolder().ToFileSystemPath();

		public IUrl ToReplacedPrefix(IUrl from, IUrl to)
		{
			string prefix = from.ToFileSystemPath();
			if (!from.IsPrefixOf(this))
				return Clone();
			return Make(to.ToFileSystemPath() + mPath.Substring(prefix.Length));
		}

		public bool IsPrefixOf(IUrl url)
		{
			string other = url.ToFileSystemPath();
			return other == mPath || other.StartsWith(mPath.TrimEnd('/') + "/", StringComparison.Ordinal);
		}

		public bool DoesFileExist() => IsLocalFile && File.Exists(PathOnly(mPath));
		public bool DoesExist() => DoesFileExist() || (IsLocalFile && Directory.Exists(PathOnly(mPath)));

		public bool HasExtensionIn(StringList extensions)
		{
			string ext = Extension;
			return extensions.Any(e => string.Equals(e, ext, StringComparison.OrdinalIgnoreCase));
		}

		public bool EqualsNormalizedPlain(IUrl url) => url != null && PathOnly(mPath) == PathOnly(url.ToFileSystemPath());
		public string ToFileSystemPath() => mPath;
		public string ToUIString() => mPath;
		public string GetFileName() => System.IO.Path.GetFileNameWithoutExtension(PathOnly(mPath));
		public string GetFileNameAndExtension() => Name;
		public DateTime GetLastWriteTime() => File.GetLastWriteTime(PathOnly(mPath));

		public DateTime TryGetLastWriteTime(bool throwOnError)
		{
			if (DoesFileExist() || throwOnError)
				return GetLastWriteTime();
			return DateTime.MinValue;
		}

		public override string ToString() => mPath;
		public override bool Equals(object obj) => obj is IUrl url && url.IsRelative == mRelative && url.ToFileSystemPath() == mPath;
		public override int GetHashCode() => mPath.GetHashCode();
	}

	public interface IUrlList
	{
		int Count { get; }
		IUrl this[int index] { get; }
	}

	public class UrlList : IUrlList, IEnumerable<IUrl>
	{
		readonly List<IUrl> mItems = new List<IUrl>();

		public UrlList()
		{
		}

		public UrlList(string text, char delimiter)
		{
			foreach (string part in (text ?? "").Split(delimiter))
				if (part.Trim().Length > 0)
					mItems.Add(new Url(part.Trim(), UrlParseOptions.None, UriKind.RelativeOrAbsolute));
		}

		public UrlList(IEnumerable<IUrl> urls)
		{
			mItems.AddRange(urls);
		}

		public int Count => mItems.Count;
		public IUrl this[int index] => mItems[index];
		public void Add(IUrl url) => mItems.Add(url);
		public void AddRange(UrlList urls) => mItems.AddRange(urls);
		public bool Remove(IUrl url) => mItems.Remove(url);
		public void Clear() => mItems.Clear();
		public int IndexOf(IUrl url) => mItems.IndexOf(url);
		public bool Contains(IUrl url) => mItems.Contains(url);

		public void AddUnique(IUrl url)
		{
			if (!Contains(url))
				Add(url);
		}

		public void AppendUnique(UrlList urls)
		{
			foreach (IUrl url in urls)
				AddUnique(url);
		}

		public StringList ToFileNameAndExtensionStringList() => new StringList('|', mItems.Select(u => u.GetFileNameAndExtension()));
		public StringList ToFileSystemPathStringList() => new StringList('|', mItems.Select(u => u.ToFileSystemPath()));
		public IUrl FindFileName(string name) => mItems.FirstOrDefault(u => u.GetFileNameAndExtension() == name);
		public IEnumerator<IUrl> GetEnumerator() => mItems.GetEnumerator();
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
		public override string ToString() => string.Join("|", mItems);
	}

	public class UrlTimeStamp
	{
		public UrlTimeStamp(IUrl url)
			: this(url, url.TryGetLastWriteTime(false))
		{
		}

		public UrlTimeStamp(IUrl url, DateTime timeStamp)
		{
			Url = url;
			TimeStamp = timeStamp;
		}

		public IUrl Url { get; }
		public DateTime TimeStamp { get; set; }
	}

	public class UrlTimeStampList : IEnumerable<UrlTimeStamp>
	{
		readonly List<UrlTimeStamp> mItems = new List<UrlTimeStamp>();

		public UrlTimeStampList()
		{
		}

		public UrlTimeStampList(UrlList urls)
		{
			foreach (IUrl url in urls)
				Add(new UrlTimeStamp(url));
		}

		public int Count => mItems.Count;
		public void Add(UrlTimeStamp stamp) => mItems.Add(stamp);
		public void AddRange(UrlTimeStampList stamps) => mItems.AddRange(stamps);
		public void Remove(IUrl url) => mItems.RemoveAll(s => s.Url.Equals(url));
		public UrlList ToUrlList() => new UrlList(mItems.Select(s => s.Url));

		// Adds the URL with its current time stamp, or refreshes the time stamp of the one already listed.
		public void AddUnique(IUrl url)
		{
			UrlTimeStamp stamp = mItems.FirstOrDefault(s => s.Url.Equals(url));
			if (stamp == null)
				Add(new UrlTimeStamp(url));
			else
				stamp.TimeStamp = url.TryGetLastWriteTime(false);
		}

		public IEnumerator<UrlTimeStamp> GetEnumerator() => mItems.GetEnumerator();
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
	}
}
