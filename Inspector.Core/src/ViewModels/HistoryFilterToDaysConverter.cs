/*
 * Turns a history date filter into the number of days to step back from now. Week counts back to
 * Monday: DayOfWeek puts Sunday at 0, so Wednesday (3) gives (3 + 6) % 7 = 2. Month counts back to
 * the first, so the 15th gives 14.
 */
using System;
using JetBrains.Annotations;

namespace Inspector.Core.ViewModels
{
    public static class HistoryFilterToDaysConverter
    {
        public static int Convert(HistoryFilterByDateType dateType, DateTime now)
        {
            switch (dateType)
            {
                case HistoryFilterByDateType.Today:
                    return 0;

                case HistoryFilterByDateType.ThreeDays:
                    return 3;

                case HistoryFilterByDateType.Week:
                    return ((int)now.DayOfWeek + 6) % 7; // Start from 0 - monday.

                case HistoryFilterByDateType.SevenDays:
                    return 7;

                case HistoryFilterByDateType.Month:
                    return now.Day - 1;

                case HistoryFilterByDateType.ThirtyDays:
                    return 30;

                case HistoryFilterByDateType.Year:
                    return 365;

                default:
                    throw new InvalidOperationException($"Unknow selectedFilterType={dateType}");
            }
        }
    }
}
