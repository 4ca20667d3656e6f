// Stand-in for MvvmCross's IMvxValueConverter: a binding's value converter.
using System;
using System.Globalization;

namespace MvvmCross.Platform.Converters
{
	public interface IMvxValueConverter
	{
		object Convert(object value, Type targetType, object parameter, CultureInfo culture);
		object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
	}
}
