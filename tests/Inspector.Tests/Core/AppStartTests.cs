using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Common.Interfaces;
using Inspector.Core;
using Inspector.Core.Controllers;
using Inspector.Core.Entities;
using Inspector.Core.Interfaces;
using Inspector.Core.Services;
using Inspector.Core.ViewModels;
using Inspector.Tests.Common;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;
using MvvmCross.Platform.Platform;
using MvvmCross.Plugins.File;
using MvvmCross.Plugins.PictureChooser;
using Xunit;

namespace Inspector.Tests.Core
{
	public class AppStartTests
	{
		[Fact]
		public void TheAppOpensTheLoginScreenFirstAndTheMainMenuOnceASessionIsStored()
		{
			var sqLite = new TempSQLite();
			RegisterDeviceServices(sqLite);

			new App(new MvxDefaultViewModelLocator());
			Assert.IsType<MvxAppStart<LoginViewModel>>(Mvx.Resolve<IMvxAppStart>());

			var entities = Mvx.Resolve<IEntityService>();
			var user = new Employee { Name = "inspector" };
			entities.Save(user);
			entities.SaveAsSingleton(new LoginInformation { AuthorizedEmployeeId = user.Id, Login = "inspector", Password = "pw" });

			MainMenuViewModel.NeedSyncAtInit = false;
			new App(new MvxDefaultViewModelLocator());
			Assert.IsType<MvxAppStart<MainMenuViewModel>>(Mvx.Resolve<IMvxAppStart>());
			Assert.True(MainMenuViewModel.NeedSyncAtInit);
		}

		/// <summary>What the device's setup registers before it builds the App.</summary>
		static void RegisterDeviceServices(ISQLiteService sqLite)
		{
			var folder = Directory.CreateTempSubdirectory("inspector-files").FullName;
			Mvx.RegisterSingleton<IMvxMainThreadDispatcher>(new MvxMainThreadDispatcher(true));
			Mvx.RegisterSingleton<IMvxTrace>(new MvxDefaultTrace());
			Mvx.RegisterSingleton<ISQLiteService>(sqLite);
			Mvx.RegisterSingleton<IApplicationSettings>(new ApplicationSettings(BuildType.Debug, OSIdiom.Android, action => action()));
			Mvx.RegisterSingleton<IAnalyticService>(new SilentAnalytics());
			Mvx.RegisterSingleton<ILocaleService>(new InvariantLocale());
			Mvx.RegisterSingleton<IPopUpController>(new SilentPopUps());
			Mvx.RegisterSingleton<IMvxFileStore>(new MvxIoFileStore(folder));
			Mvx.RegisterSingleton<IMvxPictureChooserTask>(new MvxPictureChooserTask());
		}

		sealed class SilentAnalytics : IAnalyticService
		{
			public void SetUserId(string userId) {}
			public void LogNotFatalException(Exception exception) {}
		}

		sealed class InvariantLocale : BaseLocaleService
		{
			protected override CultureInfo GetDeviceCulture() => CultureInfo.InvariantCulture;
		}

		sealed class SilentPopUps : BasePopUpController
		{
			protected override void ShowAlert(string title, string message, string okButton, string cancelButton, Action<bool> onSelectAction) {}
			public override void ShowAlertViewWithInput(string message, string defaultInputValue, string okButton, string cancelButton, Action<KeyValuePair<bool, string>> actionOnSelect, InputDialogType dialogType, int textMaxLength) {}
			public override void ShowListDialog(string title, Dictionary<int, string> items, Action<int> onSelected) {}
			protected override void StartProgressBar(string title, string message) {}
			protected override void StopProgressBar() {}
			public override void RunInUiThread(Action action) => action();
			public override void OpenUrl(string url) {}
		}
	}
}
