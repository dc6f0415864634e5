// Stand-in for TELTATRO.CatapultProjectKit's file types: each type's name and file patterns.
using System.Linq;
using TELTATRO.CoreKit;

namespace TELTATRO.CatapultProjectKit
{
	public abstract class CatapultFile
	{
		protected CatapultFile(CatapultProject project, string typeName, string patterns)
		{
			Project = project;
			TypeName = typeName;
			TypeFilePatterns = patterns;
		}

		public CatapultProject Project { get; }
		public string TypeName { get; }
		public string TypeFilePatterns { get; }

		protected static StringList Extensions(string patterns) => new StringList(';', patterns.Split(';').Select(p => p.Substring(2)));
	}

	public abstract class CatapultGeneratedFile : CatapultFile
	{
		protected CatapultGeneratedFile(CatapultProject project, string typeName, string patterns) : base(project, typeName, patterns) { }
	}

	public class CatapultTopicFile : CatapultFile
	{
		public const string Patterns = "*.htm;*.html";
		public static StringList ExtensionList { get; } = Extensions(Patterns);
		public CatapultTopicFile(CatapultProject project) : base(project, "Topic", Patterns) { }
	}

	public class CatapultCssFile : CatapultFile
	{
		public static StringList ExtensionList { get; } = Extensions("*.css");
		public CatapultCssFile(CatapultProject project) : base(project, "Stylesheet", "*.css") { }
	}

	public class CatapultSnippetFile : CatapultFile
	{
		public static StringList ExtensionList { get; } = Extensions("*.flsnp");
		public CatapultSnippetFile(CatapultProject project) : base(project, "Snippet", "*.flsnp") { }
	}

	public class CatapultConditionTagSetFile : CatapultFile
	{
		public static StringList ExtensionList { get; } = Extensions("*.flcts");
		public CatapultConditionTagSetFile(CatapultProject project) : base(project, "Condition Tag Set", "*.flcts") { }
	}

	public class CatapultUserFile : CatapultFile
	{
		public CatapultUserFile(CatapultProject project) : base(project, "User Settings", "*.fluser") { }
	}

	public class CatapultMiscFile : CatapultFile
	{
		public CatapultMiscFile(CatapultProject project) : base(project, "Miscellaneous", "*.*") { }
	}

	public class CatapultSeeAlsoTermSetFile : CatapultFile
	{
		public CatapultSeeAlsoTermSetFile(CatapultProject project) : base(project, "See Also Term Set", "*.flsat") { }
	}

	public class CatapultSkinFile : CatapultFile
	{
		public CatapultSkinFile(CatapultProject project) : base(project, "Skin", "*.flskn") { }
	}

	public class CatapultAliasFile : CatapultFile
	{
		public CatapultAliasFile(CatapultProject project) : base(project, "Alias", "*.flali") { }
	}

	public class CatapultBrowseSequenceFile : CatapultFile
	{
		public CatapultBrowseSequenceFile(CatapultProject project) : base(project, "Browse Sequence", "*.flbrs") { }
	}

	public class CatapultMasterPageFile : CatapultFile
	{
		public CatapultMasterPageFile(CatapultProject project) : base(project, "Master Page", "*.flmsp") { }
	}

	public class CatapultSearchFilterSetFile : CatapultFile
	{
		public CatapultSearchFilterSetFile(CatapultProject project) : base(project, "Search Filter Set", "*.flsfs") { }
	}

	public class CatapultHeaderFile : CatapultFile
	{
		public CatapultHeaderFile(CatapultProject project) : base(project, "Header", "*.flhdr") { }
	}

	public class CatapultSynonymFile : CatapultFile
	{
		public CatapultSynonymFile(CatapultProject project) : base(project, "Synonym", "*.flsyn") { }
	}

	public class CatapultMultimediaFile : CatapultFile
	{
		public CatapultMultimediaFile(CatapultProject project) : base(project, "Multimedia", "*.mp3;*.mp4;*.wav;*.avi") { }
	}

	// A link-set computer: the links (href and src values) of an XML/XHTML file, resolved against its folder.
	public class ComputerBase
	{
		public ComputerBase(CatapultProject project)
		{
			Project = project;
		}

		public CatapultProject Project { get; }

		public LinkSetFile LoadLinkSetFile(IUrl url)
		{
			var file = new LinkSetFile();
			var doc = new System.Xml.XmlDocument();
			try
			{
				doc.Load(url.ToFileSystemPath());
			}
			catch (System.Xml.XmlException)
			{
				return file;
			}
			foreach (System.Xml.XmlAttribute a in doc.SelectNodes("//@href | //@src"))
			{
				string link = a.Value.Trim();
				if (link.Length == 0 || link.StartsWith("#"))
					continue;
				var target = new Url(link, UrlParseOptions.None, System.UriKind.RelativeOrAbsolute);
				file.Links.Add(target.IsRelative ? target.ToAbsolute(url.ToFolder()) : target);
			}
			return file;
		}
	}

	public class LinkSetFile
	{
		public UrlList Links { get; } = new UrlList();
	}
}
