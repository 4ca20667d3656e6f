/*
 * Binding converter returning the negation of a boolean; only the forward Convert is overridden.
 */
using System;
using System.Globalization;
using MvvmCross.Platform.Converters;

namespace Inspector.Core.ViewConverters
{
    public sealed class NotValueConverter : MvxValueConverter<bool, bool>
    {
        protected override bool Convert(bool value, Type targetType, object parameter, CultureInfo culture)
        {
            return !value;
        }
    }
}
