/*
 * Gives the base locale service the device culture, taken from the current thread's
 * CultureInfo.CurrentCulture.
 */
using System.Globalization;
using Inspector.Core.Services;

namespace Inspector.Droid.Services
{
    public sealed class LocaleServiceAndroid : BaseLocaleService
    {
        protected override CultureInfo GetDeviceCulture()
        {
            return CultureInfo.CurrentCulture;
        }
    }
}
