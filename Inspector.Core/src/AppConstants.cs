/*
 * Shared limits for entity text fields and photos, a digit count for audit results, and the
 * ordered list of protocol feature levels the app knows.
 */
namespace Inspector.Core
{
    public static class CommonConstants
    {
        public const int NameMaxLength = 1024;
        public const int AdditionalDataMaxLength = 4000;
        public const int DescriptionMaxLength = 4000;

        public const int InspectorTaskQuestionMaxLength = 4000;
        public const int InspectorTaskAnswerMaxLength = 4000;
        public const int InspectorTaskDescriptionMaxLength = 4000;
        public const int InspectorTaskNoteMaxLength = 4000;

        public const int ImageUrlMaxLength = 1024;
        public const int ProcessedAuditCommentMaxLength = 4000;

        public const int MaxPhotosLength = 16;

        public const int AuditResultDigits = 2;
    }

    /// <summary>
    /// AppProtocol members take implicit numbers from 0 in declaration order, so Basic is 0 and
    /// OldAndroidApplication is 20; inserting a member anywhere but the end shifts the number of
    /// every member after it.
    /// </summary>
    public enum AppProtocol
    {
        Basic,
        CanEditInspectObjectFromApp,
        CanEditEmployeesFromApp,
        CanShareTemplates,
        AddPermissionsForEmployees,
        AddTaskWeight,
        AddAuditRoleId,
        AddRefToCheckListAndTaskTemplate,
        MultiImage,
        MultiAuditRoles,
        ExecutionTasks,
        DeleteInspectObjectsAndEmployeesFromApp,
        AddSendReportIntents,
        MultiEmployeeWokrPlaces,
        TextTaskType,
        RequirePhotoForTask,
        InspectObjectForExecutionTasks,
        MarkTaskType,
        ScheduledTasks,
        ScheduledTasksWithInspectedObject,
        OldAndroidApplication
    }
}
