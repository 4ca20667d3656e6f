/*
 * Names the pages the main menu can show: tasks, audits, history or employees.
 */
namespace Inspector.Core.ViewModels
{
    public enum MainMenuState
	{
        Tasks,
		Audits,
		HistoryPage,
        Employees
	}
}
