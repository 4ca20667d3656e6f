// Stands in for MvvmCross.Binding's binding description parser ("Swiss" syntax as written in MvxBind attributes):
// "Text Login; Click LoginCommand; Visibility Visibility(IsVisible); Text Name, Mode=TwoWay, FallbackValue='-';
// ImageResource ResourceId(Icon, 'param'), Converter=X, ConverterParameter=Y", converters nested or not.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace MvvmCross.Binding.Parse
{
	public sealed class MvxConverterStep
	{
		public string ConverterName { get; set; }
		public object ConverterParameter { get; set; }
	}

	public sealed class MvxSourceDescription
	{
		/// <summary>The property path on the data context ("" for the data context itself).</summary>
		public string Path { get; set; } = string.Empty;

		public bool IsLiteral { get; set; }

		public object Literal { get; set; }

		/// <summary>Converters in the order they apply to the source value (innermost first).</summary>
		public List<MvxConverterStep> Converters { get; } = new List<MvxConverterStep>();
	}

	public sealed class MvxBindingDescription
	{
		public string TargetName { get; set; }
		public MvxSourceDescription Source { get; set; }
		public MvxBindingMode Mode { get; set; }
		public bool HasFallbackValue { get; set; }
		public object FallbackValue { get; set; }

		public override string ToString() => TargetName + " " + (Source.IsLiteral ? "'" + Source.Literal + "'" : Source.Path);
	}

	public sealed class MvxBindingParser
	{
		readonly string text;
		int pos;

		MvxBindingParser(string text)
		{
			this.text = text;
		}

		public static IList<MvxBindingDescription> Parse(string text)
		{
			var result = new List<MvxBindingDescription>();
			if (string.IsNullOrWhiteSpace(text))
				return result;
			var parser = new MvxBindingParser(text);
			while (true)
			{
				parser.SkipSpace();
				if (parser.AtEnd)
					break;
				if (parser.Peek == ';')
				{
					parser.pos++;
					continue;
				}

				result.Add(parser.ReadBinding());
			}

			return result;
		}

		bool AtEnd => pos >= text.Length;

		char Peek => text[pos];

		void SkipSpace()
		{
			while (!AtEnd && char.IsWhiteSpace(Peek))
				pos++;
		}

		FormatException Error(string message) => new FormatException(message + " at " + pos + " in MvxBind \"" + text + "\"");

		string ReadName()
		{
			SkipSpace();
			var start = pos;
			while (!AtEnd && (char.IsLetterOrDigit(Peek) || Peek == '_' || Peek == '.' || Peek == '['))
			{
				if (Peek == '[')
				{
					var end = text.IndexOf(']', pos);
					if (end < 0)
						throw Error("Missing ]");
					pos = end + 1;
					continue;
				}

				pos++;
			}

			return text.Substring(start, pos - start);
		}

		MvxBindingDescription ReadBinding()
		{
			var description = new MvxBindingDescription { TargetName = ReadName() };
			if (description.TargetName.Length == 0)
				throw Error("Expected a target name");
			SkipSpace();
			description.Source = AtEnd || Peek == ';' || Peek == ',' ? new MvxSourceDescription() : ReadSource();
			SkipSpace();
			while (!AtEnd && Peek == ',')
			{
				pos++;
				var key = ReadName();
				SkipSpace();
				if (AtEnd || Peek != '=')
					throw Error("Expected = after " + key);
				pos++;
				SkipSpace();
				switch (key)
				{
					case "Mode":
						description.Mode = (MvxBindingMode)Enum.Parse(typeof(MvxBindingMode), ReadName(), true);
						break;
					case "Converter":
						description.Source.Converters.Add(new MvxConverterStep { ConverterName = ReadName() });
						break;
					case "ConverterParameter":
						var parameter = ReadLiteralOrName();
						if (description.Source.Converters.Count == 0)
							throw Error("ConverterParameter without Converter");
						description.Source.Converters[description.Source.Converters.Count - 1].ConverterParameter = parameter;
						break;
					case "FallbackValue":
					case "TargetNullValue":
						description.HasFallbackValue = true;
						description.FallbackValue = ReadLiteralOrName();
						break;
					case "Path":
						description.Source.Path = ReadName();
						break;
					default:
						throw Error("Unknown binding option " + key);
				}

				SkipSpace();
			}

			if (!AtEnd && Peek != ';')
				throw Error("Unexpected '" + Peek + "'");
			return description;
		}

		MvxSourceDescription ReadSource()
		{
			SkipSpace();
			if (TryReadLiteral(out var literal))
				return new MvxSourceDescription { IsLiteral = true, Literal = literal };

			var name = ReadName();
			SkipSpace();
			if (!AtEnd && Peek == '(')
			{
				pos++;
				SkipSpace();
				var inner = !AtEnd && Peek == ')' ? new MvxSourceDescription() : ReadSource();
				SkipSpace();
				object parameter = null;
				if (!AtEnd && Peek == ',')
				{
					pos++;
					parameter = ReadLiteralOrName();
					SkipSpace();
				}

				if (AtEnd || Peek != ')')
					throw Error("Expected )");
				pos++;
				inner.Converters.Add(new MvxConverterStep { ConverterName = name, ConverterParameter = parameter });
				return inner;
			}

			return new MvxSourceDescription { Path = name == "." ? string.Empty : name };
		}

		object ReadLiteralOrName()
		{
			SkipSpace();
			return TryReadLiteral(out var literal) ? literal : ReadName();
		}

		bool TryReadLiteral(out object literal)
		{
			literal = null;
			SkipSpace();
			if (AtEnd)
				return false;
			var c = Peek;
			if (c == '\'' || c == '"')
			{
				pos++;
				var builder = new StringBuilder();
				while (!AtEnd && Peek != c)
				{
					if (Peek == '\\' && pos + 1 < text.Length)
						pos++;
					builder.Append(Peek);
					pos++;
				}

				if (AtEnd)
					throw Error("Unterminated text");
				pos++;
				literal = builder.ToString();
				return true;
			}

			if (char.IsDigit(c) || c == '-')
			{
				var start = pos;
				pos++;
				while (!AtEnd && (char.IsDigit(Peek) || Peek == '.'))
					pos++;
				var number = text.Substring(start, pos - start);
				literal = number.Contains(".") ? (object)double.Parse(number, CultureInfo.InvariantCulture) : long.Parse(number, CultureInfo.InvariantCulture);
				return true;
			}

			foreach (var word in new[] { "true", "false", "null" })
			{
				if (string.CompareOrdinal(text, pos, word, 0, word.Length) == 0
					&& (pos + word.Length == text.Length || !char.IsLetterOrDigit(text[pos + word.Length])))
				{
					pos += word.Length;
					literal = word == "null" ? null : (object)(word == "true");
					return true;
				}
			}

			return false;
		}
	}
}
