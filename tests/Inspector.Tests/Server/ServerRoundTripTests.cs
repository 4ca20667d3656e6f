using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Common.Interfaces;
using Inspector.Core;
using Inspector.Core.Controllers;
using Inspector.Core.Entities;
using Inspector.Core.Interfaces;
using Inspector.Core.Services;
using Inspector.Core.WebDto;
using Inspector.Tests.Common;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;
using MvvmCross.Platform.Platform;
using MvvmCross.Plugins.File;
using MvvmCross.Plugins.PictureChooser;
using Xunit;

namespace Inspector.Tests.Server
{
	/// <summary>
	/// Device changes the process-wide IoC and an environment variable, so these tests must not
	/// overlap with any other test that does the same.
	/// </summary>
	[Collection(AppOverServerCollection.Name)]
	public class ServerRoundTripTests : IClassFixture<ServerFixture>
	{
		readonly ServerFixture server;

		public ServerRoundTripTests(ServerFixture server)
		{
			this.server = server;
		}

		[Fact]
		public void ARegisteredOrganizationLogsInSyncsAndSeesItsChangesOnASecondDevice()
		{
			// A Guid in the address keeps the login unique, since the class fixture's database
			// outlives each test.
			var email = "owner-" + Guid.NewGuid().ToString("N") + "@example.org";
			const string password = "corner-cafe-1";
			var first = new Device(server);

			var restaurant = first.InBackground(() => first.Server.GetSupportedOrgnaizationTypes()).Single(t => t.Name == "Restaurant");
			// A null ErrorCode is how RegisterOrganization reports success; compare the
			// UnknownProblem case below.
			Assert.Null(first.InBackground(() => first.Server.RegisterOrganization(Registration("Corner cafe", email, password, restaurant))));

			// Login also pulls the organization's data into this device's database, which the
			// template checks below read.
			Assert.True(first.LogIn(email, password), first.Report());
			var login = first.Session.LoginInformation;
			Assert.Equal(email, login.Login);
			Assert.NotEqual(Guid.Empty, login.ChainId);
			// The registering owner must come back as an inspector admin.
			Assert.True(first.Entities.Get<Employee>(login.AuthorizedEmployeeId).IsAdminInInspector);
			var templates = first.Entities.GetAll<AuditTemplate>(t => !t.Deleted);
			// A restaurant registration is expected to bring exactly two live audit templates.
			Assert.Equal(2, templates.Count);
			var template = templates.Single(t => t.Name == "Hall and kitchen");
			Assert.NotEmpty(first.Entities.GetAll<CheckListTemplate>(c => c.AuditTemplateId == template.Id));

			// The edits are only local until Sync pushes them to the server.
			template.Name = "Hall, kitchen and bar";
			first.Entities.Save(template);
			var added = new AuditTemplate { Name = "Opening check", Description = "Before the doors open" };
			first.Entities.Save(added);
			Assert.Equal(SyncResultState.Success, first.InBackground(() => first.Sync.Sync()));

			// The second device has a fresh SQLite file, so anything it sees later must have come
			// from the server.
			var second = new Device(server);
			// A wrong password must fail with the credentials alert and leave no session behind.
			Assert.False(second.LogIn(email, "not-the-password"), second.Report());
			Assert.Equal(Resources.UnknownUserCredentials, second.PopUps.Alerts.Last());
			Assert.Null(second.Session.LoginInformation);

			// The upper-cased address still logs in, so the login has to match case-insensitively.
			Assert.True(second.LogIn(email.ToUpperInvariant(), password), second.Report());
			Assert.Equal(login.ChainId, second.Session.LoginInformation.ChainId);
			Assert.Equal(login.AuthorizedEmployeeId, second.Session.LoginInformation.AuthorizedEmployeeId);
			Assert.Equal("Hall, kitchen and bar", second.Entities.Get<AuditTemplate>(template.Id).Name);
			Assert.Equal("Before the doors open", second.Entities.Get<AuditTemplate>(added.Id).Description);
			// Three is the two seeded templates plus the one added on the first device.
			Assert.Equal(3, second.Entities.GetAll<AuditTemplate>(t => !t.Deleted).Count);
		}

		[Fact]
		public void RegisteringWithALoginAlreadyTakenGivesTheCodeTheRegistrationScreenChecks()
		{
			var email = "taken-" + Guid.NewGuid().ToString("N") + "@example.org";
			var device = new Device(server);

			// A null type gives OrganizationTypeId 0 and no type name.
			Assert.Null(device.InBackground(() => device.Server.RegisterOrganization(Registration("First shop", email, "pw-1", null))));
			Assert.Equal(ErrorCode.EmployeeWithSameEmailExists,
				device.InBackground(() => device.Server.RegisterOrganization(Registration("Second shop", email, "pw-2", null))));
		}

