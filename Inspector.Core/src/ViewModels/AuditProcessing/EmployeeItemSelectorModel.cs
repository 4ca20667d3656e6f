/*
 * Wraps an Employee as a picker row; the shared Empty row shows the not-selected text and reports
 * IsEmpty.
 */
namespace Inspector.Core.ViewModels.AuditProcessing
{
    using Entities;

    public sealed class EmployeeItemSelectorModel : BindablePickerRow
    {
        public static readonly EmployeeItemSelectorModel Empty = new EmployeeItemSelectorModel();

        private EmployeeItemSelectorModel()
        {
            IsEmpty = true;
            StringView = Resources.EmployeeNotSelected;
        }

        public EmployeeItemSelectorModel(Employee employee)
        {
            Employee = employee;
            IsEmpty = false;
            // The employee must not be null, since its Name becomes the row's display text.
            StringView = Employee.Name;
        }

        public override bool IsEmpty { get; }

        public Employee Employee { get; }
    }
}
