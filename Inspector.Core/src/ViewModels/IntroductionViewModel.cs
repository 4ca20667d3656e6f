/*
 * Introduction screen whose only action opens the main menu with the back stack cleared.
 */
namespace Inspector.Core.ViewModels
{
    using System.Collections.Generic;
    using MvvmCross.Core.ViewModels;

    public class IntroductionViewModel : BaseViewModel
    {
        public void ShowMainMenuViewModel()
        {
            ShowViewModel<MainMenuViewModel>(true);
        }

        /// <summary>
        /// With clearbackstack true, navigation passes no parameters and a presentation bundle
        /// holding the single key PreventBackToPreviousPage with an empty value. With false it is a
        /// plain navigation. Both calls go through base, so they reach the framework overloads
        /// rather than this one.
        /// </summary>
        private void ShowViewModel<TViewModel>(bool clearbackstack) where TViewModel : MvxViewModel
        {
            if (clearbackstack)
            {
                IMvxBundle presentationBundle = new MvxBundle(new Dictionary<string, string>
                                                              {
                                                                  {
                                                                      "PreventBackToPreviousPage", string.Empty
                                                                  }
                                                              });
                base.ShowViewModel<TViewModel>(null, presentationBundle);
            }
            else
            {
                base.ShowViewModel<TViewModel>();
            }
        }
    }
}