		[Fact]
		public void ARegistrationThatGetsNoAnswerIsAnUnknownProblemNotASuccess()
		{
			// Binding port 0 and stopping again yields a loopback port that nothing listens on, so
			// the request gets no answer.
			var closed = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
			closed.Start();
			var url = "http://127.0.0.1:" + ((System.Net.IPEndPoint)closed.LocalEndpoint).Port;
			closed.Stop();
			// Only this device's settings point at the dead port; the fixture's server is left
			// unused.
			var device = new Device(server, url);

			Assert.Equal(ErrorCode.UnknownProblem, device.InBackground(() => device.Server.RegisterOrganization(Registration("Closed shop", "closed@example.org", "pw-1", null))));
		}

		[Fact]
		public void AReportTheServerRefusesShowsAnError()
		{
			var device = new Device(server);
			// An empty LoginInformation stands in for a session, and InputAnswer answers the
			// prompt for the recipient's address.
			device.Entities.SaveAsSingleton(new LoginInformation());
			device.PopUps.InputAnswer = "boss@example.org";

			// A random audit id is exported; the test expects the server to refuse it, which must
			// surface as the generic error alert.
			Mvx.Resolve<IReportsController>().ExportAudit(Guid.NewGuid());
			Assert.Equal(Resources.UnknownErrorException, device.NextAlert());
		}

		/// <summary>What RegisterOrganizationViewModel sends.</summary>
		static OrganizationRegistrationInfoDto Registration(string name, string email, string password, OrganizationTypeDto type) =>
			new OrganizationRegistrationInfoDto
			{
				Name = name,
				Email = email,
				Phone = "+1 555 0100",
				Password = password,
				OrganizationTypeId = type?.Id ?? 0,
				OrganizationType = type?.Name,
				PdfReportCultureType = CultureType.En,
				ReferralInfo = new ReferralInfoDto { Campaign = "mobile", Source = "mobile" }
			};

		/// <summary>
		/// One device: what the device's setup registers (a fresh SQLite file, the server at the fixture
		/// through INSPECTOR_SERVER_URL), then the App over the Mvx IoC; this thread is its main thread.
		/// </summary>
		sealed class Device
		{
			public readonly RecordingPopUps PopUps = new RecordingPopUps();
			public readonly IEntityService Entities;
			public readonly IAppSessionService Session;
			public readonly IServerCommunicationService Server;
			public readonly ISynchronizationService Sync;
			readonly ILoginController loginController;
			/// <summary>
			/// The main-thread queue: actions posted here run only while Pump waits on it.
			/// </summary>
			readonly MvxMainThreadDispatcher dispatcher = new MvxMainThreadDispatcher();
			readonly ServerFixture server;

			public Device(ServerFixture server, string url = null)
			{
				this.server = server;
				// The variable is set just while ApplicationSettings is built and is restored
				// afterwards, even if the constructor throws, so later code in the process sees
				// the earlier value.
				var previousUrl = Environment.GetEnvironmentVariable("INSPECTOR_SERVER_URL");
				Environment.SetEnvironmentVariable("INSPECTOR_SERVER_URL", url ?? server.BaseUrl);
				try
				{
					// Main-thread requests from the app are routed to this device's dispatcher.
					Mvx.RegisterSingleton<IApplicationSettings>(new ApplicationSettings(BuildType.Debug, OSIdiom.Android, action => dispatcher.RequestMainThreadAction(action)));
				}
				finally
				{
					Environment.SetEnvironmentVariable("INSPECTOR_SERVER_URL", previousUrl);
				}
				Mvx.RegisterSingleton<IMvxMainThreadDispatcher>(dispatcher);
				Mvx.RegisterSingleton<IMvxTrace>(new MvxDefaultTrace());
				Mvx.RegisterSingleton<ISQLiteService>(new TempSQLite());
				Mvx.RegisterSingleton<IAnalyticService>(new SilentAnalytics());
				Mvx.RegisterSingleton<ILocaleService>(new EnglishLocale());
				Mvx.RegisterSingleton<IPopUpController>(PopUps);
				Mvx.RegisterSingleton<IMvxFileStore>(new MvxIoFileStore(Directory.CreateTempSubdirectory("inspector-files").FullName));
				Mvx.RegisterSingleton<IMvxPictureChooserTask>(new MvxPictureChooserTask());

				// App builds its services from the singletons registered above, so they must all
				// be registered before this line.
				new App(new MvxDefaultViewModelLocator());
				Entities = Mvx.Resolve<IEntityService>();
				Session = Mvx.Resolve<IAppSessionService>();
				Server = Mvx.Resolve<IServerCommunicationService>();
				Sync = Mvx.Resolve<ISynchronizationService>();
				loginController = Mvx.Resolve<ILoginController>();
			}

