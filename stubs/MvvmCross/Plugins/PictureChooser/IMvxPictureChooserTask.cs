// Stand-in for the MvvmCross PictureChooser plugin's IMvxPictureChooserTask: camera or gallery picture
// handed back as a stream, or a cancel.
using System;
using System.IO;

namespace MvvmCross.Plugins.PictureChooser
{
	public interface IMvxPictureChooserTask
	{
		void TakePicture(int maxPixelDimension, int percentQuality, Action<Stream> pictureAvailable, Action assumeCancelled);
		void ChoosePictureFromLibrary(int maxPixelDimension, int percentQuality, Action<Stream> pictureAvailable, Action assumeCancelled);
	}
}
