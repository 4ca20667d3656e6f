/*
 * Carries no data, so a presenter can recognise it only by type.
 */
namespace Inspector.Core
{
    using MvvmCross.Core.ViewModels;

    public sealed class ShowMasterPresentationHint : MvxPresentationHint
    { 
    }
}
