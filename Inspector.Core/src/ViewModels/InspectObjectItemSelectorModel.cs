/*
 * Picker row for choosing an inspected object and showing its name. The shared Empty instance
 * instead stands for no selection, with IsEmpty true, a null InspectObject and the not-selected
 * label.
 */
using Inspector.Core.Entities;
using Inspector.Core.Interfaces;

namespace Inspector.Core.ViewModels
{
    public class InspectObjectItemSelectorModel : BindablePickerRow
    {
        private InspectObjectItemSelectorModel()
        {
            IsEmpty = true;
            StringView = Resources.EmployeeWorkPlaceNotSelected;
        }

        public InspectObjectItemSelectorModel(InspectObject inspectObject)
        {
            IsEmpty = false;
            InspectObject = inspectObject;
            StringView = inspectObject.Name;
        }

        public InspectObject InspectObject { get; }

        public override bool IsEmpty { get; }

        public static readonly InspectObjectItemSelectorModel Empty = new InspectObjectItemSelectorModel();
    }
}
