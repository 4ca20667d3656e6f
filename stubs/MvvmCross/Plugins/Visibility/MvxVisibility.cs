// Stand-in for the MvvmCross Visibility plugin: a platform-neutral visibility and the converters that
// map a bound value to it (true, non-null, non-empty text and non-zero numbers count as visible);
// the platform side maps MvxVisibility onto its views.
using System;
using System.Collections;
using System.Globalization;
using MvvmCross.Platform.Converters;

namespace MvvmCross.Plugins.Visibility
{
	public enum MvxVisibility
	{
		Visible,
		Collapsed
	}

	public class MvxVisibilityValueConverter : IMvxValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return IsVisible(value) != Inverted ? MvxVisibility.Visible : MvxVisibility.Collapsed;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}

		protected virtual bool Inverted { get { return false; } }

		static bool IsVisible(object value)
		{
			switch (value)
			{
				case null: return false;
				case bool b: return b;
				case string s: return s.Length > 0;
				case ICollection c: return c.Count > 0;
				case IConvertible n when value.GetType().IsPrimitive: return n.ToDouble(CultureInfo.InvariantCulture) != 0;
				default: return true;
			}
		}
	}

	public class MvxInvertedVisibilityValueConverter : MvxVisibilityValueConverter
	{
		protected override bool Inverted { get { return true; } }
	}
}
