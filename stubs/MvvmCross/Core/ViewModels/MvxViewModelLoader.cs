// Stand-in for MvvmCross's IMvxViewModelLoader: what a platform view calls to get the view model of
// the request it was started for, through the application's locator.
namespace MvvmCross.Core.ViewModels
{
	public interface IMvxViewModelLoader
	{
		IMvxViewModel LoadViewModel(MvxViewModelRequest request, IMvxBundle savedState);
	}

	public class MvxViewModelLoader : IMvxViewModelLoader
	{
		readonly IMvxViewModelLocatorCollection locators;

		public MvxViewModelLoader(IMvxViewModelLocatorCollection locators)
		{
			this.locators = locators;
		}

		public IMvxViewModel LoadViewModel(MvxViewModelRequest request, IMvxBundle savedState)
		{
			var locator = locators.FindViewModelLocator(request);
			var parameters = request.ParameterValues == null ? null : new MvxBundle(request.ParameterValues);
			return locator.Load(request.ViewModelType, parameters, savedState);
		}
	}
}
