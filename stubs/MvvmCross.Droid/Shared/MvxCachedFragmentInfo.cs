// Stands in for MvvmCross.Droid.Shared.Caching's fragment cache entry (IMvxCachedFragmentInfo, MvxCachedFragmentInfo):
// what a fragment host keeps per fragment tag.
using MvvmCross.Core.Views;

namespace MvvmCross.Droid.Shared.Caching
{
	public interface IMvxCachedFragmentInfo
	{
		string Tag { get; }
		int ContentId { get; }
		bool AddToBackStack { get; }
		IMvxView CachedFragment { get; set; }
	}

	public class MvxCachedFragmentInfo : IMvxCachedFragmentInfo
	{
		public MvxCachedFragmentInfo(string tag, int contentId, bool addToBackStack)
		{
			Tag = tag;
			ContentId = contentId;
			AddToBackStack = addToBackStack;
		}

		public string Tag { get; }
		public int ContentId { get; }
		public bool AddToBackStack { get; }
		public IMvxView CachedFragment { get; set; }
	}
}
