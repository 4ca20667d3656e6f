/*
 * Lets a user register a new organization and then signs them in. The constructor fills the
 * organization type picker from the static OrganizationTypesDtos, or with a single not-selected
 * row when that array is null. RegisterOrganizationCommand validates name, email, phone and
 * password in that order, stopping with an alert at the first failure. It then sends the
 * registration inside a progress bar. A null error code leads to a login with the same email and
 * password, a push device-id update and navigation that clears the back stack; a duplicate-email
 * code and every other code each show their own alert.
 */
namespace Inspector.Core.ViewModels
{
    using System.Collections.Generic;
    using System.Linq;
    using Common.Extentions;
    using Common.Utils;
    using Interfaces;
    using MvvmCross.Core.ViewModels;
    using WebDto;

    public sealed class RegisterOrganizationViewModel : BaseViewModel
    {
        /// <summary>
        /// Shared by all instances and read only in the constructor, so it must be assigned before
        /// this view model is created; later changes do not reach an existing instance.
        /// </summary>
        public static OrganizationTypeDto[] OrganizationTypesDtos;

        private readonly IServerCommunicationService _serverCommunicationService;
        private readonly IPopUpController _popUpController;
        private readonly ILocaleService _localeService;
        private IReadOnlyCollection<OrganizationTypeSelectorModel> _organizationTypes;
        /// <summary>
        /// Stays null until the view sets it. No row is preselected, and registration then sends
        /// type id 0 and a null type name.
        /// </summary>
        private OrganizationTypeSelectorModel _organizationType;
        private readonly ILoginController _loginController;
        private readonly IApplicationSettings _applicationSettings;
        private readonly IPushService _pushService;

        public RegisterOrganizationViewModel(IServerCommunicationService serverCommunicationService,
                                             IPopUpController popUpController,
                                             ILocaleService localeService,
                                             IPushService pushService,
                                             ILoginController loginController,
                                             IApplicationSettings applicationSettings)
        {
            _serverCommunicationService = serverCommunicationService;
            _popUpController = popUpController;
            _localeService = localeService;
            _pushService = pushService;
            _loginController = loginController;
            _applicationSettings = applicationSettings;
            RegisterOrganizationCommand = new MvxCommand(RegisterOrganization);
            // An empty, non-null array yields an empty picker rather than the not-selected
            // fallback row.
            if (OrganizationTypesDtos != null)
            {
                OrganizationTypes = OrganizationTypesDtos.Select(d => new OrganizationTypeSelectorModel(d.Id, d.Name))
                                                         .ToList();
            }
            else
            {
                // The fallback row uses id 0, the same id sent when nothing is selected.
                OrganizationTypes = new List<OrganizationTypeSelectorModel>
                                    {
                                        new OrganizationTypeSelectorModel(0, Resources.NotSelected)
                                    };
            }
        }

        public string Name { get; set; }

        public string Email { get; set; }

        public string Phone { get; set; }

        public string Password { get; set; }

        public OrganizationTypeSelectorModel OrganizationType
        {
            get { return _organizationType; }
            set
            {
                _organizationType = value;
                RaisePropertyChanged(() => OrganizationType);
            }
        }

        public IReadOnlyCollection<OrganizationTypeSelectorModel> OrganizationTypes
        {
            get { return _organizationTypes; }
            set
            {
                _organizationTypes = value;
                RaisePropertyChanged(() => OrganizationTypes);
            }
        }

        public IMvxCommand RegisterOrganizationCommand { get; }


        /// <summary>
        /// Same navigation helper as in IntroductionViewModel but public: true adds a bundle with
        /// the PreventBackToPreviousPage key and no parameters, false navigates plainly.
        /// </summary>
        public void ShowViewModel<TViewModel>(bool clearbackstack) where TViewModel : MvxViewModel
        {
            if (clearbackstack)
            {
                IMvxBundle presentationBundle = new MvxBundle(new Dictionary<string, string>
                                                              {
                                                                  {
                                                                      "PreventBackToPreviousPage", string.Empty
                                                                  }
                                                              });
                base.ShowViewModel<TViewModel>(null, presentationBundle);
            }
            else
            {
                base.ShowViewModel<TViewModel>();
            }
        }

