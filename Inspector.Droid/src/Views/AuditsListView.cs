using Android.OS;
using Android.Views;
using Inspector.Core.ViewModels;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Droid.Shared.Attributes;
using MvvmCross.Droid.Support.V4;

namespace Inspector.Droid.Views
{
	/// <summary>
	/// Audit templates: start, edit or delete one, add a new one, or copy shared templates. Placed into contentFrame of MainMenuView.
	/// </summary>
	[MvxFragment(typeof(MainMenuViewModel), Resource.Id.contentFrame)]
	public sealed class AuditsListView
		: MvxFragment<AuditsListViewModel>
	{
		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			base.OnCreateView(inflater, container, savedInstanceState);

			return this.BindingInflate(Resource.Layout.AuditsListView, container, false);
		}
	}
}
