// Stand-in for TELTATRO.CatapultProjectKit's import files: a *.flimpfl XML file whose attributes are the import's
// settings and whose child elements are its lists.
using System;
using System.Globalization;
using System.Xml;
using TELTATRO.CoreKit;

namespace TELTATRO.CatapultProjectKit
{
	public abstract class CatapultImportFile : CatapultFile
	{
		public static string TypeFolder => "Imports";
		public static string FilePatterns => "*.flimpfl";

		protected CatapultImportFile(CatapultProject project, string typeName, string patterns) : base(project, typeName, patterns) { }

		public IUrl SourceUrl { get; set; }
		public UrlList CollectedSourceFiles { get; protected set; } = new UrlList();
	}

	public class CatapultImportCatapultProjectFile : CatapultImportFile
	{
		public static string Extension => "flimpfl";

		public CatapultImportCatapultProjectFile(CatapultProject project) : base(project, "Project Import File", FilePatterns) { }

		public UrlList Files { get; set; } = new UrlList();
		public UrlList ExcludedFiles { get; private set; } = new UrlList();
		public UrlList SkippedSourceFiles { get; private set; } = new UrlList();
		public UrlTimeStampList GeneratedFiles { get; private set; } = new UrlTimeStampList();
		public string IncludePattern { get; set; } = "*.*";
		public string ExcludePattern { get; set; }
		public string ConditionTagExpression { get; set; }
		public bool AutoExcludeNonTaggedFiles { get; set; }
		public bool IncludeLinkedFiles { get; set; }
		public bool DeleteStale { get; set; }
		public bool DeleteUnreferenced { get; set; }
		public bool AutoSync { get; set; } = true;
		public DateTime LastImport { get; set; }
		public long? MadCapCentralId { get; set; }

		// The schema's default of a property ("attribute_IncludePattern" and the like).
		public object GetDefaultValue(PropertyPath path, object def)
		{
			switch (path.Parts[path.Parts.Length - 1])
			{
				case "IncludePattern": return "*.*";
				case "AutoSync": return true;
				default: return def;
			}
		}

		public void Load(IUrl url)
		{
			var doc = new XmlDocument();
			doc.Load(url.ToFileSystemPath());
			XmlElement root = doc.DocumentElement;
			SourceUrl = url;
			Files = new UrlList(root.GetAttribute("Source"), '|');
			IncludePattern = root.GetAttribute("IncludePattern");
			ExcludePattern = root.GetAttribute("ExcludePattern");
			ConditionTagExpression = root.GetAttribute("ConditionTagExpression");
			AutoExcludeNonTaggedFiles = Value.GetBooleanValue(root.GetAttribute("AutoExcludeNonTaggedFiles"), false);
			IncludeLinkedFiles = Value.GetBooleanValue(root.GetAttribute("IncludeLinkedFiles"), false);
			DeleteStale = Value.GetBooleanValue(root.GetAttribute("DeleteStale"), false);
			DeleteUnreferenced = Value.GetBooleanValue(root.GetAttribute("DeleteUnreferenced"), false);
			AutoSync = Value.GetBooleanValue(root.GetAttribute("AutoSync"), true);
			LastImport = root.HasAttribute("LastImport") ? DateTime.Parse(root.GetAttribute("LastImport"), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind) : default(DateTime);
			MadCapCentralId = root.HasAttribute("MadCapCentralId") ? long.Parse(root.GetAttribute("MadCapCentralId"), CultureInfo.InvariantCulture) : (long?)null;
			GeneratedFiles = new UrlTimeStampList();
			foreach (XmlElement e in root.SelectNodes("GeneratedFiles/Url"))
				GeneratedFiles.Add(new UrlTimeStamp(ReadUrl(e), DateTime.Parse(e.GetAttribute("TimeStamp"), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind)));
			CollectedSourceFiles = ReadList(root, "CollectedSourceFiles");
			SkippedSourceFiles = ReadList(root, "SkippedSourceFiles");
			ExcludedFiles = ReadList(root, "ExcludedFiles");
		}

		static Url ReadUrl(XmlElement e) => new Url(e.GetAttribute("Path"), UrlParseOptions.None, UriKind.RelativeOrAbsolute);

		static UrlList ReadList(XmlElement root, string name)
		{
			var list = new UrlList();
			foreach (XmlElement e in root.SelectNodes(name + "/Url"))
				list.Add(ReadUrl(e));
			return list;
		}

		public void Save()
		{
			var doc = new XmlDocument();
			XmlElement root = doc.CreateElement("CatapultImportFile");
			doc.AppendChild(root);
			root.SetAttribute("Source", Files.ToString());
			root.SetAttribute("IncludePattern", IncludePattern ?? "");
			root.SetAttribute("ExcludePattern", ExcludePattern ?? "");
			root.SetAttribute("ConditionTagExpression", ConditionTagExpression ?? "");
			root.SetAttribute("AutoExcludeNonTaggedFiles", AutoExcludeNonTaggedFiles.ToString());
			root.SetAttribute("IncludeLinkedFiles", IncludeLinkedFiles.ToString());
			root.SetAttribute("DeleteStale", DeleteStale.ToString());
			root.SetAttribute("DeleteUnreferenced", DeleteUnreferenced.ToString());
			root.SetAttribute("AutoSync", AutoSync.ToString());
			root.SetAttribute("LastImport", LastImport.ToString("o", CultureInfo.InvariantCulture));
			if (MadCapCentralId.HasValue)
				root.SetAttribute("MadCapCentralId", MadCapCentralId.Value.ToString(CultureInfo.InvariantCulture));
			XmlElement generated = (XmlElement)root.AppendChild(doc.CreateElement("GeneratedFiles"));
			foreach (UrlTimeStamp stamp in GeneratedFiles)
				WriteUrl(generated, stamp.Url).SetAttribute("TimeStamp", stamp.TimeStamp.ToString("o", CultureInfo.InvariantCulture));
			WriteList(root, "CollectedSourceFiles", CollectedSourceFiles);
			WriteList(root, "SkippedSourceFiles", SkippedSourceFiles);
			WriteList(root, "ExcludedFiles", ExcludedFiles);
			System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(SourceUrl.ToFileSystemPath()));
			doc.Save(SourceUrl.ToFileSystemPath());
		}

		static XmlElement WriteUrl(XmlElement parent, IUrl url)
		{
			XmlElement e = (XmlElement)parent.AppendChild(parent.OwnerDocument.CreateElement("Url"));
			e.SetAttribute("Path", url.ToFileSystemPath());
			return e;
		}

		static void WriteList(XmlElement root, string name, UrlList urls)
		{
			XmlElement list = (XmlElement)root.AppendChild(root.OwnerDocument.CreateElement(name));
			foreach (IUrl url in urls)
				WriteUrl(list, url);
		}
	}
}
