/*
 * Lists non-deleted employees and lets the user create, edit and soft-delete them. Rows are built
 * once in name order, then kept current by the Employee change subscription. Creating and deleting
 * only save entities; the handler then inserts, updates or removes rows. Editing navigates to the
 * employee editor with the employee's id.
 */
namespace Inspector.Core.ViewModels
{
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Common.Interfaces;
    using Entities;
    using Interfaces;
    using JetBrains.Annotations;
    using MvvmCross.Core.ViewModels;

    public sealed class EmployeesListViewModel : BaseViewModel
    {
        private readonly IEntityService _entityService;
        private readonly IBusinessLogicService _businessLogicService;
        private readonly IAppSessionService _appSessionService;
        private readonly IPopUpController _popUpController;

        private readonly ObservableCollection<EmployeeRowModel> rows;

        [UsedImplicitly]
        public EmployeesListViewModel(IEntityService entityService, IBusinessLogicService businessLogicService, IAppSessionService appSessionService,
            IPopUpController popUpController)
        {
            _entityService = entityService;
            _businessLogicService = businessLogicService;
            _appSessionService = appSessionService;
            _popUpController = popUpController;

            PresentMasterCommand = new MvxCommand(PresentMaster);
            CreateNewEmployeeCommand = new MvxCommand(CreateNewEmployee);
            EditEmployeeCommand = new MvxCommand<EmployeeRowModel>(EditEmployee);

            // Initial rows are sorted by name; later additions are not re-sorted.
            rows = new ObservableCollection<EmployeeRowModel>(entityService.GetAll<Employee>()
                .Where(e => !e.Deleted)
                .OrderBy(e => e.Name)
                .Select(e => new EmployeeRowModel(e, DeleteEmployee, EditEmployee)));

            // Rows stays current only through this subscription, released together with the view
            // model.
            AddDisposable(entityService.GetEntitiesObservable<Employee>().Subscribe(OnEmployeeEntityChanged));
        }

        public ObservableCollection<EmployeeRowModel> Rows
        {
            get { return rows; }
        }

        public MvxCommand PresentMasterCommand { get; }

        public MvxCommand CreateNewEmployeeCommand { get; }

        public MvxCommand<EmployeeRowModel> EditEmployeeCommand { get; }

        private void PresentMaster()
        {
            ChangePresentation(new ShowMasterPresentationHint());
        }

        /// <summary>
        /// The new employee gets no row here; it appears at the top once the save is reported.
        /// </summary>
        private void CreateNewEmployee()
        {
            var employee = _businessLogicService.GetNewEmployee(null);
            _entityService.Save(employee);
        }

        private void EditEmployee([NotNull] EmployeeRowModel rowModel)
        {
            if (rowModel == null)
                throw new ArgumentNullException("rowModel");
            ShowViewModel<EmployeeEditViewModel>(new { employeeId = rowModel.Employee.Id });
        }

        /// <summary>
        /// The signed-in user cannot delete themselves and gets an alert. Otherwise the employee is
        /// only marked Deleted and saved.
        /// </summary>
        private void DeleteEmployee([NotNull] EmployeeRowModel rowModel)
        {
            if (rowModel.Employee.Id == _appSessionService.User.Id)
            {
                _popUpController.ShowOkAlert(Resources.CantDeleteYourself);
                return;
            }
            rowModel.Employee.Deleted = true;
            _entityService.Save(rowModel.Employee);
        }

        /// <summary>
        /// For each changed employee: unknown and deleted is skipped; unknown and live is inserted
        /// at the top; known and deleted is removed; known and live is refreshed in place. Example:
        /// deleting Bob saves him with Deleted true, and his row is removed here.
        /// </summary>
        private void OnEmployeeEntityChanged([NotNull] Common.EntitiesInfrastructure.EntitiesChangedEventArgs<Employee> args)
        {
            foreach (var employee in args.ChangedEntities)
            {
                // SingleOrDefault throws if two rows match one employee; inserts happen only when
                // no row matches, keeping one row per employee.
                var row = rows.SingleOrDefault(e => e.Employee.Equals(employee));
                if (row == null)
                {
                    if (employee.Deleted)
                        continue;
                    rows.Insert(0, new EmployeeRowModel(employee, DeleteEmployee, EditEmployee));
                }
                else
                {
                    if (employee.Deleted)
                        rows.Remove(row);
                    else
                        row.Update(employee);
                }
            }
        }
    }
}
