// Stand-in for the MvvmCross PictureChooser plugin's task: the device (the host, standing for the user)
// gives picture files beforehand with GivePicture; each camera or gallery request takes the next one and
// answers with that file's bytes as they are (no resizing or re-encoding). With nothing given it cancels.
using System;
using System.Collections.Generic;
using System.IO;
using MvvmCross.Platform.Platform;

namespace MvvmCross.Plugins.PictureChooser
{
	public class MvxPictureChooserTask : IMvxPictureChooserTask
	{
		readonly Queue<string> givenPictures = new Queue<string>();

		public void GivePicture(string filePath)
		{
			lock (givenPictures)
			{
				givenPictures.Enqueue(filePath);
			}
		}

		public void TakePicture(int maxPixelDimension, int percentQuality, Action<Stream> pictureAvailable, Action assumeCancelled)
		{
			Answer(pictureAvailable, assumeCancelled);
		}

		public void ChoosePictureFromLibrary(int maxPixelDimension, int percentQuality, Action<Stream> pictureAvailable, Action assumeCancelled)
		{
			Answer(pictureAvailable, assumeCancelled);
		}

		void Answer(Action<Stream> pictureAvailable, Action assumeCancelled)
		{
			string filePath = null;
			lock (givenPictures)
			{
				if (givenPictures.Count > 0)
					filePath = givenPictures.Dequeue();
			}

			if (filePath == null)
			{
				assumeCancelled();
				return;
			}

			byte[] bytes;
			try
			{
				bytes = System.IO.File.ReadAllBytes(filePath);
			}
			catch (IOException e)
			{
				MvxTrace.Error("Picture {0} could not be read: {1}", filePath, e.Message);
				assumeCancelled();
				return;
			}

			using (var stream = new MemoryStream(bytes))
			{
				pictureAvailable(stream);
			}
		}
	}
}
