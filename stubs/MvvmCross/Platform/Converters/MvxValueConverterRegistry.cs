// Stand-in for MvvmCross's value converter registry: converters by the name bindings use
// (a class's name without its "ValueConverter"/"Converter" suffix).
using System;
using System.Collections.Generic;

namespace MvvmCross.Platform.Converters
{
	public interface IMvxValueConverterRegistry
	{
		void AddOrOverwrite(string name, IMvxValueConverter converter);
		IMvxValueConverter Find(string name);
	}

	public class MvxValueConverterRegistry : IMvxValueConverterRegistry
	{
		readonly Dictionary<string, IMvxValueConverter> converters = new Dictionary<string, IMvxValueConverter>();

		public static string NameOf(Type converterType)
		{
			var name = converterType.Name;
			foreach (var suffix in new[] { "ValueConverter", "Converter" })
			{
				if (name.EndsWith(suffix, StringComparison.Ordinal) && name.Length > suffix.Length)
					return name.Substring(0, name.Length - suffix.Length);
			}
			return name;
		}

		public void AddOrOverwrite(string name, IMvxValueConverter converter)
		{
			lock (converters)
			{
				converters[name] = converter;
			}
		}

		public IMvxValueConverter Find(string name)
		{
			lock (converters)
			{
				IMvxValueConverter converter;
				return converters.TryGetValue(name, out converter) ? converter : null;
			}
		}
	}
}
