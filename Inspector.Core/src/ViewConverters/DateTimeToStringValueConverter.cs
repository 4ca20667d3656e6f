/*
 * Binding converter that formats a DateTime with ToFullDateWithoutSeconds using Resources.Culture,
 * ignoring the culture the binding passes.
 */
using System;
using System.Globalization;
using Common.Extentions;
using MvvmCross.Platform.Converters;

namespace Inspector.Core.ViewConverters
{
    public sealed class DateTimeToStringValueConverter : MvxValueConverter<DateTime, string>
    {
        protected override string Convert(DateTime value, Type targetType, object parameter, CultureInfo culture)
        {
            return value.ToFullDateWithoutSeconds(Resources.Culture);
        }
    }
}
