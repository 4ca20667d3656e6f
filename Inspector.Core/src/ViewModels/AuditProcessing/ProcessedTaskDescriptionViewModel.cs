/*
 * Shows the name and description of one processed task. Init loads the task by id through the
 * entity service and copies both values once; they are not refreshed afterwards.
 */
using System;
using Common.Interfaces;
using JetBrains.Annotations;
using Inspector.Core.Entities;

namespace Inspector.Core.ViewModels.AuditProcessing
{
    public sealed class ProcessedTaskDescriptionViewModel : BaseViewModel
    {
        private readonly IEntityService entityService;

        [UsedImplicitly]
        public ProcessedTaskDescriptionViewModel(IEntityService entityService)
        {
            this.entityService = entityService;
        }

        public string Name { get; private set; }

        public string Description { get; private set; }

        /// <summary>
        /// MvvmCross calls Init during navigation and fills taskId from the navigation parameters
        /// by name.
        /// </summary>
        [UsedImplicitly]
        public void Init(Guid taskId)
        {
            var task = entityService.Get<ProcessedTask>(taskId);
            Name = task.Name;
            Description = task.Description;
        }
    }
}
