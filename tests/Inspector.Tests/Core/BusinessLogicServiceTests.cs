/*
 * Checks BusinessLogicService's rules on templates, audits and scheduled tasks. Each test builds
 * its own CoreStore, saves the rows it needs through it, calls store.Logic and reads results back
 * through store.Entities, so what is asserted is the stored state and not only the returned
 * objects. The ordering tests rely on live rows keeping a gapless Order from 0, while deleted rows
 * stay stored with Deleted set.
 */
using System;
using System.Linq;
using Inspector.Core.Entities;
using Xunit;

namespace Inspector.Tests.Core
{
	public class BusinessLogicServiceTests
	{
		[Fact]
		public void NewTaskGoesAfterTheLiveTasksWithItsTypeDefaults()
		{
			var store = new CoreStore();
			var checkList = store.Save(new CheckListTemplate { Name = "block" });
			store.Save(new TaskTemplate { CheckListId = checkList.Id, Order = 0 });
			store.Save(new TaskTemplate { CheckListId = checkList.Id, Order = 1 });
			// A deleted task at the next free order must not count toward the new task's position.
			store.Save(new TaskTemplate { CheckListId = checkList.Id, Order = 2, Deleted = true });

			var mark = store.Logic.GetNewTaskTemplate(checkList, TaskType.Mark);
			var text = store.Logic.GetNewTaskTemplate(checkList, TaskType.TextSingleLine);

			// Only orders 0 and 1 are live, so the new task is expected at Order 2; a Mark task
			// gets weight 50 and max value 5, while a single-line text task gets 0 for both.
			Assert.Equal((2, 50, 5, checkList.Id), (mark.Order, mark.Weight, mark.MaxValue, mark.CheckListId));
			Assert.Equal((0, 0), (text.Weight, text.MaxValue));
		}

		[Fact]
		public void DeletingATaskMarksItAndClosesTheOrderGap()
		{
			var store = new CoreStore();
			var checkListId = Guid.NewGuid();
			// Four tasks named t0 to t3 with orders 0 to 3 in one check list.
			var tasks = Enumerable.Range(0, 4).Select(i => store.Save(new TaskTemplate { CheckListId = checkListId, Order = i, Name = "t" + i })).ToList();

			store.Logic.DeleteTask(tasks[1]);

			Assert.True(store.Entities.Get<TaskTemplate>(tasks[1].Id).Deleted);
			var live = store.Entities.GetAll<TaskTemplate>(t => !t.Deleted).OrderBy(t => t.Order).Select(t => t.Name + ":" + t.Order);
			// t1 stays stored but marked deleted, and each later task moves down by one: t2 from 2
			// to 1 and t3 from 3 to 2.
			Assert.Equal(new[] { "t0:0", "t2:1", "t3:2" }, live);
		}

		[Fact]
		public void DeletingACheckListMarksItAndClosesTheOrderGap()
		{
			var store = new CoreStore();
			var audit = store.Save(new AuditTemplate { Name = "audit" });
			var lists = Enumerable.Range(0, 3).Select(i => store.Save(new CheckListTemplate { AuditTemplateId = audit.Id, Order = i, Name = "c" + i })).ToList();

			store.Logic.DeleteCheckList(lists[0]);

			Assert.True(store.Entities.Get<CheckListTemplate>(lists[0].Id).Deleted);
			var live = store.Entities.GetAll<CheckListTemplate>(c => !c.Deleted).OrderBy(c => c.Order).Select(c => c.Name + ":" + c.Order);
			Assert.Equal(new[] { "c1:0", "c2:1" }, live);
			// Two live lists now hold orders 0 and 1, so a new check list is expected at Order 2.
			Assert.Equal(2, store.Logic.GetNewCheckList(audit).Order);
		}

		[Fact]
		public void StartingAnAuditCopiesEveryLiveTaskAndSkipsEmptyCheckLists()
		{
			var store = new CoreStore();
			var audit = store.Save(new AuditTemplate { Name = "audit" });
			var filled = store.Save(new CheckListTemplate { AuditTemplateId = audit.Id, Name = "filled", Order = 0, RequireVerifiable = true });
			store.Save(new CheckListTemplate { AuditTemplateId = audit.Id, Name = "empty", Order = 1 });
			store.Save(new TaskTemplate { CheckListId = filled.Id, Name = "q", Question = "ok?", Weight = 50, TaskType = TaskType.Question, Order = 0 });
			// A deleted task in the filled list, and a list with no tasks at all, must both be
			// left out of the started audit.
			store.Save(new TaskTemplate { CheckListId = filled.Id, Name = "gone", Deleted = true });

			var processed = store.Logic.GenerateProcessedAuditWithAllTasks(audit);

			// Reads the audit back from the store so the check covers the saved check lists and
			// tasks, not only the returned object.
			var stored = store.Logic.GetProcessedCheckListsWithTasks(store.Entities.Get<ProcessedAudit>(processed.Id));
			var checkList = Assert.Single(stored.Keys);
			var task = Assert.Single(stored[checkList]);
			Assert.Equal((audit.Id, store.User.Id), (processed.AuditTemplateId, processed.InspectorId));
			Assert.Equal(("filled", filled.Id, true), (checkList.Name, checkList.CheckListTemplateId.Value, checkList.RequireVerifiable));
			// The copied task keeps the template's name, question and weight, and starts
			// unanswered as NotSelected.
			Assert.Equal(("q", "ok?", 50, CheckResultType.NotSelected), (task.Name, task.Question, task.Weight, task.CheckResult));
		}

