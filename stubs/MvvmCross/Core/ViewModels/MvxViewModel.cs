// Stand-in for MvvmCross's IMvxViewModel/MvxViewModel: the lifecycle the view model loader drives
// (Init from the request's parameters, ReloadState from saved state, Start) and SaveState.
namespace MvvmCross.Core.ViewModels
{
	public interface IMvxViewModel
	{
		void Init(IMvxBundle parameters);
		void ReloadState(IMvxBundle state);
		void Start();
		void SaveState(IMvxBundle state);
	}

	public abstract class MvxViewModel : MvxNavigatingObject, IMvxViewModel
	{
		/// <summary>Calls the view model's public Init methods, their parameters filled from the bundle by name.</summary>
		void IMvxViewModel.Init(IMvxBundle parameters)
		{
			InitFromBundle(parameters);
		}

		void IMvxViewModel.ReloadState(IMvxBundle state)
		{
			ReloadFromBundle(state);
		}

		void IMvxViewModel.SaveState(IMvxBundle state)
		{
			SaveStateToBundle(state);
		}

		public virtual void Start()
		{
		}

		protected virtual void InitFromBundle(IMvxBundle parameters)
		{
			MvxBundleMethods.CallBundleMethods(this, "Init", parameters);
		}

		protected virtual void ReloadFromBundle(IMvxBundle state)
		{
		}

		protected virtual void SaveStateToBundle(IMvxBundle bundle)
		{
		}
	}
}
