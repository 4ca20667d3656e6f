using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Inspector.Tests.Droid;
using Inspector.Tests.Server;
using Xunit;
using static Inspector.Tests.Jobs.ExecutionTasksTests;

namespace Inspector.Tests.Jobs
{
	/// <summary>Job 12: two devices of one organization share changes, deletions and photos; another organization's data stays out; push subscription.</summary>
	public class SyncTests : IClassFixture<ServerFixture>
	{
		readonly ServerFixture server;

		public SyncTests(ServerFixture server)
		{
			this.server = server;
		}

		/// <summary>
		/// The same lines as LoginTests.Register, with the type fixed at 1 and the organization
		/// name as a parameter.
		/// </summary>
		static string[] Register(string name, string email) => new[]
		{
			"do RegisterCommand", "press Register", "set Name " + name, "set Email " + email, "set Phone 5550100", "set Password secret1",
			"set OrganizationType OrganizationTypes[1]", "do RegisterOrganizationCommand", "click btnStart"
		};

		[Fact]
		public void TwoDevicesOfOneOrganizationShareChangesDeletionsAndPhotosAndNothingElseArrives()
		{
			using var first = new Device(server);
			var photo = Path.Combine(first.Home, "door.png");
			// The same bytes as ExecutionTasksTests.Png, written into the first device's folder.
			File.WriteAllBytes(photo, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAQAAAAECAIAAAAmkwkpAAAAEElEQVR4nGP4z8AARwzEcQCukw/x0F8jngAAAABJRU5ErkJggg=="));
			first.Run(Register("Sync Service", "admin@sync.example").Concat(new[]
			{
				"do AddNewExecutionTaskCommand", "set Description Fix the door", "photo " + photo, "do TakePhotoCommand", "choose 0", "do SaveAndCloseCommand", "wait"
			}).ToArray());

			using var second = new Device(server);
			// The wrong password is refused first, so the second LoginCommand is the one that
			// opens the task list.
			var text = second.Run(
				"set Login admin@sync.example", "set Password wrong", "do LoginCommand", "press OK",
				"set Password secret1", "do LoginCommand",
				"do ExecutionTasks[0].ShowExecutionTaskEditCommand",
				"do PhotoModel1.ShowPhotoPreview",
				"do DeleteCommand",
				"do SaveAndCloseCommand",
				"menu shopping",
				"do Audits[0].DeleteAuditCommand",
				"do SyncCommand",
				"wait");

			Assert.Contains("message: Unknown user credentials", After(text, "do LoginCommand"));
			Assert.Matches(@"(?m)^\s+\[0\] .*Description=""Fix the door""", After(text, "do LoginCommand", 2));
			var edit = After(text, "do ExecutionTasks[0].ShowExecutionTaskEditCommand");
			Assert.Matches(@"PhotoModel1: \{PhotoData\(73 items\)", edit);
			Assert.Contains("PhotoPreviewModels: 0 items", After(text, "do DeleteCommand"));
			Assert.Contains("Audits: 0 items", After(text, "do Audits[0].DeleteAuditCommand"));
			// Each device, once logged in, subscribed to push with its own device id.
			var subscribed = Regex.Matches(server.Output, @"SubscribeDeviceToPush/?\?deviceId=([0-9a-f-]{36})&employeeId=[0-9a-f-]{36}\S* -> 200")
				.Select(m => m.Groups[1].Value).Distinct().ToList();
			// Two ids mean each device subscribed once under its own id; on failure the whole log
			// is shown.
			Assert.True(subscribed.Count == 2, server.Output);

			// Restarted on its own folder with no login, the first device sees that the photo and
			// the audit are gone.
			text = first.Run("do ExecutionTasks[0].ShowExecutionTaskEditCommand", "back", "menu shopping");
			Assert.Contains("PhotoPreviewModels: 0 items", After(text, "do ExecutionTasks[0].ShowExecutionTaskEditCommand"));
			Assert.Contains("Audits: 0 items", After(text, "menu shopping"));

			using var other = new Device(server);
			// A new organization of the same type gets one audit of its own and none of the first
			// organization's tasks.
			text = other.Run(Register("Other Service", "boss@other.example").Concat(new[] { "menu shopping" }).ToArray());
			Assert.Contains("ExecutionTasks: 0 items", After(text, "click btnStart"));
			Assert.Contains("Audits: 1 items", After(text, "menu shopping"));
			Assert.DoesNotContain("Fix the door", text);
		}
	}

	/// <summary>The server stand-in set to report a newer app at this address.</summary>
	public sealed class NewAppServerFixture : ServerFixture
	{
		/// <summary>
		/// Only compared as text, in the dialog's intent; the .invalid name cannot resolve to a
		/// real host.
		/// </summary>
		public const string Url = "https://example.invalid/inspector-new.apk";

		/// <summary>
		/// Hands the address to the base fixture under the INSPECTOR_SERVER_NEW_APP_VERSION_URL
		/// key.
		/// </summary>
		public NewAppServerFixture() : base(new Dictionary<string, string> { ["INSPECTOR_SERVER_NEW_APP_VERSION_URL"] = Url })
		{
		}
	}

	/// <summary>
	/// Uses the fixture above rather than ServerFixture, so its server is started with the
	/// new-version address.
	/// </summary>
	public class NewAppVersionTests : IClassFixture<NewAppServerFixture>
	{
		readonly ServerFixture server;

		public NewAppVersionTests(NewAppServerFixture server)
		{
			this.server = server;
		}

		[Fact]
		public void TheNewVersionDialogOpensTheDownloadAddress()
		{
			using var device = new Device(server);
			var text = device.Run("press Download");

			// The message has to appear before the first typed line, on the screens printed at
			// start.
			Assert.Contains("message: A new version of the application is available.", text.Substring(0, text.IndexOf("\n> ", StringComparison.Ordinal)));
			// After pressing Download, the device reports a VIEW intent whose data is the
			// fixture's address.
			Assert.Contains("sent to another app: Intent { act=android.intent.action.VIEW dat=" + NewAppServerFixture.Url + " }", After(text, "press Download"));
		}
	}
}
