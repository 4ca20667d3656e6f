using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

namespace Inspector.Tests.Server
{
	/// <summary>
	/// Runs the server stand-in (stubs/InspectorServer, built through the test project's ProjectReference)
	/// as a child process on a free loopback port with a temp database, for one test class
	/// (IClassFixture&lt;ServerFixture&gt;). BaseUrl is what INSPECTOR_SERVER_URL should hold; Dispose stops it.
	/// </summary>
	public class ServerFixture : IDisposable
	{
		public readonly string BaseUrl;
		public readonly string DataBasePath;
		readonly string folder = Directory.CreateTempSubdirectory("inspector-server").FullName;
		readonly StringBuilder output = new StringBuilder();
		readonly Process process;

		public ServerFixture() : this(null)
		{
		}

		/// <summary>Runs the server with these extra environment variables (its settings, e.g. INSPECTOR_SERVER_NEW_APP_VERSION_URL).</summary>
		protected ServerFixture(IDictionary<string, string> environment)
		{
			var dll = FindServerDll();
			var port = FreePort();
			BaseUrl = "http://127.0.0.1:" + port;
			DataBasePath = Path.Combine(folder, "server.db3");
			var start = new ProcessStartInfo(DotNetHost())
			{
				WorkingDirectory = folder,
				RedirectStandardOutput = true,
				RedirectStandardError = true,
				UseShellExecute = false
			};
			foreach (var arg in new[] { dll, "--port", port.ToString(), "--db", DataBasePath })
				start.ArgumentList.Add(arg);
			start.Environment.Remove("ASPNETCORE_URLS");
			foreach (var setting in environment ?? new Dictionary<string, string>())
				start.Environment[setting.Key] = setting.Value;
			process = new Process { StartInfo = start };
			process.OutputDataReceived += (s, e) => Keep(e.Data);
			process.ErrorDataReceived += (s, e) => Keep(e.Data);
			process.Start();
			process.BeginOutputReadLine();
			process.BeginErrorReadLine();
			try
			{
				WaitUntilListening();
			}
			catch
			{
				Dispose();
				throw;
			}
		}

		/// <summary>What the server printed so far (one line per request), for failure messages.</summary>
		public string Output
		{
			get { lock (output) return output.ToString(); }
		}

		public void Dispose()
		{
			try
			{
				if (!process.HasExited)
				{
					process.Kill(true);
					process.WaitForExit(10000);
				}
			}
			catch (InvalidOperationException) {}
			process.Dispose();
			try { Directory.Delete(folder, true); } catch (IOException) {} catch (UnauthorizedAccessException) {}
		}

		void Keep(string line)
		{
			if (line == null) return;
			lock (output)
				if (output.Length < 200000) output.AppendLine(line);
		}

		void WaitUntilListening()
		{
			using (var http = new HttpClient { Timeout = TimeSpan.FromSeconds(5) })
			{
				var deadline = DateTime.UtcNow.AddSeconds(60);
				while (DateTime.UtcNow < deadline)
				{
					if (process.HasExited)
						throw new InvalidOperationException("The server stand-in exited at start (code " + process.ExitCode + "):\n" + Output);
					try
					{
						if (http.GetAsync(BaseUrl + "/common/get_supported_organization_types?culture_type=En").Result.StatusCode == HttpStatusCode.OK)
							return;
					}
					catch (AggregateException) {}
					Thread.Sleep(200);
				}
			}
			throw new TimeoutException("The server stand-in did not answer on " + BaseUrl + ":\n" + Output);
		}

		/// <summary>
		/// stubs/InspectorServer/bin/{Configuration}/{tfm}/InspectorServer.dll of the same configuration and
		/// framework as this test assembly (its bin/{Configuration}/{tfm}), else the newest one built.
		/// </summary>
		static string FindServerDll()
		{
			var binDir = new DirectoryInfo(Path.GetDirectoryName(typeof(ServerFixture).Assembly.Location));
			var root = binDir;
			while (root != null && !File.Exists(Path.Combine(root.FullName, "stubs", "InspectorServer", "InspectorServer.csproj")))
				root = root.Parent;
			if (root == null)
				throw new FileNotFoundException("No stubs/InspectorServer above " + binDir.FullName);
			var serverBin = Path.Combine(root.FullName, "stubs", "InspectorServer", "bin");
			var same = Path.Combine(serverBin, binDir.Parent.Name, binDir.Name, "InspectorServer.dll");
			if (File.Exists(same))
				return same;
			var built = Directory.Exists(serverBin)
				? Directory.GetFiles(serverBin, "InspectorServer.dll", SearchOption.AllDirectories).OrderByDescending(File.GetLastWriteTimeUtc).FirstOrDefault()
				: null;
			return built ?? throw new FileNotFoundException("InspectorServer.dll is not built under " + serverBin);
		}

		static string DotNetHost()
		{
			var host = Environment.GetEnvironmentVariable("DOTNET_HOST_PATH");
			if (!string.IsNullOrEmpty(host) && File.Exists(host))
				return host;
			var self = Environment.ProcessPath;
			if (self != null && Path.GetFileNameWithoutExtension(self) == "dotnet")
				return self;
			return "dotnet";
		}

		static int FreePort()
		{
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			var port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}
	}

	/// <summary>
	/// Tests that run the app's services over the process-wide Mvx IoC, a main-thread dispatcher and
	/// INSPECTOR_SERVER_URL join this collection, so they run alone, after the parallel ones.
	/// </summary>
	[CollectionDefinition(Name, DisableParallelization = true)]
	public sealed class AppOverServerCollection
	{
		public const string Name = "App over the server stand-in";
	}
}
