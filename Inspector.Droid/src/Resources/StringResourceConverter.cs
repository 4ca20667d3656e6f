/*
 * Turns a resource key into its localized string from the core resource set. This is one-way only,
 * and ConvertBack throws.
 */
using System;
using System.Globalization;
using System.Resources;
using MvvmCross.Platform.Converters;
using CoreResources = Inspector.Core.Resources;

namespace Inspector.Droid.Resources
{
    public sealed class StringResourceConverter : IMvxValueConverter
    {
        private static readonly ResourceManager Manager = CoreResources.ResourceManager;
        /// <summary>
        /// The static field holds the culture read when the class first initializes, and it is used
        /// in place of the binding's culture argument.
        /// </summary>
        private static readonly CultureInfo Culture = CoreResources.Culture;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Manager.GetString((string)value, Culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
