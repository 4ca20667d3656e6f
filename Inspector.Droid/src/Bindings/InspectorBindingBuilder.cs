/*
 * Adds a custom "Click" target for any Android View to the MvvmCross binding setup, so binding
 * Click to a command uses InspectorViewClickBinding.
 */
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Binding.Droid;

namespace Inspector.Droid.Bindings {
    using Android.Views;

    sealed class InspectorBindingBuilder : MvxAndroidBindingBuilder
    {
        protected override void FillTargetFactories(IMvxTargetBindingFactoryRegistry registry)
        {
            // The base call keeps the standard MvvmCross target factories in place.
            base.FillTargetFactories(registry);

            registry.RegisterCustomBindingFactory<View>(
                InspectorPropertyBindingConstants.View_Click,
                view => new InspectorViewClickBinding(view));
        }
    }
}
