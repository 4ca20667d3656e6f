// Stand-in for Android's compiled resource table: ids come from the app's Resource class (the constants that
// Resource.designer.cs holds), values and layouts are read from the app's Resources/ folder (values/*.xml,
// layout/, menu/) at run time.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace Android.Content.Res
{
	public static class ResourceTable
	{
		static readonly object sync = new object();
		static readonly Dictionary<int, KeyValuePair<string, string>> byId = new Dictionary<int, KeyValuePair<string, string>>();
		static readonly Dictionary<string, int> byName = new Dictionary<string, int>();
		static Dictionary<string, XElement> values;
		/// <summary>
		/// Ids made at run time for "@+id/..." references that are not in the Resource class count
		/// up from here, whereas on Android every such id is assigned at build time and is already
		/// in the Resource class.
		/// </summary>
		static int nextDynamicId = 0x7f7f0000;
		static string directory;

		static readonly Dictionary<string, string> kinds = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
		{
			{ "Animation", "anim" }, { "Animator", "animator" }, { "Array", "array" }, { "Attribute", "attr" },
			{ "Boolean", "bool" }, { "Color", "color" }, { "Dimension", "dimen" }, { "Drawable", "drawable" },
			{ "Font", "font" }, { "Id", "id" }, { "Integer", "integer" }, { "Layout", "layout" }, { "Menu", "menu" },
			{ "Mipmap", "mipmap" }, { "Plurals", "plurals" }, { "Raw", "raw" }, { "String", "string" },
			{ "Style", "style" }, { "Styleable", "styleable" }, { "Xml", "xml" }, { "Transition", "transition" },
		};

		/// <summary>The app's Resources folder (holding layout/, menu/, values/).</summary>
		public static string Directory
		{
			get => directory;
			set
			{
				lock (sync)
				{
					directory = value;
					values = null;
				}
			}
		}

		/// <summary>
		/// Registers the int constants of a Resource class's nested classes (Layout, Id, String, ...) as
		/// resource ids; Android's own (Android.Resource) are registered too.
		/// </summary>
		public static void Register(Type resourceClass)
		{
			lock (sync)
			{
				foreach (var nested in resourceClass.GetNestedTypes(BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (!kinds.TryGetValue(nested.Name, out var kind))
					{
						continue;
					}

					foreach (var field in nested.GetFields(BindingFlags.Public | BindingFlags.Static))
					{
						if (field.FieldType != typeof(int))
						{
							continue;
						}

						var id = (int)field.GetValue(null);
						var prefix = resourceClass == typeof(Android.Resource) ? "android:" : string.Empty;
						byName[prefix + kind + "/" + field.Name] = id;
						if (!byId.ContainsKey(id) || prefix.Length == 0)
						{
							byId[id] = new KeyValuePair<string, string>(prefix + kind, field.Name);
						}
					}
				}
			}
		}

		static ResourceTable()
		{
			Register(typeof(Android.Resource));
		}

		/// <summary>(type, name) of an id, e.g. ("layout", "MainView"), or null.</summary>
		public static KeyValuePair<string, string>? Lookup(int id)
		{
			lock (sync)
			{
				return byId.TryGetValue(id, out var entry) ? entry : (KeyValuePair<string, string>?)null;
			}
		}

		public static int GetIdentifier(string name, string type)
		{
			if (name.StartsWith("@", StringComparison.Ordinal))
			{
				return ResolveId(name, false);
			}

			lock (sync)
			{
				return byName.TryGetValue(type + "/" + name, out var id) || byName.TryGetValue(type + "/" + name.Replace('.', '_'), out id) ? id : 0;
			}
		}

		/// <summary>
		/// The id of a reference "@type/name", "@+id/name" or "@android:type/name"; a new id not in the
		/// Resource class gets a fresh number when create is set ("@+id/..."), else 0.
		/// </summary>
		public static int ResolveId(string reference, bool create)
		{
			if (string.IsNullOrEmpty(reference) || reference[0] != '@' && reference[0] != '?')
			{
				return 0;
			}

			var text = reference.Substring(1);
			if (text.StartsWith("+", StringComparison.Ordinal))
			{
				text = text.Substring(1);
				create = true;
			}

			var slash = text.IndexOf('/');
			if (slash < 0)
			{
				return 0;
			}

			var type = text.Substring(0, slash);
			var name = text.Substring(slash + 1).Replace('.', '_');
			var key = type + "/" + name;
			lock (sync)
			{
				if (byName.TryGetValue(key, out var id))
				{
					return id;
				}

				if (type.StartsWith("android:", StringComparison.Ordinal))
				{
					// Android's own names (text1, simple_list_item_1) are kept as C# names (Text1, SimpleListItem1).
					var wanted = type + "/" + name.Replace("_", string.Empty);
					var match = byName.Keys.FirstOrDefault(k => string.Equals(k, wanted, StringComparison.OrdinalIgnoreCase));
					if (match != null)
					{
						return byName[match];
					}
				}

				if (!create)
				{
					return 0;
				}

				id = nextDynamicId++;
				byName[key] = id;
				byId[id] = new KeyValuePair<string, string>(type, name);
				return id;
			}
		}

		public static string FilePath(int id, string folder)
		{
			var entry = Lookup(id);
			if (entry == null)
			{
				throw new Android.Content.Res.Resources.NotFoundException("Resource ID #0x" + id.ToString("x"));
			}

			return FilePath(entry.Value.Key, entry.Value.Value, folder);
		}

		static string FilePath(string kind, string name, string folder)
		{
			if (directory == null)
			{
				throw new InvalidOperationException("ResourceTable.Directory is not set (the app's Resources folder)");
			}

			var dir = Path.Combine(directory, folder ?? kind);
			var path = Path.Combine(dir, name + ".xml");
			if (File.Exists(path))
			{
				return path;
			}

			// Resource names are case-folded in the Resource class; files may keep their original case.
			if (System.IO.Directory.Exists(dir))
			{
				var match = System.IO.Directory.GetFiles(dir, "*.xml")
					.FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f).Replace('.', '_'), name, StringComparison.OrdinalIgnoreCase));
				if (match != null)
				{
					return match;
				}
			}

			throw new Android.Content.Res.Resources.NotFoundException("No file for " + kind + "/" + name + " in " + dir);
		}

		/// <summary>
		/// Reads the layout or menu as plain XML text from the Resources folder, whereas Android
		/// inflates it from binary XML compiled into the package.
		/// </summary>
		public static XDocument LoadXml(int id, string folder) => XDocument.Load(FilePath(id, folder), LoadOptions.SetLineInfo);

		static Dictionary<string, XElement> Values
		{
			get
			{
				lock (sync)
				{
					if (values != null)
					{
						return values;
					}

					values = new Dictionary<string, XElement>();
					// Only the unqualified values folder is read, whereas Android also picks
					// qualified folders such as values-fr or values-night by device configuration.
					var dir = directory == null ? null : Path.Combine(directory, "values");
					if (dir != null && System.IO.Directory.Exists(dir))
					{
						foreach (var file in System.IO.Directory.GetFiles(dir, "*.xml"))
						{
							foreach (var element in XDocument.Load(file).Root?.Elements() ?? Enumerable.Empty<XElement>())
							{
								var name = (string)element.Attribute("name");
								if (name == null)
								{
									continue;
								}

								var kind = element.Name.LocalName == "item" ? (string)element.Attribute("type") : element.Name.LocalName;
								kind = kind == "string-array" || kind == "integer-array" ? "array" : kind;
								values[kind + "/" + name.Replace('.', '_')] = element;
							}
						}
					}

					return values;
				}
			}
		}

		static XElement Value(int id, string expected)
		{
			var entry = Lookup(id);
			if (entry == null)
			{
				throw new Android.Content.Res.Resources.NotFoundException("String resource ID #0x" + id.ToString("x"));
			}

			return Value(entry.Value.Key, entry.Value.Value);
		}

		static XElement Value(string kind, string name)
		{
			Values.TryGetValue(kind + "/" + name, out var element);
			if (element == null)
			{
				throw new Android.Content.Res.Resources.NotFoundException(kind + "/" + name);
			}

			return element;
		}

		static string Unescape(string text)
		{
			if (text == null)
			{
				return null;
			}

			text = text.Trim();
			if (text.Length >= 2 && text[0] == '"' && text[text.Length - 1] == '"')
			{
				text = text.Substring(1, text.Length - 2);
			}

			return text.Replace("\\n", "\n").Replace("\\'", "'").Replace("\\\"", "\"").Replace("\\@", "@");
		}

		public static string GetString(int id) => ResolveText(Unescape(Value(id, "string").Value));

		public static string[] GetStringArray(int id) => Value(id, "array").Elements("item").Select(e => ResolveText(Unescape(e.Value))).ToArray();

		public static int GetColor(int id) => ParseColor(Value(id, "color").Value.Trim());

		/// <summary>A layout attribute's text with an "@string/..." reference resolved; other text as is.</summary>
		public static string ResolveText(string text)
		{
			if (text == null || !text.StartsWith("@", StringComparison.Ordinal) || text.StartsWith("@+", StringComparison.Ordinal))
			{
				return text;
			}

			var slash = text.IndexOf('/');
			if (slash < 0)
			{
				return text;
			}

			var kind = text.Substring(1, slash - 1);
			var name = text.Substring(slash + 1).Replace('.', '_');
			if (kind.StartsWith("android:", StringComparison.Ordinal))
			{
				// A framework reference gives its bare name here, not the framework's value that
				// Android would return.
				return name;
			}

			if ((kind == "string" || kind == "integer" || kind == "bool" || kind == "dimen" || kind == "color") && Values.ContainsKey(kind + "/" + name))
			{
				var value = Unescape(Values[kind + "/" + name].Value);
				return kind == "color" ? value : ResolveText(value);
			}

			return text;
		}

		public static int ParseColor(string text)
		{
			text = ResolveText(text);
			if (text.StartsWith("@color/", StringComparison.Ordinal))
			{
				return ParseColor(Value("color", text.Substring(7)).Value.Trim());
			}

			if (!text.StartsWith("#", StringComparison.Ordinal))
			{
				return Android.Graphics.Color.ParseColor(text).ToArgb();
			}

			var hex = text.Substring(1);
			if (hex.Length == 3 || hex.Length == 4)
			{
				hex = string.Concat(hex.Select(c => new string(c, 2)));
			}

			var argb = uint.Parse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
			if (hex.Length == 6)
			{
				argb |= 0xff000000;
			}

			return unchecked((int)argb);
		}
	}
}
