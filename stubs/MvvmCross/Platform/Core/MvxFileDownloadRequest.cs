// Stand-in for the MvvmCross DownloadCache plugin's MvxFileDownloadRequest (kept in the namespace where
// Core's MvxHttpFileDownloader looks for it): fetches a URL over HTTP and writes the bytes to a path of
// the registered IMvxFileStore.
using System;
using System.Net.Http;
using System.Threading.Tasks;
using MvvmCross.Plugins.File;

namespace MvvmCross.Platform.Core
{
	public class MvxFileDownloadRequest
	{
		static readonly HttpClient Client = new HttpClient();

		public MvxFileDownloadRequest(string url, string downloadPath)
		{
			Url = url;
			DownloadPath = downloadPath;
		}

		public string Url { get; }
		public string DownloadPath { get; }

		public event EventHandler<MvxValueEventArgs<string>> DownloadComplete;
		public event EventHandler<MvxValueEventArgs<Exception>> DownloadFailed;

		public void Start()
		{
			Task.Run(async () =>
			{
				try
				{
					var bytes = await Client.GetByteArrayAsync(Url).ConfigureAwait(false);
					Mvx.Resolve<IMvxFileStore>().WriteFile(DownloadPath, bytes);
				}
				catch (Exception e)
				{
					DownloadFailed?.Invoke(this, new MvxValueEventArgs<Exception>(e));
					return;
				}
				DownloadComplete?.Invoke(this, new MvxValueEventArgs<string>(DownloadPath));
			});
		}
	}
}
