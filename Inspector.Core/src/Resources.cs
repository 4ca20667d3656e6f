// Strings class of Inspector.Core: each property reads its text from Resources.resx through ResourceManager.
using System.Globalization;
using System.Resources;

namespace Inspector.Core
{
    /// <summary>
    /// Each property calls Get with its own name through nameof, so the resource key is exactly the
    /// property name as spelled here. Renaming a property without renaming its resx entry makes
    /// that property return null.
    /// </summary>
    public static class Resources
    {
        /// <summary>
        /// The base name Inspector.Core.Resources is looked up as a manifest resource in the
        /// assembly that holds this class. Lookups for a culture fall back through its parent
        /// cultures to the neutral resources, and the manager caches each resource set it loads.
        /// </summary>
        public static ResourceManager ResourceManager { get; } = new ResourceManager("Inspector.Core.Resources", typeof(Resources).Assembly);

        /// <summary>
        /// This stays null unless it is set, and with null, GetString uses the thread's current UI
        /// culture. Because the property is static, a value set here changes the language of every
        /// later read across the app, and text that was already read is not updated.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        /// <summary>
        /// Reads the text afresh on every property access, and nothing is cached in this class. A
        /// name that is absent from every culture's resources gives null rather than an exception,
        /// but if no neutral resources are found at all, GetString throws
        /// MissingManifestResourceException.
        /// </summary>
        private static string Get(string name) => ResourceManager.GetString(name, Culture);

