// Stand-in for MvvmCross's IMvxViewDispatcher: view models' navigation requests and hints, passed to the
// presenter on the main thread.
using System;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform.Core;

namespace MvvmCross.Core.Views
{
	public interface IMvxViewDispatcher : IMvxMainThreadDispatcher
	{
		bool ShowViewModel(MvxViewModelRequest request);
		bool ChangePresentation(MvxPresentationHint hint);
	}

	public class MvxViewDispatcher : IMvxViewDispatcher
	{
		readonly IMvxMainThreadDispatcher mainThreadDispatcher;
		readonly IMvxViewPresenter presenter;

		public MvxViewDispatcher(IMvxMainThreadDispatcher mainThreadDispatcher, IMvxViewPresenter presenter)
		{
			this.mainThreadDispatcher = mainThreadDispatcher;
			this.presenter = presenter;
		}

		public bool RequestMainThreadAction(Action action, bool maskExceptions = true)
		{
			return mainThreadDispatcher.RequestMainThreadAction(action, maskExceptions);
		}

		public bool ShowViewModel(MvxViewModelRequest request)
		{
			return RequestMainThreadAction(() => presenter.Show(request));
		}

		public bool ChangePresentation(MvxPresentationHint hint)
		{
			return RequestMainThreadAction(() => presenter.ChangePresentation(hint));
		}
	}
}
