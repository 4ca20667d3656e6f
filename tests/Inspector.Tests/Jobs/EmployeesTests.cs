/*
 * Edits the employee list on one device and checks the result on screen, after a restart of the
 * same device folder, and on a second device that logs in. Screens are cut out of the output with
 * LoginTests.After, using the typed line that led to them.
 */
using Inspector.Tests.Droid;
using Inspector.Tests.Server;
using Xunit;

namespace Inspector.Tests.Jobs
{
	/// <summary>The employees page and the employee editor, through the device host.</summary>
	public class EmployeesTests : IClassFixture<ServerFixture>
	{
		readonly ServerFixture server;

		public EmployeesTests(ServerFixture server)
		{
			this.server = server;
		}

		[Fact]
		public void EmployeeChangesStayAndReachTheServer()
		{
			using var device = new Device(server);
			var text = device.Run([.. LoginTests.Register("admin@staff.example", "secret1"), "menu employee",
				"do CreateNewEmployeeCommand", "do CreateNewEmployeeCommand", "do Rows[0].EditEmployeeCommand",
				"set EmployeeName Anna Lee", "do SelectedCommand Rows[0]", "back", "do Rows[1].DeleteEmployeeCommand",
				"do Rows[0].EditEmployeeCommand", "set EmployeeName", "back"]);

			// The first back closes the editor after the name was set and a row was selected, so
			// this screen shows the renamed employee.
			var edited = LoginTests.After(text, "back");
			Assert.Contains("Rows: 3 items", edited);
			Assert.Contains("[0] EmployeeName=\"Anna Lee\"", edited);
			Assert.Contains("[1] EmployeeName=\"New employee\"", edited);
			var deleted = LoginTests.After(text, "do Rows[1].DeleteEmployeeCommand");
			Assert.Contains("Rows: 2 items", deleted);
			Assert.DoesNotContain("New employee", deleted);
			// a blank name saves nothing
			Assert.Contains("[0] EmployeeName=\"Anna Lee\"", LoginTests.After(text, "back", 2));

			// a restart shows the same list (and syncs it)
			var restarted = LoginTests.After(device.Run("menu employee", "wait"), "menu employee");
			Assert.Contains("Rows: 2 items", restarted);
			Assert.Contains("EmployeeName=\"Anna Lee\"", restarted);

			// a second device gets the changes from the server
			using var second = new Device(server);
			var other = second.Run("set Login admin@staff.example", "set Password secret1", "do LoginCommand", "menu employee",
				"do Rows[1].EditEmployeeCommand");
			var list = LoginTests.After(other, "menu employee");
			Assert.Contains("Rows: 2 items", list);
			Assert.Contains("[1] EmployeeName=\"Anna Lee\"", list);
			// On the second device Anna Lee is listed as row 1, and her editor shows row 0
			// selected, as chosen by SelectedCommand Rows[0] on the first device.
			Assert.Contains("[0] Selected=True", LoginTests.After(other, "do Rows[1].EditEmployeeCommand"));
		}
	}
}
