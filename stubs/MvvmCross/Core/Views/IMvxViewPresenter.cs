// Stand-in for MvvmCross's IMvxViewPresenter and its base: the platform part that shows a view for a
// request, closes a view model's view, and applies presentation hints (handlers registered per hint
// type first; a close hint otherwise closes its view model).
using System;
using System.Collections.Generic;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform.Platform;

namespace MvvmCross.Core.Views
{
	public interface IMvxViewPresenter
	{
		void Show(MvxViewModelRequest request);
		void ChangePresentation(MvxPresentationHint hint);
		void Close(IMvxViewModel viewModel);
		void AddPresentationHintHandler<THint>(Func<THint, bool> action) where THint : MvxPresentationHint;
	}

	public abstract class MvxBaseViewPresenter : IMvxViewPresenter
	{
		readonly Dictionary<Type, Func<MvxPresentationHint, bool>> hintHandlers = new Dictionary<Type, Func<MvxPresentationHint, bool>>();

		public abstract void Show(MvxViewModelRequest request);

		public abstract void Close(IMvxViewModel viewModel);

		public virtual void ChangePresentation(MvxPresentationHint hint)
		{
			if (HandlePresentationChange(hint))
				return;

			if (hint is MvxClosePresentationHint closeHint)
				Close(closeHint.ViewModelToClose);
			else
				MvxTrace.Warning("Hint ignored {0}", hint.GetType().Name);
		}

		public void AddPresentationHintHandler<THint>(Func<THint, bool> action) where THint : MvxPresentationHint
		{
			hintHandlers[typeof(THint)] = hint => action((THint)hint);
		}

		/// <summary>True when a handler registered for the hint's type took it.</summary>
		protected bool HandlePresentationChange(MvxPresentationHint hint)
		{
			Func<MvxPresentationHint, bool> handler;
			return hintHandlers.TryGetValue(hint.GetType(), out handler) && handler(hint);
		}
	}
}
