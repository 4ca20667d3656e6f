/*
 * Selectable row pairing one inspect object with whether the edited employee is bound to it; every
 * change to Selected raises a property-changed notification.
 */
namespace Inspector.Core.ViewModels
{
    using Entities;

    using JetBrains.Annotations;

    using MvvmCross.Core.ViewModels;

    public sealed class EmployeeToInspectObjectBindingRowModel : BaseViewModel
    {
        private readonly InspectObject _inspectObject;

        private bool _selected;

        public EmployeeToInspectObjectBindingRowModel([NotNull] InspectObject inspectObject, bool selected)
        {
            _inspectObject = inspectObject;
            _selected = selected;
            // Tapping the row flips its own selection; nothing is saved until the owning editor
            // pauses.
            SelectedCommand = new MvxCommand(() => Selected = !Selected);
        }

        public InspectObject InspectObject
        {
            get { return _inspectObject; }
        }

        public MvxCommand SelectedCommand { get; }

        public bool Selected
        {
            get { return _selected; }
            set
            {
                _selected = value;
                RaisePropertyChanged(() => Selected);
            }
        }
    }
}
