using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Inspector.Core.Entities;

namespace Inspector.Core.Interfaces
{
	/// <summary>
	/// Task photos are bound to a task by its Guid. The optional arguments default to null.
	/// </summary>
	public interface IImagesController
	{
		/// <summary>
		/// Сделать фотографию
		/// </summary>
		void TakeImageForTask(Guid taskId, ImageInfo forReplace = null, Action<ImageInfo> onSuccess = null);

		/// <summary>
		/// Получить фотографию безопасно, тоесть получить null вместо Exception.
		/// </summary>
		Task<KeyValuePair<byte[], ImageInfo>> GetPhotoForTaskSafe(ImageInfo imageInfo);
	}
}
