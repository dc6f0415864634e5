// Stand-in for TELTATRO.CatapultProjectKit's project: a folder holding <name>.flprj (XML root CatapultProject),
// Content/, Project/ (Users, Reports, Imports, ConditionTagSets) and LinkedProjects/.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using TELTATRO.AppKit;
using TELTATRO.CoreKit;

namespace TELTATRO.CatapultProjectKit
{
	public class CatapultProject : IConditionTagProvider
	{
		public static string ProjectDataFolderName => "Project";
		public static string FlareFilePatterns => "*.flprj";
		public static string AllTypeNamePlural => "All Project Files";
		public static string AllFilePatterns => "*.flprj;*.flprjzip";
		public static string TypeNamePlural => "Flare Projects";
		public static string FilePatterns => "*.flprj";
		public static string AlternateTypeNamePlural => "Flare Project Archives";
		public static string AlternateFilePatterns => "*.flprjzip";
		public static StringList MediaFileExtensionList { get; } = new StringList(';', FileExtensions.Image.Concat(new[] { "mp3", "mp4", "wav", "avi", "swf", "pdf" }));

		public static void LoadFileFilters(DialogItemList list)
		{
			list.Add("*.*");
			list.Add("*.htm;*.html");
			list.Add("*.css");
			list.Add("*.flsnp");
			list.Add("*.png;*.jpg;*.jpeg;*.gif;*.bmp;*.svg");
		}

		public static void LoadExcludeFileFilters(DialogItemList list)
		{
			list.Add("*.flimpfl");
			list.Add("*.flimpfl;*.bak;*.tmp");
			list.Add("*.fltoc");
		}

		public static void SplitLongConditionTag(string longTag, out string set, out string tag)
		{
			int dot = (longTag ?? "").IndexOf('.');
			set = dot < 0 ? longTag : longTag.Substring(0, dot);
			tag = dot < 0 ? "" : longTag.Substring(dot + 1);
		}

		public IUrl SourceUrl { get; private set; }
		public IUrl BaseUrl => SourceUrl.ToFolder();
		public IUrl ContentFolder => BaseUrl.AddFolder("Content");
		public IUrl ProjectDataFolder => BaseUrl.AddFolder(ProjectDataFolderName);
		public IUrl UsersFolder => ProjectDataFolder.AddFolder("Users");
		public IUrl ReportsFolder => ProjectDataFolder.AddFolder("Reports");
		public IUrl ImportFileFolder => ProjectDataFolder.AddFolder(CatapultImportFile.TypeFolder);
		public IUrl LinkedProjectsFolder => BaseUrl.AddFolder("LinkedProjects");
		public long? ContentCentralId { get; set; }

		// The host's source control; none in this stand-in.
		public SourceControlProvider SourceControlProvider => null;

		public void Load(IUrl url)
		{
			var doc = new XmlDocument();
			doc.Load(url.ToFileSystemPath());
			if (doc.DocumentElement.Name != "CatapultProject")
				throw new InvalidDataException("Not a Catapult project: " + url.ToFileSystemPath());
			SourceUrl = url.ToUrl();
			string id = doc.DocumentElement.GetAttribute("TorbeTraCentralId");
			ContentCentralId = long.TryParse(id, NumberStyles.Integer, CultureInfo.InvariantCulture, out long value) ? value : (long?)null;
		}

		public UrlList CollectImports() => FileSystem.Shared.CollectFiles(ImportFileFolder, CatapultImportFile.FilePatterns, FileTreeOperation.FilesInDirectory);

		// The condition tags ("Set.Tag") in the `conditions` attribute of the file's property file.
		public StringList TryGetAllConditionsForFile(IUrl url)
		{
			var tags = new StringList(',');
			IUrl props = FileSystem.Shared.GetFilePropertyFile(url);
			if (!props.DoesFileExist())
				return tags;
			try
			{
				var doc = new XmlDocument();
				doc.Load(props.ToFileSystemPath());
				tags.AddRange(new StringList(doc.DocumentElement.GetAttribute("conditions"), ',', true).Where(t => t.Length > 0));
			}
			catch (XmlException)
			{
			}
			return tags;
		}

		public CatapultFile TryCreateFileForExtension(string extension)
		{
			foreach (Type t in ReflectionHelpers.GetSubClasses(typeof(CatapultFile)))
			{
				if (t.IsAbstract || t.GetConstructor(new[] { typeof(CatapultProject) }) == null)
					continue;
				var file = (CatapultFile)Activator.CreateInstance(t, this);
				if (new StringList(file.TypeFilePatterns, ';', true).Any(p => string.Equals(p, "*." + extension, StringComparison.OrdinalIgnoreCase)))
					return file;
			}
			return null;
		}

		public Url GetConditionTagSetUrl(string set) => ProjectDataFolder.AddFolder("ConditionTagSets").AddFile(set + ".flcts").ToUrl();

		// Tag sets are Project/ConditionTagSets/<Set>.flcts, XML whose ConditionTag elements name the tags.
		public StringList GetConditionTags()
		{
			var tags = new StringList(',');
			foreach (IUrl set in FileSystem.Shared.CollectFiles(ProjectDataFolder.AddFolder("ConditionTagSets"), "*.flcts"))
			{
				var doc = new XmlDocument();
				try
				{
					doc.Load(set.ToFileSystemPath());
				}
				catch (Exception e) when (e is XmlException || e is IOException)
				{
					continue; // a set being written (or broken) has no tags for now
				}
				foreach (XmlElement tag in doc.GetElementsByTagName("ConditionTag"))
					tags.Add(set.GetFileName() + "." + tag.GetAttribute("Name"));
			}
			return tags;
		}
	}

	// The host's source-control provider; the import reaches it only when a project has one.
	public abstract class SourceControlProvider
	{
		public abstract bool IsSubversion { get; }
		public abstract bool IsGit { get; }
		public abstract IUrl WorkingFolder { get; }
		public abstract System.Collections.Generic.Dictionary<IUrl, object> ItemMap { get; }
		public abstract bool CheckOut(UrlList urls, bool showDialogs = false, bool flag = false, ExecContext context = null);
		public abstract bool CheckIn(UrlList urls);
		public abstract void RefreshWatch(IUrl url);
		public abstract object GetItem(IUrl url);
		public abstract void GetPendingChanges(IUrl folder, bool recursive);
	}
}
