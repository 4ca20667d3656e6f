// Stand-in for the MvvmCross File plugin's store: real files on disk under a root folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace MvvmCross.Plugins.File
{
	public class MvxIoFileStore : IMvxFileStore
	{
		public MvxIoFileStore(string rootFolder)
		{
			RootFolder = rootFolder;
			Directory.CreateDirectory(rootFolder);
		}

		public string RootFolder { get; }

		public string FullPath(string path)
		{
			return Path.Combine(RootFolder, path);
		}

		public bool Exists(string path)
		{
			return System.IO.File.Exists(FullPath(path));
		}

		public void EnsureFolderExists(string folderPath)
		{
			Directory.CreateDirectory(FullPath(folderPath));
		}

		public string PathCombine(string items0, string items1)
		{
			return Path.Combine(items0, items1);
		}

		public void WriteFile(string path, IEnumerable<byte> contents)
		{
			System.IO.File.WriteAllBytes(FullPath(path), contents as byte[] ?? contents.ToArray());
		}

		public bool TryReadBinaryFile(string path, out byte[] contents)
		{
			try
			{
				contents = System.IO.File.ReadAllBytes(FullPath(path));
				return true;
			}
			catch (IOException)
			{
				contents = null;
				return false;
			}
			catch (UnauthorizedAccessException)
			{
				contents = null;
				return false;
			}
		}
	}
}
