/*
 * Immutable pair of a checklist name and its completion percentage, both fixed in the constructor.
 */
namespace Inspector.Core.ViewModels
{
    public sealed class CheckListResultRowItem
    {
        public CheckListResultRowItem(string checkListName, float percentComplete)
        {
            CheckListName = checkListName;
            PercentComplete = percentComplete;
        }

        public string CheckListName { get; }

        public float PercentComplete { get; }
    }
}
