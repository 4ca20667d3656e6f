/*
 * Empty common base type for history row view models.
 */
using MvvmCross.Core.ViewModels;

namespace Inspector.Core.ViewModels
{
	public abstract class BaseHistoryRowItem : MvxViewModel
	{
	}
}
