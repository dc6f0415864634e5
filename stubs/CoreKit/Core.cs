// Stand-in for TELTATRO.CoreKit: strings, string lists, property bags and the small static helpers the kit calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace TELTATRO.CoreKit
{
	// No translations ship with the stand-in: every lookup gives the English text passed in.
	public abstract class StringManager
	{
		public static string Get(Type owner, int id, string text) => text;
		public static string Get(StringList languages, Type owner, int id, string text) => text;
		public static string GetSL(Type owner, int id, string text) => text;
		public static string Get(string id, string text) => text;
	}

	public class StringList : List<string>
	{
		readonly char mDelimiter;

		public StringList(char delimiter, bool trim = true)
		{
			mDelimiter = delimiter;
		}

		public StringList(string text, char delimiter, bool trim)
			: this(delimiter, trim)
		{
			if (!string.IsNullOrEmpty(text))
				AddRange(text.Split(delimiter).Select(s => trim ? s.Trim() : s));
		}

		public StringList(char delimiter, IEnumerable<string> items)
			: this(delimiter)
		{
			AddRange(items);
		}

		public void AddUnique(string text)
		{
			if (!Contains(text))
				Add(text);
		}

		public string TryGetAt(int index, string def) => index >= 0 && index < Count ? this[index] : def;
		public override string ToString() => string.Join(mDelimiter.ToString(), this);
	}

	public class PropertyPath
	{
		public PropertyPath(string path, char delimiter = '/')
		{
			Parts = path.Split(delimiter);
		}

		public string[] Parts { get; }
	}

	// Named values; "attribute/CentralId" (a PropertyPath with '/') and "attribute_CentralId" (a bag with '_') name one entry.
	public class PropertyBag
	{
		readonly Dictionary<string, object> mValues = new Dictionary<string, object>();
		readonly char mDelimiter;

		public PropertyBag(char delimiter)
		{
			mDelimiter = delimiter;
		}

		public object this[string name]
		{
			get { return mValues.TryGetValue(name, out object value) ? value : null; }
			set { mValues[name] = value; }
		}

		public IEnumerable<string> Names => mValues.Keys;
		public string GetString(string name) => this[name] == null ? null : Convert.ToString(this[name], CultureInfo.InvariantCulture);
		public bool GetBoolean(string name, bool def) => Value.GetBooleanValue(this[name], def);

		public int GetInt(string name, int def)
		{
			if (!long.TryParse(GetString(name), NumberStyles.Integer, CultureInfo.InvariantCulture, out long value))
				return def;
			return (int)Math.Max(int.MinValue, Math.Min(int.MaxValue, value));
		}

		public void SetProperty(PropertyPath path, object value)
		{
			this[string.Join(mDelimiter.ToString(), path.Parts)] = value;
		}
	}

	public static class Value
	{
		public static bool GetBooleanValue(object value, bool def)
		{
			if (value is bool b)
				return b;
			return bool.TryParse(value as string, out bool parsed) ? parsed : def;
		}
	}

	public static class ReflectionHelpers
	{
		public static IEnumerable<Type> GetSubClasses(Type baseType)
		{
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try
				{
					types = assembly.GetTypes();
				}
				catch (ReflectionTypeLoadException e)
				{
					types = e.Types.Where(t => t != null).ToArray();
				}
				foreach (Type t in types)
					if (t.IsSubclassOf(baseType))
						yield return t;
			}
		}
	}

	public static class GlobalVariables
	{
		// True while the application's build (not the editor) runs.
		public static bool IsMadbuild { get; set; }
	}

	// The host's registry of services by name.
	public class MadCapContainer
	{
		readonly Dictionary<string, object> mServices = new Dictionary<string, object>();

		public static MadCapContainer Shared { get; } = new MadCapContainer();

		public void Register<T>(string name, T service) => mServices[typeof(T).FullName + "/" + name] = service;

		public T Resolve<T>(string name)
		{
			if (!mServices.TryGetValue(typeof(T).FullName + "/" + name, out object service))
				throw new InvalidOperationException("No " + typeof(T).Name + " registered as \"" + name + "\".");
			return (T)service;
		}
	}

	public interface IConditionTagProvider
	{
		// The condition tags as "Set.Tag".
		StringList GetConditionTags();
	}

	public static class FileExtensions
	{
		public static StringList FlareProject { get; } = new StringList(';', new[] { "flprj" });
		public static StringList Image { get; } = new StringList(';', new[] { "png", "jpg", "jpeg", "gif", "bmp", "tif", "tiff", "svg", "ico", "emf", "wmf" });
	}
}
