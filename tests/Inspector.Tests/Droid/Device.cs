using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using Inspector.Tests.Server;
using Xunit;

namespace Inspector.Tests.Droid
{
	/// <summary>
	/// Runs the README's device start (stubs/AndroidDevice, built beside the tests) against the server stand-in,
	/// typing the given lines; the device folder stays for the next start until the test disposes it.
	/// </summary>
	public sealed class Device : IDisposable
	{
		readonly ServerFixture server;

		public Device(ServerFixture server)
		{
			this.server = server;
			Home = Directory.CreateTempSubdirectory("inspector-device").FullName;
		}

		public string Home { get; }

		/// <summary>Starts the app, types the lines, and returns all that the screen showed.</summary>
		public string Run(params string[] lines)
		{
			var bin = AppContext.BaseDirectory;
			var root = bin;
			while (!File.Exists(Path.Combine(root, "Inspector.sln")))
			{
				root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar));
			}

			var host = Path.Combine(root, "stubs", "AndroidDevice", Path.GetRelativePath(Path.Combine(root, "tests", "Inspector.Tests"), bin), "AndroidDevice.dll");
			var start = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet") { WorkingDirectory = Home, RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false };
			start.ArgumentList.Add(host);
			start.Environment["INSPECTOR_SERVER_URL"] = server.BaseUrl;
			start.Environment["INSPECTOR_DEVICE_HOME"] = Home;
			var screen = new StringBuilder();
			using var device = new Process { StartInfo = start };
			device.OutputDataReceived += (sender, e) => { lock (screen) screen.AppendLine(e.Data); };
			device.Start();
			device.BeginOutputReadLine();
			foreach (var line in lines)
			{
				device.StandardInput.WriteLine(line);
			}

			device.StandardInput.Close();
			Assert.True(device.WaitForExit(300000), "the device host did not end");
			device.WaitForExit();
			var text = screen.ToString();
			Assert.True(device.ExitCode == 0, text);
			return text;
		}

		public void Dispose() => Directory.Delete(Home, true);
	}
}
