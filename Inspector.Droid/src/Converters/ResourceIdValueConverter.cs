/*
 * Turns a resource reference such as "@drawable/icon" into its integer id by looking up the
 * matching static field of the generated Resource class through reflection.
 */
using System;
using System.Globalization;
using System.Linq;
using MvvmCross.Platform.Converters;
using Resource = Inspector.Droid.Resource;


namespace Inspector.Droid.Converters
{
    public sealed class ResourceIdValueConverter : MvxValueConverter<string, int>
    {
        protected override int Convert(string value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return -1;
            }

            // Example: "@drawable/icon" becomes ["drawable", "icon"]. Null input, or text that
            // does not split into exactly two parts, gives -1.
            var splittedResName = value.TrimStart('@').Split('/').ToList();

            if (splittedResName.Count != 2)
            {
                return -1;
            }

            Type resClassType = null;

            // Only drawable and color are handled; "@string/x", for example, gives -1.
            switch (splittedResName[0])
            {
                case "drawable":
                    resClassType = typeof(Resource.Drawable);
                    break;
                case "color":
                    resClassType = typeof(Resource.Color);
                    break;
            }

            return resClassType == null ? -1 : (int)resClassType.GetField(splittedResName[1]).GetValue(null);
        }
    }
}
