/*
 * Edits an employee's name and which inspect objects the employee is bound to. Init loads the
 * employee, its non-deleted bindings, and builds one selectable row per non-deleted inspect
 * object, preselected where a binding exists. Selection toggles only change row state. On
 * ViewPaused the name is saved and each row's selection is turned into a new binding, a soft
 * delete or a restore.
 */
namespace Inspector.Core.ViewModels
{
    using Common.Extentions;
    using Common.Interfaces;

    using Entities;

    using JetBrains.Annotations;

    using MvvmCross.Core.ViewModels;

    using System;
    using System.Collections.Generic;
    using System.Linq;

    using EmployeeToInspectObjectBinding = Entities.EmployeeToInspectObjectBinding;

    public sealed class EmployeeEditViewModel : BaseViewModel
    {
        private readonly IEntityService _entityService;

        private readonly List<EmployeeToInspectObjectBindingRowModel> _rows =
            new List<EmployeeToInspectObjectBindingRowModel>();

        /// <summary>
        /// Loaded bindings plus ones created in ViewPaused, so a second pause finds them instead of
        /// creating duplicates.
        /// </summary>
        private List<EmployeeToInspectObjectBinding> _existingBindings;

        private string _employeeName;

        private Employee _editableEmployee;

        public EmployeeEditViewModel(IEntityService entityService)
        {
            _entityService = entityService;
            SelectedCommand = new MvxCommand<EmployeeToInspectObjectBindingRowModel>(RowSelected);
        }

        public List<EmployeeToInspectObjectBindingRowModel> Rows
        {
            get { return _rows; }
        }

        public MvxCommand<EmployeeToInspectObjectBindingRowModel> SelectedCommand { get; }

        public string EmployeeName
        {
            get { return _employeeName; }
            set
            {
                _employeeName = value;
                RaisePropertyChanged(() => EmployeeName);
            }
        }

        [UsedImplicitly]
        public void Init(Guid employeeId)
        {
            _editableEmployee = _entityService.Get<Employee>(employeeId);

            _existingBindings = _entityService.GetAll<EmployeeToInspectObjectBinding>(
                        b => !b.Deleted && b.EmployeeId == employeeId);

            // Rows are ordered by object name and hold only whether a binding exists, not the
            // binding itself.
            foreach (var workPlace in _entityService.GetAll<InspectObject>(w => !w.Deleted).OrderBy(w => w.Name))
            {
                var existingBinding = _existingBindings.FirstOrDefault(b => b.InspectObjectId == workPlace.Id);
                _rows.Add(new EmployeeToInspectObjectBindingRowModel(workPlace, existingBinding != null));
            }
        }

        public override void Start()
        {
            EmployeeName = _editableEmployee.Name;
        }

        /// <summary>
        /// Toggles like the row's own SelectedCommand; a null row is ignored.
        /// </summary>
        private void RowSelected(EmployeeToInspectObjectBindingRowModel rowModel)
        {
            if (rowModel == null)
                return;

            rowModel.Selected = !rowModel.Selected;
        }

        public override void ViewPaused()
        {
            base.ViewPaused();

            // A blank name skips saving both the name and every binding change.
            if (_employeeName.IsNullOrWhiteSpace())
                return;

            _editableEmployee.Name = _employeeName;
            _entityService.Save(_editableEmployee);

            foreach (var row in _rows)
            {
                var existingBinding =
                    _existingBindings.FirstOrDefault(
                        b => b.InspectObjectId == row.InspectObject.Id);

                // No binding: one is created only if the row is selected.
                if (existingBinding == null)
                {
                    if (row.Selected)
                    {
                        var newBinding = new EmployeeToInspectObjectBinding
                        {
                            EmployeeId = _editableEmployee.Id,
                            InspectObjectId = row.InspectObject.Id
                        };
                        _existingBindings.Add(newBinding);
                        _entityService.Save(newBinding);
                    }
                }
                else if (row.Selected == existingBinding.Deleted)
                {
                    existingBinding.Deleted = !existingBinding.Deleted;
                    _entityService.Save(existingBinding);
                }
            }
        }
    }
}
