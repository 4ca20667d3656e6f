// Stand-in for the MvvmCross File plugin's IMvxFileStore: files under the app's own folder, by relative path.
using System.Collections.Generic;

namespace MvvmCross.Plugins.File
{
	public interface IMvxFileStore
	{
		bool Exists(string path);
		void EnsureFolderExists(string folderPath);
		string PathCombine(string items0, string items1);
		void WriteFile(string path, IEnumerable<byte> contents);
		bool TryReadBinaryFile(string path, out byte[] contents);
	}
}