        private void RegisterOrganization()
        {
            // Checks run in field order. Each failure shows one alert and returns, so nothing is
            // sent and only the first invalid field is reported.
            if (Name.IsNullOrWhiteSpace())
            {
                _popUpController.ShowOkAlert(Resources.NameRequired);
                return;
            }

            // The blank test comes first and || short-circuits, so CheckIsValidEmail only ever
            // sees non-blank text.
            if ((Email.IsNullOrWhiteSpace()) || (!EmailUtils.CheckIsValidEmail(Email)))
            {
                _popUpController.ShowOkAlert(Resources.EmailNotValid);
                return;
            }

            // Length counts every character, spaces included: "1234" fails, "12345" passes, and so
            // does "  123", since it is not whitespace-only.
            if ((Phone.IsNullOrWhiteSpace()) || (Phone.Length < 5))
            {
                _popUpController.ShowOkAlert(Resources.PhoneNotValid);
                return;
            }

            // The password only has to be non-blank; no length or content rule applies here.
            if (Password.IsNullOrWhiteSpace())
            {
                _popUpController.ShowOkAlert(Resources.PasswordRequired);
                return;
            }

            // The device culture is read once, before the progress bar starts, and sent as the PDF
            // report culture.
            CultureType cultureType = _localeService.DeviceCultureType;
            // The lambda after the registration call receives a nullable error code. A null
            // OrganizationType is sent as id 0 with a null type name, and the referral campaign
            // and source are both fixed to mobile.
            _popUpController.RunWithProgressBar
                             (null,
                              Resources.LoadingProgressBar,
                              () => _serverCommunicationService.RegisterOrganization(new OrganizationRegistrationInfoDto
                                                                                     {
                                                                                         Name = Name,
                                                                                         Email = Email,
                                                                                         Phone = Phone,
                                                                                         Password = Password,
                                                                                         OrganizationTypeId = OrganizationType?.OrganizationTypeId ?? 0,
                                                                                         OrganizationType = OrganizationType?.StringView,
                                                                                         PdfReportCultureType = cultureType,
                                                                                         ReferralInfo = new ReferralInfoDto
                                                                                                        {
                                                                                                            Campaign = "mobile",
                                                                                                            Source = "mobile"
                                                                                                        }
                                                                                     }),
                              code =>
                              {
                                  // A null code is treated as success: the user is logged in with
                                  // the email and password just registered, and the remaining
                                  // steps run in the login callback.
                                  if (code == null)
                                  {
                                      _loginController.Login(Email,
                                                            Password,
                                                            () =>
                                                            {
                                                                // The device id is sent before navigating. Non-phone
                                                                // idioms go to IntroductionViewModel and the phone
                                                                // to MainMenuViewModel, both through the
                                                                // back-stack-clearing path.
                                                                _pushService.SendDeviceIdToServerIfNeededSafe();
                                                                if (_applicationSettings.ApplicationIdiom != OSIdiom.Phone)
                                                                {
                                                                    ShowViewModel<IntroductionViewModel>(true);
                                                                }
                                                                else
                                                                {
                                                                    ShowViewModel<MainMenuViewModel>(true);
                                                                }
                                                            });
                                  }
                                  else if (code.Value == ErrorCode.EmployeeWithSameEmailExists)
                                  {
                                      // The duplicate-email code gets its own message; every other
                                      // non-null code falls through to the common error.
                                      _popUpController.ShowOkAlert(Resources.RegisterWithEmailAlreadyExists);
                                  }
                                  else
                                  {
                                      _popUpController.ShowCommonError();
                                  }
                              },
                              null);
        }
    }
}
