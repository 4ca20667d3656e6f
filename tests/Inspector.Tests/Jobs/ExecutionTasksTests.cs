/*
 * Registers a shop organization on one device, adds execution tasks with a photo and with a
 * status, and creates one from an audit row. Scheduled tasks are then seeded straight into the
 * server database. A second device logs in, checks what arrived, edits a scheduled task and
 * filters the completed tasks. The first device's next run must show that edit. SeedScheduledTasks
 * reads the account row written by the registration, so it has to run after the first device's
 * run. After returns the screen printed after a typed line, Row builds a regex for one listed
 * task, and SyncTests imports After statically.
 */
using System;
using System.IO;
using System.Linq;
using Inspector.Tests.Droid;
using Inspector.Tests.Server;
using Newtonsoft.Json;
using SQLite;
using Xunit;

namespace Inspector.Tests.Jobs
{
	/// <summary>Job 11: execution and scheduled tasks, listed, filtered, edited with photos, kept after a sync round trip.</summary>
	public class ExecutionTasksTests : IClassFixture<ServerFixture>
	{
		/// <summary>
		/// Used by the registration lines and by SeedScheduledTasks, which finds the account row by
		/// this login.
		/// </summary>
		const string Login = "admin@tasks.example";
		readonly ServerFixture server;

		public ExecutionTasksTests(ServerFixture server)
		{
			this.server = server;
		}

