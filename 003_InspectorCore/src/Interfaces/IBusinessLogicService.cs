namespace Inspector.Core.Interfaces
{
    using System;
    using System.Collections.Generic;

    using Entities;

    using JetBrains.Annotations;

    public interface IBusinessLogicService
    {
        IEnumerable<Guid> InspectCheckListsIds { get; }

        /// <summary>
        /// Builds a user entity; saving it is left to the caller.
        /// </summary>
        User GetNewUser(string email, string password, bool isAdmin = false);

        Employee GetNewEmployee(User user, bool isAdmin = false);

        [NotNull]
        CheckListTemplate GetNewCheckListTemplate();

        /// <summary>
        /// Creates a task of the given type attached to the checklist; the caller saves it.
        /// </summary>
        [NotNull]
        TaskTemplate GetNewTaskTemplate([NotNull] CheckListTemplate checkListTemplate, TaskType taskType);

        void SaveCheckList(Entities.CheckList check, Employee currentUser, DateTime finishTime);

        void DeleteTask([NotNull] TaskTemplate template);
    }
}
