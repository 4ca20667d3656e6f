using System.Linq;
using Common;
using Common.Collections;
using Common.Interfaces;
using Inspector.Core.Entities;
using Inspector.Core.Interfaces;
using Inspector.Core.ViewModels.AuditProcessing;

namespace Inspector.Droid.ViewModels
{
    internal sealed class AndroidProrcessingAuditViewModel : ProrcessingAuditViewModel
    {
        public AndroidProrcessingAuditViewModel
        (
            IEntityService entityService,
            IPopUpController popUpController,
            IImagesController imagesController,
            IBusinessLogicService businessLogicService
        ) :
            base(entityService, popUpController, imagesController, businessLogicService)
        {
        }

        protected override void PreviousCheckList()
        {
            // Saves before the base moves to another list, while CurrentCheckList still points at
            // the list that was edited.
            SaveAnswersResultsIfNeeded();
            base.PreviousCheckList();
        }

        protected override void NextCheckList()
        {
            SaveAnswersResultsIfNeeded();
            base.NextCheckList();
        }

        public override void ViewPaused()
        {
            // Saving runs after the base pause handling, so answers are written even when the user
            // leaves the screen rather than switching lists.
            base.ViewPaused();

            SaveAnswersResultsIfNeeded();
        }

        /// <summary>
        /// Saves only text rows (the types with a save-answer command) whose edited answer differs from the stored one.
        /// ToList snapshots the rows first, so a save command that changes the collection does not
        /// break the enumeration.
        /// </summary>
        private void SaveAnswersResultsIfNeeded()
        {
            CurrentCheckList.Rows
                .Where(r => r.ProcessedTask.TaskType.In(TaskType.TextSingleLine, TaskType.TextMultipleLine) &&
                            r.Answer != r.ProcessedTask.Answer)
                .ToList()
                .ForEach(t => t.SaveAnswerCommand.Execute());
        }
    }
}