		[Fact]
		public void TasksAreAddedEditedFilteredAndKeptAfterASyncRoundTrip()
		{
			using var first = new Device(server);
			// The photo file lives in the first device's folder and is removed when that device is
			// disposed.
			var photo = Path.Combine(first.Home, "door.png");
			File.WriteAllBytes(photo, Png);
			var text = first.Run(
				"do RegisterCommand", "press Register", "set Name Task Service", "set Email " + Login, "set Phone 5550100",
				"set Password secret1", "set OrganizationType OrganizationTypes[1]", "do RegisterOrganizationCommand", "click btnStart",
				"do AddNewExecutionTaskCommand",
				"do SaveAndCloseCommand",
				"press OK",
				"set Description Fix the door",
				"set AssigneeEmployee AvailableEmployes[1]",
				"photo " + photo,
				"do TakePhotoCommand",
				"choose 0",
				"do SaveAndCloseCommand",
				"do AddNewExecutionTaskCommand",
				"set Description Paint the wall",
				"set SelectedStatus StatusModels[2]",
				"do SaveAndCloseCommand",
				"do ShowFilterSelectorCommand",
				"choose 1",
				"menu shopping",
				"do Audits[0].StartAuditCommand",
				"do StartAuditCommand",
				"do Rows[0].CreateNewExecutionTaskCommand",
				"set Description Replace broken shelf",
				"do SaveAndCloseCommand");

			// The first SaveAndCloseCommand, typed before any description was set, is refused with
			// this message.
			Assert.Contains("message: Please set the task name first", After(text, "do SaveAndCloseCommand"));
			Assert.Matches(@"PhotoModel1: \{PhotoData\(73 items\)", After(text, "choose 0"));
			// Occurrence 3 is the save of Paint the wall, whose status was set to StatusModels[2];
			// only Fix the door remains among the active tasks.
			var active = After(text, "do SaveAndCloseCommand", 3);
			Assert.Contains("ExecutionTasks: 1 items", active);
			Assert.Matches(Row(0, "Fix the door", "Wait for execution"), active);
			// Choosing 1 in the filter selector switches the list to tasks that are done.
			var completed = After(text, "choose 1");
			Assert.Contains("ExecutionTasks: 1 items", completed);
			Assert.Matches(Row(0, "Paint the wall", "Done"), completed);
			Assert.Contains("SourceAuditName: \"Sales floor: ", After(text, "do Rows[0].CreateNewExecutionTaskCommand"));
			// Occurrence 4 is the save of the task created from the audit's first row; that row
			// now shows a bound task.
			Assert.Matches(@"\[0\] .*ContainsBindedExecutionTask=True", After(text, "do SaveAndCloseCommand", 4));

			// Must follow the first run, because the account row it reads is written by the
			// registration.
			SeedScheduledTasks();

			using var second = new Device(server);
			text = second.Run(
				"set Login " + Login, "set Password secret1", "do LoginCommand",
				"do ExecutionTasks[0].ShowExecutionTaskEditCommand",
				"back",
				"do ExecutionTasks[2].ShowExecutionTaskEditCommand",
				"set SelectedStatus StatusModels[1]",
				"set AssigneeEmployee AvailableEmployes[0]",
				"do SaveAndCloseCommand",
				"do ShowFilterSelectorCommand",
				"choose 1");

			// The active list holds the two waiting tasks from the first device and the seeded
			// weekly check; Clean the freezer and Count the stock appear only under the completed
			// filter below.
			var list = After(text, "do LoginCommand");
			Assert.Contains("ExecutionTasks: 3 items", list);
			Assert.Matches(Row(0, "Fix the door", "Wait for execution"), list);
			Assert.Matches(Row(1, "Replace broken shelf", "Wait for execution"), list);
			Assert.Matches(Row(2, "Weekly fridge check", "Wait for execution"), list);
			var edit = After(text, "do ExecutionTasks[0].ShowExecutionTaskEditCommand");
			Assert.Contains("Description: \"Fix the door\"", edit);
			Assert.Contains("AssigneeEmployee: {IsEmpty=False, StringView=\"Administrator\"}", edit);
			Assert.Matches(@"PhotoModel1: \{PhotoData\(73 items\)", edit);
			var scheduled = After(text, "do ExecutionTasks[2].ShowExecutionTaskEditCommand");
			Assert.Contains("IsExecutionTask: False", scheduled);
			// Its photo, which has no employee, is listed too.
			Assert.Matches(@"PhotoModel1: \{PhotoData\(73 items\)", scheduled);
			// StatusModels[1] is listed as In progress.
			Assert.Matches(Row(2, "Weekly fridge check", "In progress"), After(text, "do SaveAndCloseCommand"));
			completed = After(text, "choose 1");
			Assert.Contains("ExecutionTasks: 3 items", completed);
			Assert.Matches(Row(0, "Paint the wall", "Done"), completed);
			Assert.Matches(Row(1, "Count the stock", "Done"), completed);
			// Clean the freezer was seeded as waiting but was due two days ago, and the device
			// lists it as missed.
			Assert.Matches(Row(2, "Clean the freezer", "Missed"), completed);

			// The first device's next run picks up the status set on the second device.
			text = first.Run("wait");
			Assert.Matches(Row(2, "Weekly fridge check", "In progress"), After(text, "wait"));
		}