        /// <summary>
        /// No property checks its result, so a key missing from the resx reaches the caller as null
        /// when the property is read, not at start-up.
        /// </summary>
        public static string Active => Get(nameof(Active));
        public static string AddImage => Get(nameof(AddImage));
        public static string AlreadyStartedChecklist => Get(nameof(AlreadyStartedChecklist));
        public static string AuditIsAvailableForEveryOne => Get(nameof(AuditIsAvailableForEveryOne));
        public static string AuditReport => Get(nameof(AuditReport));
        public static string AuditReportPreview => Get(nameof(AuditReportPreview));
        /// <summary>
        /// AuditResultReportView reads this once, as its toolbar title, when its view model is set.
        /// </summary>
        public static string AuditResult => Get(nameof(AuditResult));
        public static string Autorization => Get(nameof(Autorization));
        public static string AvailableDateToStringView => Get(nameof(AvailableDateToStringView));
        public static string Block => Get(nameof(Block));
        public static string BuildAndSendReport => Get(nameof(BuildAndSendReport));
        public static string CanNotShowPhoto => Get(nameof(CanNotShowPhoto));
        public static string Cancel => Get(nameof(Cancel));
        public static string CannotChangeScheduledTask => Get(nameof(CannotChangeScheduledTask));
        public static string CantDeleteBlockWithChecks => Get(nameof(CantDeleteBlockWithChecks));
        public static string CantDeleteYourself => Get(nameof(CantDeleteYourself));
        public static string Check => Get(nameof(Check));
        public static string CheckListWasClosedAutomatic => Get(nameof(CheckListWasClosedAutomatic));
        public static string ChecklistDesription => Get(nameof(ChecklistDesription));
        public static string ChecklistWithoutChecks => Get(nameof(ChecklistWithoutChecks));
        public static string Checklists => Get(nameof(Checklists));
        public static string ChoosePeriod => Get(nameof(ChoosePeriod));
        public static string CompleteAudit => Get(nameof(CompleteAudit));
        public static string CompletedAndMissed => Get(nameof(CompletedAndMissed));
        public static string Continue => Get(nameof(Continue));
        public static string ContinueAudit => Get(nameof(ContinueAudit));
        public static string CreateNewOrganization => Get(nameof(CreateNewOrganization));
        public static string DataLoading => Get(nameof(DataLoading));
        public static string Done => Get(nameof(Done));
        public static string DownloadTemplates => Get(nameof(DownloadTemplates));
        /// <summary>
        /// AuditEditView reads this as its toolbar title when its view model is set, so the title
        /// uses whatever Culture is in effect at that moment.
        /// </summary>
        public static string EditChecklist => Get(nameof(EditChecklist));
        public static string EmailNotValid => Get(nameof(EmailNotValid));
        public static string EmployeeNotSelected => Get(nameof(EmployeeNotSelected));
        public static string EmployeeNotSelectedInBlock => Get(nameof(EmployeeNotSelectedInBlock));
        public static string EmployeeWorkPlaceNotSelected => Get(nameof(EmployeeWorkPlaceNotSelected));
        public static string Employees => Get(nameof(Employees));
        public static string EnterCredentials => Get(nameof(EnterCredentials));
        public static string Entrance => Get(nameof(Entrance));
        public static string Error => Get(nameof(Error));
        public static string ExternalAuditCopy => Get(nameof(ExternalAuditCopy));
        public static string ExternalAuditSuccessfullyAdded => Get(nameof(ExternalAuditSuccessfullyAdded));
        public static string FastPassage => Get(nameof(FastPassage));
        public static string GoToAuditStart => Get(nameof(GoToAuditStart));
        public static string GoToBlock => Get(nameof(GoToBlock));
        /// <summary>
        /// Names that end in Format are read like the rest; this class fills in no arguments, so
        /// the caller must fill any placeholders in the text.
        /// </summary>
        public static string GoToNextCheckListFormat => Get(nameof(GoToNextCheckListFormat));
        public static string GoToPreviousCheckListFormat => Get(nameof(GoToPreviousCheckListFormat));
        /// <summary>
        /// InProgress, Done, Missed, NonExecutable and WaitForExecution share their names with the
        /// ScheduledTaskStatus members that TaskStatus maps to. Their keys are only these names,
        /// and nothing here ties them to the enum.
        /// </summary>
        public static string InProgress => Get(nameof(InProgress));
        public static string InspectedObjectNotSet => Get(nameof(InspectedObjectNotSet));
        public static string InvalidEmails => Get(nameof(InvalidEmails));
        public static string LicenseExpired => Get(nameof(LicenseExpired));
        public static string LimitOfPhotosFormat => Get(nameof(LimitOfPhotosFormat));
        public static string LoadingProgressBar => Get(nameof(LoadingProgressBar));
        public static string LogOut => Get(nameof(LogOut));
        public static string MainMenu => Get(nameof(MainMenu));
        public static string MarkTaskType => Get(nameof(MarkTaskType));
        public static string Missed => Get(nameof(Missed));
        public static string NameRequired => Get(nameof(NameRequired));
        public static string NeedAdminRightsToEditAudit => Get(nameof(NeedAdminRightsToEditAudit));
        public static string NewBlock => Get(nameof(NewBlock));
        public static string NewCheck => Get(nameof(NewCheck));
        public static string NewChecklist => Get(nameof(NewChecklist));
        public static string NewEmployee => Get(nameof(NewEmployee));
        public static string NewInspectedObject => Get(nameof(NewInspectedObject));
        public static string NonExecutable => Get(nameof(NonExecutable));
        public static string NotEnouthAccessRightsForWorkingWithCamera => Get(nameof(NotEnouthAccessRightsForWorkingWithCamera));
        public static string NotSelected => Get(nameof(NotSelected));
        public static string Ok => Get(nameof(Ok));
        public static string OtherAssigneeForScheduledTask => Get(nameof(OtherAssigneeForScheduledTask));
        public static string PasswordRequired => Get(nameof(PasswordRequired));
        public static string PhoneNotValid => Get(nameof(PhoneNotValid));
        public static string PleaseSetTaskNameFirst => Get(nameof(PleaseSetTaskNameFirst));
        public static string ProcessedChecklists => Get(nameof(ProcessedChecklists));
        public static string QuestionTaskType => Get(nameof(QuestionTaskType));
        public static string Register => Get(nameof(Register));
        public static string RegisterWithEmailAlreadyExists => Get(nameof(RegisterWithEmailAlreadyExists));
        public static string ReportSuccessfullySendedFormat => Get(nameof(ReportSuccessfullySendedFormat));
        public static string RequiredAnswersNotSetInBlock => Get(nameof(RequiredAnswersNotSetInBlock));
        public static string RequiredPhotosNotSetInBlock => Get(nameof(RequiredPhotosNotSetInBlock));
        public static string ScheduledTaskNotAvailable => Get(nameof(ScheduledTaskNotAvailable));
        public static string SelectPickture => Get(nameof(SelectPickture));
        public static string SelectTaskTypeToAdd => Get(nameof(SelectTaskTypeToAdd));
        public static string Send => Get(nameof(Send));
        public static string SendAuditReportOnEmail => Get(nameof(SendAuditReportOnEmail));
        public static string SendingReport => Get(nameof(SendingReport));
        public static string SetEmail => Get(nameof(SetEmail));
        public static string SevenDays => Get(nameof(SevenDays));
        public static string ShowTasks => Get(nameof(ShowTasks));
        public static string SingleLineTextType => Get(nameof(SingleLineTextType));
        public static string SomeTasksNotCompleted => Get(nameof(SomeTasksNotCompleted));
        public static string StartChecklist => Get(nameof(StartChecklist));
        public static string StartNew => Get(nameof(StartNew));
        public static string Sync => Get(nameof(Sync));
        public static string TakePhoto => Get(nameof(TakePhoto));
        public static string Tasks => Get(nameof(Tasks));
        public static string TextTaskType => Get(nameof(TextTaskType));
        public static string ThirtyDays => Get(nameof(ThirtyDays));
        public static string ThisMonth => Get(nameof(ThisMonth));
        public static string ThisWeek => Get(nameof(ThisWeek));
        public static string ThreeDays => Get(nameof(ThreeDays));
        public static string Today => Get(nameof(Today));
        public static string TooOldAppVersion => Get(nameof(TooOldAppVersion));
        public static string Unauthorized => Get(nameof(Unauthorized));
        public static string Unavailable => Get(nameof(Unavailable));
        public static string UnknownErrorException => Get(nameof(UnknownErrorException));
        public static string UnknownUserCredentials => Get(nameof(UnknownUserCredentials));
        public static string ViewChecklist => Get(nameof(ViewChecklist));
        public static string WaitForExecution => Get(nameof(WaitForExecution));
        public static string YearDays => Get(nameof(YearDays));
    }
}
