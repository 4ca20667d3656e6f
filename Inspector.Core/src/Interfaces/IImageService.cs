using System.Threading.Tasks;
using Inspector.Core.Entities;
using JetBrains.Annotations;

namespace Inspector.Core.Interfaces
{
	/// <summary>
	/// Сервис для работы с фотографиями
	/// </summary>
	public interface IImageService
	{
		/// <summary>
		/// Сохранить данные фотографии в локальное хранилище
		/// </summary>       
		void SaveImageData([NotNull]ImageInfo imageInfo, [NotNull]byte[] imageData);

		/// <summary>
		/// Получить данные фотографии
		/// </summary>	
		Task<byte[]> GetImage([NotNull]ImageInfo imageInfo);

		/// <summary>
		/// Синхронизировать все не загруженные на сервер фотографии
		/// </summary>              
		void SyncImagesIfNeeded();

		/// <summary>
		/// Удалить фотографию
		/// </summary>        
		void DeleteImage([NotNull]ImageInfo image);

		/// <summary>
		/// Получить полный путь для фотографии
		/// </summary>		
		[Pure]
		string GetImagePath([NotNull]ImageInfo imageInfo);

	}
}
