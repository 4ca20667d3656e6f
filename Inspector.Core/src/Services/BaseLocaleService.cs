/*
 * Picks the app culture once, at construction, from the device culture that subclasses supply,
 * collapsing it to ru-RU or en-US. GetDeviceCulture runs from the base constructor, before any
 * subclass constructor body.
 */
using System.Globalization;
using Inspector.Core.Interfaces;
using Inspector.Core.WebDto;

namespace Inspector.Core.Services
{
    public abstract class BaseLocaleService : ILocaleService
    {
        protected BaseLocaleService()
        {
            DeviceCulture = GetCulture();
            Resources.Culture = DeviceCulture;
        }

        /// <summary>
        /// Field initializers run before the constructor body, so this array is filled when
        /// GetCulture runs.
        /// </summary>
        private readonly string[] _russianLocales =
            {
                "ru", "ru-RU", "tt-RU", "ba-RU", "sah-RU", "kk-KZ", "be-BY", "ky-KG", "uk-UA", "tg-Cyrl-TJ", "uz-Cyrl-UZ"
            };

        public CultureInfo DeviceCulture { get; }

        public CultureType DeviceCultureType
            => DeviceCulture.Name == "ru-RU"
                ? CultureType.Ru
                : CultureType.En;

        protected abstract CultureInfo GetDeviceCulture();

        private CultureInfo GetCulture()
        {
            var culture = GetDeviceCulture();

            // Ordinal, case-sensitive full-name match: "kk-KZ" gives ru-RU, while "kk" or "fr-FR"
            // gives en-US.
            foreach (var russianLocale in _russianLocales)
                if (russianLocale == culture.Name)
                    return new CultureInfo("ru-RU");

            return new CultureInfo("en-US");
        }
    }
}
