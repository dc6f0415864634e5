// Stand-in for TELTATRO.XmlKit: loading XML files and reading attributes.
using System.Xml;
using TELTATRO.CoreKit;

namespace TELTATRO.XmlKit
{
	public static class XmlDocumentWrapper
	{
		public static void Load(XmlDocument doc, IUrl url) => doc.Load(url.ToFileSystemPath());
	}

	public static class XmlNodeWrapper
	{
		public static string GetAttributeString(XmlNode node, string name, string def, bool ignoreCase)
		{
			foreach (XmlAttribute a in node.Attributes)
				if (string.Compare(a.Name, name, ignoreCase) == 0)
					return a.Value;
			return def;
		}
	}
}
