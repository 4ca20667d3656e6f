namespace Inspector.Core.ViewModels
{
    /// <summary>
    /// Both the calendar-style periods and the rolling day-count periods are listed.
    /// </summary>
    public enum HistoryFilterByDateType
    {
        Today,
        ThreeDays,
        Week,
        SevenDays,
        Month,
        ThirtyDays,
        Year
    }

    public enum HistoryGroupingType
    {
        ByAudits,
        ByRestaurants,
        ByDate
    }
}
