/*
 * Checks how ExecutionTaskComparer orders tasks with deadlines, and how many days back each
 * history date filter reaches from a given date. All dates are fixed, so results don't depend on
 * the clock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Inspector.Core.Entities;
using Inspector.Core.Interfaces;
using Inspector.Core.ViewModels;
using Xunit;

namespace Inspector.Tests.Core
{
	public class ExecutionTaskComparerTests
	{
		static readonly DateTime Day = new DateTime(2026, 3, 2);

		[Fact]
		public void ScheduledTasksGoByStartDateBeforeDueDate()
		{
			var early = new ScheduledTask { Name = "early", StartDate = Day, DueDate = Day.AddDays(5) };
			var late = new ScheduledTask { Name = "late", StartDate = Day.AddDays(1), DueDate = Day.AddDays(2) };
			// Shares early's start date but is due sooner, so the due date breaks the tie.
			var sameStart = new ScheduledTask { Name = "same", StartDate = Day, DueDate = Day.AddDays(1) };
			var list = new List<ITaskWithDeadline> { late, early, sameStart };

			list.Sort(new ExecutionTaskComparer());

			// late starts a day after the other two, so it goes last even though early is due
			// three days after it.
			Assert.Equal(new ITaskWithDeadline[] { sameStart, early, late }, list);
		}

		[Fact]
		public void AnExecutionTaskAndAScheduledTaskGoByDueDateOnly()
		{
			var scheduled = new ScheduledTask { StartDate = Day.AddDays(-10), DueDate = Day.AddDays(3) };
			var execution = new ExecutionTask { DueDate = Day.AddDays(1) };

			// The execution task, due day 1, goes before the scheduled one, due day 3, although
			// the scheduled task started ten days earlier.
			Assert.True(new ExecutionTaskComparer().Compare(execution, scheduled) < 0);
			Assert.True(new ExecutionTaskComparer().Compare(scheduled, execution) > 0);
		}
	}

	public class HistoryFilterToDaysConverterTests
	{
		[Theory]
		[InlineData(HistoryFilterByDateType.Today, 0)]
		[InlineData(HistoryFilterByDateType.ThreeDays, 3)]
		[InlineData(HistoryFilterByDateType.SevenDays, 7)]
		[InlineData(HistoryFilterByDateType.ThirtyDays, 30)]
		[InlineData(HistoryFilterByDateType.Year, 365)]
		public void RollingPeriodsCountFixedDays(HistoryFilterByDateType type, int days)
		{
			// Rolling periods give the same count on any date; 18 March is used for each.
			Assert.Equal(days, HistoryFilterToDaysConverter.Convert(type, new DateTime(2026, 3, 18)));
		}

		[Theory]
		[InlineData(2026, 3, 16, 0)] // Monday
		[InlineData(2026, 3, 18, 2)] // Wednesday
		[InlineData(2026, 3, 22, 6)] // Sunday
		public void TheWeekStartsOnMonday(int year, int month, int day, int days)
		{
			// Days since the latest Monday: Wednesday 18 March gives 2, Sunday 22 March gives 6.
			Assert.Equal(days, HistoryFilterToDaysConverter.Convert(HistoryFilterByDateType.Week, new DateTime(year, month, day)));
		}

		[Fact]
		public void TheMonthStartsOnItsFirstDay()
		{
			Assert.Equal(0, HistoryFilterToDaysConverter.Convert(HistoryFilterByDateType.Month, new DateTime(2026, 3, 1)));
			// Days since the month's first: 15 March gives 14.
			Assert.Equal(14, HistoryFilterToDaysConverter.Convert(HistoryFilterByDateType.Month, new DateTime(2026, 3, 15)));
		}
	}
}
