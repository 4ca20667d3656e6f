using System.Linq;
using System.Text.RegularExpressions;
using Inspector.Tests.Droid;
using Inspector.Tests.Server;
using Xunit;

namespace Inspector.Tests.Jobs
{
	/// <summary>What a device run showed, read the way the tests of the audit jobs need it.</summary>
	static class AuditScreens
	{
		/// <summary>The lines registering an organization of the shop type on a fresh device, up to the main menu.</summary>
		public static string[] Register(string email) => new[]
		{
			"do RegisterCommand", "press Register", "set Name Demo Service", "set Email " + email, "set Phone 5550100",
			"set Password secret1", "set OrganizationType OrganizationTypes[1]", "do RegisterOrganizationCommand", "click btnStart",
		};

		/// <summary>The last screen printed after a step, i.e. the text after the last "> " line.</summary>
		public static string Last(string text) => text.Substring(text.LastIndexOf("\n> ") + 1);

		/// <summary>The Name of each row listed on a screen, in order.</summary>
		public static string[] Names(string screen) =>
			Regex.Matches(screen, @"(?m)^      \[\d+\] .*?\bName=""([^""]*)""").Select(m => m.Groups[1].Value).ToArray();
	}

	/// <summary>Job 4: audit templates are made, edited, reordered and deleted, and the edits stay and reach the server.</summary>
	public class AuditTemplatesTests : IClassFixture<ServerFixture>
	{
		readonly ServerFixture server;

		public AuditTemplatesTests(ServerFixture server)
		{
			this.server = server;
		}

		[Fact]
		public void ATemplateEditedOnOneDeviceStaysAfterARestartAndReachesAnother()
		{
			using var device = new Device(server);
			device.Run(AuditScreens.Register("templates@demo.example").Concat(new[]
			{
				"menu shopping",
				"do AddNewAuditCommand",
				"do Audits[0].EditAuditCommand",
				"set Name Kitchen check",
				"menu action_create_checklist",
				"menu action_create_checklist",
				"do EditCheckListCommand Rows[0]",
				"set Name Fridges",
				"menu action_create_task",
				"choose 0",
				"menu action_create_task",
				"choose 3",
				"do EditTaskCommand Rows[1]",
				"set Name Cleanliness",
				"back",
				"drag 1 0",
				"back",
				"drag 3 0",
				"do Rows[3].DeleteCommand",
				"drag 2 0",
				"back",
				"do Audits[1].DeleteAuditCommand",
			}).ToArray());

			var open = new[] { "menu shopping", "do Audits[0].EditAuditCommand" };
			var restarted = device.Run(open);
			using var other = new Device(server);
			var elsewhere = other.Run(new[] { "set Login templates@demo.example", "set Password secret1", "do LoginCommand" }.Concat(open).ToArray());

			foreach (var text in new[] { restarted, elsewhere })
			{
				var list = text.Substring(0, text.LastIndexOf("\n> "));
				Assert.Equal(new[] { "Kitchen check" }, AuditScreens.Names(AuditScreens.Last(list)));
				// The task dragged above the first checklist went to the top of that checklist.
				Assert.Equal(new[] { "New block", "Cleanliness", "Fridges" }, AuditScreens.Names(AuditScreens.Last(text)));
			}
		}

		[Fact]
		public void ATemplateBoundToRolesAndUnboundKeepsTheBindingsLeftOnTheServer()
		{
			var open = new[] { "menu shopping", "do Audits[0].EditAuditCommand", "menu action_role_bindings" };
			using var device = new Device(server);
			var text = device.Run(AuditScreens.Register("roles@demo.example").Concat(open).Concat(new[]
			{
				"do Rows[1].SelectedCommand", "do Rows[2].SelectedCommand", "back", "menu action_role_bindings", "do Rows[2].SelectedCommand", "back",
			}).ToArray());
			Assert.Matches(@"\[0\] Selected=False[^\n]*\n *\[1\] Selected=True[^\n]*\n *\[2\] Selected=True", text);

			// Roles are listed by name: Administrator, Manager, Staff. Manager stays bound, Staff was unbound again.
			device.Run("show");
			using var other = new Device(server);
			var elsewhere = AuditScreens.Last(other.Run(new[] { "set Login roles@demo.example", "set Password secret1", "do LoginCommand" }.Concat(open).ToArray()));
			Assert.Matches(@"\[0\] Selected=False[^\n]*\n *\[1\] Selected=True[^\n]*\n *\[2\] Selected=False", elsewhere);
		}

		[Fact]
		public void ASharedTemplateOfAnotherOrganizationTypeIsTakenIntoTheOrganization()
		{
			using var device = new Device(server);
			var text = device.Run(AuditScreens.Register("shared@demo.example").Concat(new[]
			{
				"menu shopping", "do ShowExternalAuditsCommand", "do Rows[0].LoadExternalAuditTemplatesCommand", "do Rows[1].LoadExternalAuditCommand",
				"press OK", "back", "back", "do Audits[0].EditAuditCommand",
			}).ToArray());

			Assert.Contains("OrganizationType=\"Restaurant\"", text);
			Assert.Contains("The external audit was successfully added", text);
			var list = text.Substring(0, text.LastIndexOf("\n> "));
			Assert.Equal(new[] { "Opening", "Sales floor" }, AuditScreens.Names(AuditScreens.Last(list)));
			var edit = AuditScreens.Last(text);
			Assert.Contains("Name: \"Opening\"", edit);
			Assert.NotEmpty(AuditScreens.Names(edit));
		}
	}
}
