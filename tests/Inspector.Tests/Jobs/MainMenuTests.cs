/*
 * Opens each drawer page in turn and checks that it is shown inside the main menu with only its
 * own item checked. It then clears the admin flag of the stored employees on the server and checks
 * that a login on a second device shows no employees item.
 */
using Inspector.Tests.Droid;
using Inspector.Tests.Server;
using SQLite;
using Xunit;

namespace Inspector.Tests.Jobs
{
	/// <summary>The main menu's drawer, through the device host.</summary>
	public class MainMenuTests : IClassFixture<ServerFixture>
	{
		readonly ServerFixture server;

		public MainMenuTests(ServerFixture server)
		{
			this.server = server;
		}

		[Fact]
		public void TheDrawerOpensEachPageAndChecksItsItem()
		{
			using var device = new Device(server);
			var text = device.Run([.. LoginTests.Register("admin@menu.example", "secret1"),
				"menu shopping", "menu history", "menu employee", "menu notifications"]);

			foreach (var (item, view) in new[] { ("shopping", "AuditsListView"), ("history", "HistoryView"), ("employee", "EmployeesListView"), ("notifications", "ExecutionTasksView") })
			{
				var screen = LoginTests.After(text, "menu " + item);
				Assert.StartsWith("== MainMenuView \"MainMenuView\" > " + view + " ", screen);
				Assert.Matches("drawer menu: .*" + item + " \"[^\"]+\" \\(checked\\)", screen);
				Assert.Single(System.Text.RegularExpressions.Regex.Matches(screen, "\\(checked\\)"));
			}

			// the administrator loses the admin flag on the server: a login elsewhere shows no employees item
			using (var db = new SQLiteConnection(server.DataBasePath))
			{
				// The replace works on the stored JSON text, so only rows containing exactly
				// "IsAdminInInspector":true change; raising Revision above the current maximum
				// marks them as a newer server change.
				db.Execute("update EntityRow set Json = replace(Json, '\"IsAdminInInspector\":true', '\"IsAdminInInspector\":false'), "
					+ "Revision = (select max(Revision) + 1 from EntityRow) where Type = ?", "Employees");
			}

			using var second = new Device(server);
			var other = LoginTests.After(second.Run("set Login admin@menu.example", "set Password secret1", "do LoginCommand"), "do LoginCommand");
			Assert.StartsWith("== MainMenuView", other);
			Assert.Contains("drawer menu: notifications", other);
			Assert.DoesNotContain("employee \"", other);
		}
	}
}
