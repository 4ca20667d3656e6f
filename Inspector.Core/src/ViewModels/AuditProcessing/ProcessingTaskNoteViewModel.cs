/*
 * Edits the note of one processed task: Init loads the task by id and copies its name and note,
 * and pausing the view writes the note back and saves it.
 */
namespace Inspector.Core.ViewModels.AuditProcessing
{
    using System;
    using JetBrains.Annotations;
    using Common.Interfaces;
    using Entities;

    public sealed class ProcessingTaskNoteViewModel : BaseViewModel
    {
        private readonly IEntityService entityService;
        private ProcessedTask task;

        [UsedImplicitly]
        public ProcessingTaskNoteViewModel(IEntityService entityService)
        {
            this.entityService = entityService;
        }

        public string Name { get; private set; }

        public string Note { get; set; }

        [UsedImplicitly]
        public void Init(Guid taskId)
        {
            task = entityService.Get<ProcessedTask>(taskId);
            Name = task.Name;
            Note = task.Note;
        }

        public override void ViewPaused()
        {
            base.ViewPaused();
            // Init must have run first, or task is still null here; every pause saves, even when
            // the note is unchanged.
            task.Note = Note;
            entityService.Save(task);
        }
    }
}
