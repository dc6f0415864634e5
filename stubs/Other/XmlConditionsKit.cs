// Stand-in for TELTATRO.XmlConditionsKit: condition expressions such as
// `include[Default.Print or Default.Web], exclude[Default.Screen]` (either part optional), and which tags they exclude.
using System;
using System.Linq;
using System.Text.RegularExpressions;
using TELTATRO.CoreKit;

namespace TELTATRO.XmlConditionsKit
{
	public class ConditionApplyer
	{
		static readonly Regex Part = new Regex(@"(include|exclude)\s*\[([^\]]*)\]", RegexOptions.IgnoreCase);
		readonly StringList mInclude = new StringList(',');
		readonly StringList mExclude = new StringList(',');

		public ConditionApplyer(string expression)
		{
			Parse(expression, mInclude, mExclude);
		}

		public ExecContext ExecContext { get; set; }

		// A file is excluded when one of its tags is excluded, or when an include list exists and none of its
		// tags is in it; a file without tags gets `untagged`.
		public bool Exclude(StringList tags, bool untagged)
		{
			if (tags == null || tags.Count == 0)
				return untagged;
			if (tags.Any(t => mExclude.Contains(t, StringComparer.OrdinalIgnoreCase)))
				return true;
			return mInclude.Count > 0 && !tags.Any(t => mInclude.Contains(t, StringComparer.OrdinalIgnoreCase));
		}

		public static void Parse(string expression, StringList include, StringList exclude)
		{
			foreach (Match m in Part.Matches(expression ?? ""))
			{
				StringList list = m.Groups[1].Value.Equals("include", StringComparison.OrdinalIgnoreCase) ? include : exclude;
				foreach (string tag in Regex.Split(m.Groups[2].Value, @"\s+or\s+", RegexOptions.IgnoreCase))
					if (tag.Trim().Length > 0)
						list.AddUnique(tag.Trim());
			}
		}

		public static string Format(StringList include, StringList exclude)
		{
			var parts = new StringList(',');
			if (include.Count > 0)
				parts.Add("include[" + string.Join(" or ", include) + "]");
			if (exclude.Count > 0)
				parts.Add("exclude[" + string.Join(" or ", exclude) + "]");
			return string.Join(", ", parts);
		}
	}
}
