// Stand-in for MvvmCross's IMvxViewModelLocator/MvxDefaultViewModelLocator: builds a view model with
// constructor injection, then Init from the parameters, ReloadState from saved state (if any), Start.
using System;
using MvvmCross.Platform;

namespace MvvmCross.Core.ViewModels
{
	public interface IMvxViewModelLocator
	{
		IMvxViewModel Load(Type viewModelType, IMvxBundle parameterValues, IMvxBundle savedState);
	}

	public class MvxDefaultViewModelLocator : IMvxViewModelLocator
	{
		public virtual IMvxViewModel Load(Type viewModelType, IMvxBundle parameterValues, IMvxBundle savedState)
		{
			var viewModel = (IMvxViewModel)Mvx.IocConstruct(viewModelType);
			viewModel.Init(parameterValues ?? new MvxBundle());
			if (savedState != null)
				viewModel.ReloadState(savedState);
			viewModel.Start();
			return viewModel;
		}
	}
}
