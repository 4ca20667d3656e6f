// Stands in for MvvmCross.Droid.Shared.Caching's fragment cache entry (IMvxCachedFragmentInfo, MvxCachedFragmentInfo):
// what a fragment host keeps per fragment tag.
using System;
using MvvmCross.Core.Views;

namespace MvvmCross.Droid.Shared.Caching
{
	public interface IMvxCachedFragmentInfo
	{
		string Tag { get; }
		Type FragmentType { get; }
		Type ViewModelType { get; }
		int ContentId { get; }
		bool AddToBackStack { get; }
		IMvxView CachedFragment { get; set; }
	}

	public class MvxCachedFragmentInfo : IMvxCachedFragmentInfo
	{
		public MvxCachedFragmentInfo(string tag, Type fragmentType, Type viewModelType, int contentId, bool addToBackStack)
		{
			Tag = tag;
			FragmentType = fragmentType;
			ViewModelType = viewModelType;
			ContentId = contentId;
			AddToBackStack = addToBackStack;
		}

		public string Tag { get; }
		public Type FragmentType { get; }
		public Type ViewModelType { get; }
		public int ContentId { get; }
		public bool AddToBackStack { get; }
		public IMvxView CachedFragment { get; set; }
	}
}
