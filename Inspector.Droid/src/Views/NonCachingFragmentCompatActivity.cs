using Android.Support.V4.App;
using Inspector.Droid.Views.MvvmCrossBackwardCompatibility;
using MvvmCross.Core.ViewModels;
using MvvmCross.Droid.Shared.Caching;

namespace Inspector.Droid.Views
{
	/// <summary>
	/// Fragment host that keeps no fragment for a later show: every request for a fragment builds
	/// a new one with a freshly loaded view model.
	/// </summary>
	public abstract class NonCachingFragmentCompatActivity<TViewModel>
		: InspectorMvxCachingFragmentCompatActivity<TViewModel>
		where TViewModel : class, IMvxViewModel
	{
		protected override void ReplaceFragment(FragmentTransaction ft, IMvxCachedFragmentInfo fragInfo)
		{
			base.ReplaceFragment(ft, fragInfo);
			// Forgetting the fragment makes the next show of this view model type create it anew.
			fragInfo.CachedFragment = null;
		}
	}
}
