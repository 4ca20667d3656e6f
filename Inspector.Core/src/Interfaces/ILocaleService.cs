using System.Globalization;
using Inspector.Core.WebDto;

namespace Inspector.Core.Interfaces
{
    public interface ILocaleService
    {
        /// <summary>
        /// Целевая культура для форматирования и парсинга информации, установленная на устройстве, либо ru-RU
        /// </summary>     
        CultureInfo DeviceCulture { get; }
        /// <summary>
        /// A CultureType value from the web DTO types, alongside the CultureInfo used for
        /// formatting.
        /// </summary>
        CultureType DeviceCultureType { get; }
    }
}