		/// <summary>
		/// Scheduled tasks are made only by the real backend's planner; nothing in the server stand-in creates one,
		/// so they are written straight into its storage (one JSON row per entity, the next server revision).
		/// </summary>
		void SeedScheduledTasks()
		{
			using var db = new SQLiteConnection(server.DataBasePath);
			// Single throws unless exactly one account has this login, so a missing registration
			// fails here.
			var account = db.Query<AccountRow>("select EmployeeId, ChainId from Account where Login = ?", Login).Single();
			var template = Guid.NewGuid();
			var now = DateTime.UtcNow;
			// The revision is computed inside the insert as the table maximum plus one, or 1 if
			// the table is empty, so each Put gets a higher revision than the one before.
			Guid Put(string type, object entity)
			{
				// Id is read by reflection because the entities are anonymous types.
				var id = (Guid)entity.GetType().GetProperty("Id").GetValue(entity);
				db.Execute("insert into EntityRow (Key, ChainId, Type, Id, Revision, Deleted, Json) values (?, ?, ?, ?, (select ifnull(max(Revision), 0) + 1 from EntityRow), 0, ?)",
					type + "/" + id, account.ChainId.ToString(), type, id.ToString(), JsonConvert.SerializeObject(entity));
				return id;
			}

			// All seeded tasks share one template id, which the binding below ties to the
			// account's employee.
			object Task(string name, DateTime start, DateTime due, string status, Guid? assignee) => new
			{
				Id = Guid.NewGuid(), Name = name, Deleted = false, InspectedObjectId = (Guid?)null, StartDate = start, DueDate = due, TemplateId = template,
				AssigneeId = assignee, ProcessedAuditId = (Guid?)null, CloseDate = (DateTime?)null, Status = status, AuditTemplateId = (Guid?)null, Comment = (string)null
			};

			Put("ScheduledTaskToEmployeeBindings", new { Id = Guid.NewGuid(), EmployeeId = account.EmployeeId, ScheduledTaskTemplateId = template, Deleted = false });
			// Started an hour ago and due in a day, so it is listed among the active tasks.
			var weekly = Put("ScheduledTasks", Task("Weekly fridge check", now.AddHours(-1), now.AddDays(1), "WaitForExecution", null));
			var image = Guid.NewGuid();
			// The image bytes are stored under the same id as the ImageInfos row; that row's Url
			// ends with the id in N format, 32 hex digits without dashes.
			db.Execute("insert into ImageBlob (Id, ChainId, Data) values (?, ?, ?)", image.ToString(), account.ChainId.ToString(), Png);
			Put("ImageInfos", new { Id = image, Deleted = false, Url = server.BaseUrl + "/Images/" + image.ToString("N"), TaskId = weekly, EmployeeId = (Guid?)null, DateTime = now });
			Put("ScheduledTasks", Task("Clean the freezer", now.AddDays(-3), now.AddDays(-2), "WaitForExecution", null));
			Put("ScheduledTasks", Task("Count the stock", now.AddDays(-2), now.AddDays(-1), "Done", account.EmployeeId));
		}

		/// <summary>
		/// The same bytes serve as the device photo and as the seeded image blob.
		/// </summary>
		static readonly byte[] Png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAQAAAAECAIAAAAmkwkpAAAAEElEQVR4nGP4z8AARwzEcQCukw/x0F8jngAAAABJRU5ErkJggg==");

		/// <summary>
		/// The two lookaheads let the description and the status appear in either order on the
		/// row's line; \s+ matches the row's indent.
		/// </summary>
		static string Row(int index, string description, string status) =>
			$@"(?m)^\s+\[{index}\] (?=.*Description=""{description}"")(?=.*TaskStatusInStringView=""{status}"")";

		/// <summary>The screen the device showed after the given occurrence of a typed line.</summary>
		internal static string After(string text, string line, int occurrence = 1)
		{
			// Starting at -1 makes the first search begin at index 0; each later search starts
			// just past the previous hit, so the loop lands on the given occurrence.
			var at = -1;
			for (var i = 0; i < occurrence; i++)
			{
				// A newline is required on both sides, so only a whole typed line matches and not
				// a longer one that begins with it.
				at = text.IndexOf("\n> " + line + "\n", at + 1, StringComparison.Ordinal);
				Assert.True(at >= 0, "no step '" + line + "' (" + (i + 1) + ") in:\n" + text);
			}

			var end = text.IndexOf("\n> ", at + 1, StringComparison.Ordinal);
			// The result starts at the newline before the typed line and runs to the next typed
			// line, or to the end of the output after the last step.
			return end < 0 ? text.Substring(at) : text.Substring(at, end - at);
		}

		/// <summary>
		/// SQLite-net fills both properties from the two selected columns.
		/// </summary>
		sealed class AccountRow
		{
			public Guid EmployeeId { get; set; }
			public Guid ChainId { get; set; }
		}
	}
}
