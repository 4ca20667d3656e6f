// Stands in for MvvmCross.Binding's binding description parser ("Swiss" syntax as written in MvxBind attributes):
// "Text Login; Click LoginCommand; Visibility Visibility(IsVisible); Text Role.Name", converters nested or not.
using System;
using System.Collections.Generic;

namespace MvvmCross.Binding.Parse
{
	public sealed class MvxConverterStep
	{
		public string ConverterName { get; set; }
	}

	public sealed class MvxSourceDescription
	{
		/// <summary>The property path on the data context.</summary>
		public string Path { get; set; }

		/// <summary>Converters in the order they apply to the source value (innermost first).</summary>
		public List<MvxConverterStep> Converters { get; } = new List<MvxConverterStep>();
	}

	public sealed class MvxBindingDescription
	{
		public string TargetName { get; set; }
		public MvxSourceDescription Source { get; set; }

		public override string ToString() => TargetName + " " + Source.Path;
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
			while (!AtEnd && (char.IsLetterOrDigit(Peek) || Peek == '_' || Peek == '.'))
				pos++;

			return text.Substring(start, pos - start);
		}

		/// <summary>
		/// Only a target name, a dotted path and nested Converter(...) calls parse here;
		/// MvvmCross's Swiss syntax also takes comma-separated keys such as Mode= and Converter=,
		/// literals and indexers, which here end in a FormatException.
		/// </summary>
		MvxBindingDescription ReadBinding()
		{
			var description = new MvxBindingDescription { TargetName = ReadName() };
			if (description.TargetName.Length == 0)
				throw Error("Expected a target name");
			SkipSpace();
			description.Source = ReadSource();
			SkipSpace();
			if (!AtEnd && Peek != ';')
				throw Error("Unexpected '" + Peek + "'");
			return description;
		}

		MvxSourceDescription ReadSource()
		{
			var name = ReadName();
			SkipSpace();
			if (!AtEnd && Peek == '(')
			{
				pos++;
				SkipSpace();
				var inner = ReadSource();
				SkipSpace();
				if (AtEnd || Peek != ')')
					throw Error("Expected )");
				pos++;
				inner.Converters.Add(new MvxConverterStep { ConverterName = name });
				return inner;
			}

			return new MvxSourceDescription { Path = name };
		}
	}
}