		[Fact]
		public void CompletionPercentLeavesSkippedTasksOutAndMatchesTheHistoryReport()
		{
			var store = new CoreStore();
			var template = store.Save(new AuditTemplate { Name = "audit" });
			var place = store.Save(new InspectObject { Name = "shop" });
			var audit = store.Save(new ProcessedAudit { Name = "audit", AuditTemplateId = template.Id, SelectedInspectObjectId = place.Id, InspectorId = store.User.Id, StartTime = DateTime.Now });
			var checkList = store.Save(new ProcessedCheckList { ProcessedAuditId = audit.Id });
			store.Save(new ProcessedTask { ProcessedCheckListId = checkList.Id, TaskType = TaskType.Mark, Weight = 50, Multiplier = 0.8, CheckResult = CheckResultType.Yes });
			store.Save(new ProcessedTask { ProcessedCheckListId = checkList.Id, TaskType = TaskType.Question, Weight = 50, Multiplier = 1, CheckResult = CheckResultType.Yes });
			store.Save(new ProcessedTask { ProcessedCheckListId = checkList.Id, TaskType = TaskType.Question, Weight = 50, Multiplier = 0, CheckResult = CheckResultType.Skip });

			// 90 matches weight times multiplier summed over the answered tasks (50 × 0.8 + 50 × 1
			// = 90) out of their weights (100); counting the skipped task's weight of 50 would
			// give 60 instead.
			Assert.Equal(90f, store.Logic.CalculateAuditCompletePercent(audit));
			Assert.Equal(90f, store.Logic.CalculateCheckListCompletePercent(checkList));
			var row = Assert.Single(store.Logic.GetHistoryReportTasks());
			// The history report row must show the same percent and take its names from the audit
			// template and the inspected object.
			Assert.Equal((90f, "audit", "shop"), (row.PercentOfCompletedTasks, row.AuditTemplateName, row.InspectObjectName));
		}

		[Fact]
		public void OnlyAnAdminOrTheAuditsInspectorMayEditIt()
		{
			var inspector = new CoreStore();
			// The signed-in employee is an admin in this store only.
			var admin = new CoreStore(userIsAdmin: true);
			var own = new ProcessedAudit { InspectorId = inspector.User.Id };
			var othersAudit = new ProcessedAudit { InspectorId = Guid.NewGuid() };

			Assert.True(inspector.Logic.CurrentUserCanEditAudit(own));
			// A plain inspector may edit only audits whose InspectorId is their own.
			Assert.False(inspector.Logic.CurrentUserCanEditAudit(othersAudit));
			Assert.True(admin.Logic.CurrentUserCanEditAudit(othersAudit));
		}

		[Fact]
		public void ScheduledTasksSplitIntoActiveAndFinishedForTheirEmployees()
		{
			var store = new CoreStore();
			var templateId = Guid.NewGuid();
			// Binds the signed-in user to templateId; the tasks below reach that user only through
			// this TemplateId.
			store.Save(new ScheduledTaskToEmployeeBinding(Guid.NewGuid(), store.User.Id, false, templateId));
			// A fixed now keeps each task's place in the split independent of the clock.
			var now = new DateTime(2026, 3, 2, 12, 0, 0, DateTimeKind.Utc);
			ScheduledTask Task(string name, ScheduledTaskStatus status, DateTime start, DateTime due) =>
				store.Save(new ScheduledTask { Name = name, TemplateId = templateId, Status = status, StartDate = start, DueDate = due });
			Task("waiting", ScheduledTaskStatus.WaitForExecution, now.AddHours(-1), now.AddDays(1));
			Task("taken", ScheduledTaskStatus.InProgress, now.AddHours(-2), now.AddHours(3));
			// Still waiting but past its due time, so it is expected among the finished tasks, not
			// the active ones.
			Task("late today", ScheduledTaskStatus.WaitForExecution, now.AddHours(-3), now.AddHours(-1));
			Task("done", ScheduledTaskStatus.Done, now.AddDays(-2), now.AddDays(1));
			Task("missed", ScheduledTaskStatus.Missed, now.AddDays(-3), now.AddDays(-1));
			// Done but due eight days before now, so it is expected in neither list, unlike
			// "done", which is due tomorrow.
			Task("old", ScheduledTaskStatus.Done, now.AddDays(-9), now.AddDays(-8));

			var active = store.Logic.ActiveTasks(now, store.User.Id).Select(t => t.Name).OrderBy(n => n);
			var finished = store.Logic.CompletedAndMissedTasks(now, store.User.Id).Select(t => t.Name).OrderBy(n => n);

			Assert.Equal(new[] { "taken", "waiting" }, active);
			Assert.Equal(new[] { "done", "late today", "missed" }, finished);
		}
	}
}
