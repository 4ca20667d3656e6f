// Stand-in for MvvmCross's MvxValueConverter<TFrom, TTo>: a typed converter; a value of another type
// converts as default(TFrom).
using System;
using System.Globalization;

namespace MvvmCross.Platform.Converters
{
	public abstract class MvxValueConverter<TFrom, TTo> : IMvxValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return Convert(value is TFrom from ? from : default(TFrom), targetType, parameter, culture);
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return ConvertBack(value is TTo to ? to : default(TTo), targetType, parameter, culture);
		}

		protected virtual TTo Convert(TFrom value, Type targetType, object parameter, CultureInfo culture)
		{
			// This stub throws NotSupportedException when the typed Convert is not overridden,
			// where MvvmCross throws NotImplementedException.
			throw new NotSupportedException(GetType().Name + " does not convert");
		}

		protected virtual TFrom ConvertBack(TTo value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException(GetType().Name + " does not convert back");
		}
	}
}