			/// <summary>The login screen's call; pumps the main thread until it signs in (true) or shows an alert (false).</summary>
			public bool LogIn(string login, string password)
			{
				var signedIn = false;
				// Counting alerts first means only an alert raised by this login ends the wait.
				var alerts = PopUps.Alerts.Count;
				loginController.Login(login, password, () => signedIn = true);
				// The sign-in callback and the alerts run on the pumped main thread, so without
				// Pump neither could happen.
				Pump(() => signedIn || PopUps.Alerts.Count != alerts, "Login did not finish. ");
				return signedIn;
			}

			/// <summary>Pumps the main thread until the next alert shows, and returns its text.</summary>
			public string NextAlert()
			{
				// As in LogIn, only an alert that appears after this point counts.
				var alerts = PopUps.Alerts.Count;
				Pump(() => PopUps.Alerts.Count != alerts, "No alert showed. ");
				return PopUps.Alerts.Last();
			}

			void Pump(Func<bool> done, string timeout)
			{
				// The check runs at most every 200 ms and stops after 60 s; the timeout message
				// carries the alerts and server log.
				var deadline = DateTime.UtcNow.AddSeconds(60);
				while (!done())
				{
					if (DateTime.UtcNow > deadline)
						throw new TimeoutException(timeout + Report());
					dispatcher.WaitAndRunPending(TimeSpan.FromMilliseconds(200));
				}
			}

			/// <summary>
			/// Server calls block on the answer, so like the app they run off the main thread: on a thread of
			/// their own, which a wait never runs inline here (RestService's awaits would then post to this
			/// thread's unpumped main-thread queue and never finish).
			/// </summary>
			public T InBackground<T>(Func<T> call)
			{
				// LongRunning gives the call a dedicated thread, so Wait cannot run it inline on
				// this thread.
				var task = Task.Factory.StartNew(call, CancellationToken.None, TaskCreationOptions.LongRunning, TaskScheduler.Default);
				if (!task.Wait(TimeSpan.FromSeconds(60)))
					throw new TimeoutException("No answer from the server. " + Report());
				// If the call threw, Result rethrows its exception wrapped in an
				// AggregateException.
				return task.Result;
			}

			/// <summary>
			/// Joins the recorded alerts with the server's log, for assertion and timeout messages.
			/// </summary>
			public string Report() => "Alerts: [" + string.Join(" | ", PopUps.Alerts) + "]\nServer:\n" + server.Output;
		}

		sealed class SilentAnalytics : IAnalyticService
		{
			/// <summary>
			/// Analytics calls are swallowed so that tests send nothing.
			/// </summary>
			public void SetUserId(string userId) {}
			public void LogNotFatalException(Exception exception) {}
		}

		sealed class EnglishLocale : BaseLocaleService
		{
			/// <summary>
			/// A fixed en-US culture makes alert texts match the English Resources strings the
			/// tests compare against.
			/// </summary>
			protected override CultureInfo GetDeviceCulture() => CultureInfo.GetCultureInfo("en-US");
		}

		/// <summary>Records the alert texts the user would see; dialogs and the progress bar show nothing.</summary>
		sealed class RecordingPopUps : BasePopUpController
		{
			public readonly List<string> Alerts = new List<string>();
			public string InputAnswer;

			/// <summary>
			/// Only the message is kept; because no choice is ever reported, onSelectAction is
			/// never called.
			/// </summary>
			protected override void ShowAlert(string title, string message, string okButton, string cancelButton, Action<bool> onSelectAction)
			{
				// The lock guards the list, since alerts may be added from more than one thread.
				lock (Alerts) Alerts.Add(message);
			}

			/// <summary>
			/// The dialog answers at once: a null InputAnswer counts as cancel, and any other value
			/// as OK with that text.
			/// </summary>
			public override void ShowAlertViewWithInput(string message, string defaultInputValue, string okButton, string cancelButton, Action<KeyValuePair<bool, string>> actionOnSelect, InputDialogType dialogType, int textMaxLength) =>
				actionOnSelect(new KeyValuePair<bool, string>(InputAnswer != null, InputAnswer));
			public override void ShowListDialog(string title, Dictionary<int, string> items, Action<int> onSelected) {}
			protected override void StartProgressBar(string title, string message) {}
			protected override void StopProgressBar() {}
			/// <summary>
			/// Runs the action inline on the calling thread instead of posting it anywhere.
			/// </summary>
			public override void RunInUiThread(Action action) => action();
			public override void OpenUrl(string url) {}
		}
	}
}
