/*
 * Row for one employee in a list: exposes the name for binding and turns the row's delete and edit
 * commands into calls to callbacks supplied by the owning list.
 */
namespace Inspector.Core.ViewModels
{
    using System;
    using Entities;
    using JetBrains.Annotations;
    using MvvmCross.Core.ViewModels;

    public sealed class EmployeeRowModel : BaseViewModel
    {
        private string employeeName;

        private Employee employee;

        public EmployeeRowModel([NotNull] Employee employee,
                                [NotNull] Action<EmployeeRowModel> deleteAction, 
                                [NotNull] Action<EmployeeRowModel> editAction)
        {
            this.employee = employee;
            // The commands pass this row to the callbacks, so the owner decides what deleting or
            // editing means.
            DeleteEmployeeCommand = new MvxCommand(() => deleteAction.Invoke(this));
            EditEmployeeCommand = new MvxCommand(() => editAction.Invoke(this));
            Update(employee);
        }

        public Employee Employee
        {
            get { return employee; }
        }

        public string EmployeeName
        {
            get { return employeeName; }
            private set
            {
                employeeName = value;
                RaisePropertyChanged(() => EmployeeName);
            }
        }

        public MvxCommand DeleteEmployeeCommand { get; }

        public MvxCommand EditEmployeeCommand { get; }

        /// <summary>
        /// Replaces the held employee and refreshes the bound name, so a list can reuse the row
        /// after the entity changes.
        /// </summary>
        public void Update([NotNull] Employee newEmployee)
        {
            if (newEmployee == null)
                throw new ArgumentNullException("newEmployee");
            employee = newEmployee;
            EmployeeName = newEmployee.Name;
        }
    }
}
