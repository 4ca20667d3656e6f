/*
 * Checks that a device started with no typed lines ends on the login screen bound to its view
 * model, with the register button shown and the login command listed.
 */
using System;
using System.Text.RegularExpressions;
using Inspector.Tests.Server;
using Xunit;

namespace Inspector.Tests.Droid
{
	/// <summary>The README's start, run through the device host (stubs/AndroidDevice) against the server stand-in.</summary>
	public class StartTests : IClassFixture<ServerFixture>
	{
		readonly ServerFixture server;

		public StartTests(ServerFixture server)
		{
			this.server = server;
		}

		[Fact]
		public void TheSplashScreenLeadsToTheLoginScreen()
		{
			using var device = new Device(server);
			var text = device.Run();

			// The (?m) option lets ^ and $ match at each line, so the view header must stand on a
			// line of its own.
			Assert.Matches(new Regex(@"(?m)^== LoginView\b.*\(LoginViewModel\)\s*$"), text);
			Assert.Contains("ShowRegisterButton: True", text);
			Assert.Contains("LoginCommand", text);
		}
	}
}
