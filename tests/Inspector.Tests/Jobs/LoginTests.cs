/*
 * Registers organizations and logs in and out through the device host, checking the validation
 * messages, the refusal of a duplicate e-mail and that a stored session survives restarts until
 * the user quits. The other job tests use Register to build their registration lines and After to
 * cut a screen out of the output.
 */
using System;
using Inspector.Tests.Droid;
using Inspector.Tests.Server;
using Xunit;

namespace Inspector.Tests.Jobs
{
	/// <summary>Registering an organization, logging in and out, through the device host.</summary>
	public class LoginTests : IClassFixture<ServerFixture>
	{
		readonly ServerFixture server;

		public LoginTests(ServerFixture server)
		{
			this.server = server;
		}

		/// <summary>Lines that register an organization from the login screen and pass the introduction.</summary>
		internal static string[] Register(string email, string password, int type = 1) => new[]
		{
			"do RegisterCommand", "press Register", "set Name Demo Service", "set Email " + email, "set Phone 5550100",
			"set Password " + password, "set OrganizationType OrganizationTypes[" + type + "]", "do RegisterOrganizationCommand", "click btnStart"
		};

		/// <summary>The screen printed after the n-th typed <paramref name="line"/>, up to the next typed line.</summary>
		internal static string After(string text, string line, int n = 1)
		{
			// Searching from at + 1 after each hit steps on to the n-th occurrence; -1 makes the
			// first search start at the beginning.
			var at = -1;
			for (var i = 0; i < n; i++)
			{
				// Unlike ExecutionTasksTests.After, no newline is required before the "> ", so a
				// typed line at the very start of the output is found too.
				at = text.IndexOf("> " + line + "\n", at + 1, StringComparison.Ordinal);
				Assert.True(at >= 0, "no line '" + line + "' in:\n" + text);
			}

			// Skips the "> ", the line and its newline, three characters beyond the line's length;
			// for "menu quit" that is 12 characters, so the result starts with the screen header.
			var rest = text.Substring(at + line.Length + 3);
			var end = rest.IndexOf("\n> ", StringComparison.Ordinal);
			// Adding 1 to end keeps the newline that ends the screen's last line.
			return end < 0 ? rest : rest.Substring(0, end + 1);
		}

		[Fact]
		public void RegisteringAnOrganizationLogsItsAdministratorIn()
		{
			using var device = new Device(server);
			// The first RegisterOrganizationCommand is typed on an empty form and refused; the
			// second, after the form is filled with type 2, leads to the introduction.
			var text = device.Run("do RegisterCommand", "press Register", "do RegisterOrganizationCommand", "press OK",
				"set Name Hotel Two", "set Email boss@hotel.example", "set Phone 5550199", "set Password pw2",
				"set OrganizationType OrganizationTypes[2]", "do RegisterOrganizationCommand", "click btnStart",
				"menu quit", "set Password pw2", "do LoginCommand", "menu shopping");

			Assert.Contains("[2] OrganizationTypeId=3, IsEmpty=False, StringView=\"Hotel\"", After(text, "press Register"));
			Assert.Contains("message: Name required", After(text, "do RegisterOrganizationCommand"));
			Assert.StartsWith("== IntroductionView", After(text, "do RegisterOrganizationCommand", 2));
			Assert.StartsWith("== MainMenuView", After(text, "do LoginCommand"));
			// the Hotel type's template, copied by the server for the chosen type
			Assert.Contains("Name=\"Room check\"", After(text, "menu shopping"));

			// A second device tries the same e-mail and must stay on the registration form with a
			// message.
			using var second = new Device(server);
			var again = second.Run("do RegisterCommand", "press Register", "set Name Other", "set Email boss@hotel.example",
				"set Phone 5550100", "set Password x", "do RegisterOrganizationCommand");
			var screen = After(again, "do RegisterOrganizationCommand");
			Assert.StartsWith("== RegisterOrganizationView", screen);
			Assert.Contains("message: A registration with this email already exists", screen);
		}

		[Fact]
		public void AStoredSessionSkipsTheLoginUntilLogOut()
		{
			using var device = new Device(server);
			// The wrong password is refused and dismissed with OK before the right one is entered;
			// After with n = 2 reads the second login.
			var text = device.Run([.. Register("admin@demo.example", "secret1"), "menu quit", "set Password wrong", "do LoginCommand", "press OK", "set Password secret1", "do LoginCommand"]);
			var refused = After(text, "do LoginCommand");
			Assert.StartsWith("== LoginView", refused);
			Assert.Contains("message: Unknown user credentials", refused);
			Assert.StartsWith("== MainMenuView", After(text, "do LoginCommand", 2));

			// A second run on the same folder opens directly on the main menu because of the
			// stored session; menu quit then returns to the login screen.
			var second = device.Run("menu quit");
			Assert.StartsWith("== MainMenuView", second);
			Assert.StartsWith("== LoginView", After(second, "menu quit"));

			// After the quit, a third start with no typed lines shows the login screen.
			Assert.StartsWith("== LoginView", device.Run());
		}
	}
}
