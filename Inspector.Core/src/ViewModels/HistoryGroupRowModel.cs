/*
 * Header row of a history group, holding the group's title and the averaged completion percent of
 * its audits.
 */
namespace Inspector.Core.ViewModels
{
    public sealed class HistoryGroupRowModel : BaseHistoryRowItem
    {
        public HistoryGroupRowModel(float groupCompletePercent, string text)
        {
            GroupCompletePercent = groupCompletePercent;
            Text = text;
        }

        public float GroupCompletePercent { get; }
        
        public string Text { get; }
    }
}
