/*
 * Edits one task template. Init loads the template by id, Start copies its fields into bindable
 * properties, and ViewPaused writes them back and saves. Calls must come in the order Init, Start,
 * ViewPaused, because the type flags, Start and ViewPaused all read editableTask.
 */
using System;
using Common;
using Common.Extentions;
using Common.Interfaces;
using Inspector.Core.Entities;
using JetBrains.Annotations;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.PictureChooser;


namespace Inspector.Core.ViewModels
{
    public sealed class TaskEditViewModel : BaseViewModel
    {
        private readonly IEntityService entityService;

        /// <summary>
        /// Backs RequiredPhoto, which is stored on the template as RequirePhoto.
        /// </summary>
        private bool _requiredPhoto;
        private int _maxValue;

        private TaskTemplate editableTask;
        private string name;
        private int weight;
        private bool canSkipTask;
        private bool requiredQuestion;
        private string question;
        private string description;

        public TaskEditViewModel(IEntityService entityService)
        {
            this.entityService = entityService;
        }

        public string Name
        {
            get { return name; }
            set
            {
                name = value;
                RaisePropertyChanged(() => Name);
            }
        }

        /// <summary>
        /// The type flags read the loaded template directly and raise no change notifications. The
        /// view should read them only after Init.
        /// </summary>
        public bool IsQuestionTaskType { get { return editableTask.TaskType == TaskType.Question; } }
        public bool IsMarkTaskType { get { return editableTask.TaskType == TaskType.Mark; } }
        /// <summary>
        /// Weight applies only to question and mark tasks. A text task gives false here.
        /// </summary>
        public bool IsWeightTaskType { get { return IsQuestionTaskType || IsMarkTaskType; } }
        public int Weight
        {
            get { return weight; }
            set
            {
                weight = value;
                RaisePropertyChanged(()=> Weight);
            }
        }

        public bool CanSkipTask
        {
            get { return canSkipTask; }
            set
            {
                canSkipTask = value;
                RaisePropertyChanged(() => CanSkipTask);
            }
        }
        public bool RequiredQuestion
        {
            get { return requiredQuestion; }
            set
            {
                requiredQuestion = value;
                RaisePropertyChanged(() => RequiredQuestion);
            }
        }
        public string Question
        {
            get { return question; }
            set
            {
                question = value;
                RaisePropertyChanged(() => Question);
            }
        }
        public string Description
        {
            get { return description; }
            set
            {
                description = value;
                RaisePropertyChanged(() => Description);
            }
        }

        public bool RequiredPhoto
        {
            get { return _requiredPhoto; }
            set
            {
                _requiredPhoto = value;
                RaisePropertyChanged(() => RequiredPhoto);    
            }
        }

        [UsedImplicitly]
        public void Init(Guid taskId)
        {
            editableTask = entityService.Get<TaskTemplate>(taskId);
        }

        public int MaxValue
        {
            get { return _maxValue; }
            set
            {
                _maxValue = value;
                RaisePropertyChanged(() => MaxValue);
            }
        }

        /// <summary>
        /// Each assignment goes through its property setter, so the view gets one change
        /// notification per field.
        /// </summary>
        public override void Start()
        {
            Name = editableTask.Name;
            Weight = editableTask.Weight; 
            CanSkipTask = editableTask.CanSkipTask; 
            RequiredQuestion = editableTask.RequiredQuestion; 
            Question = editableTask.Question; 
            Description = editableTask.Description;
            RequiredPhoto = editableTask.RequirePhoto;
            MaxValue = editableTask.MaxValue;
        }
        /// <summary>
        /// base.ViewPaused runs before the write-back, whatever the outcome of the name check.
        /// </summary>
        public override void ViewPaused()
        {
            base.ViewPaused();
            // A null, empty or whitespace name leaves the template untouched. Every other field
            // edited on this screen is dropped as well, and nothing is saved.
            if (Name.IsNullOrWhiteSpace())
                return;

            editableTask.Name = Name;
            editableTask.Weight = Weight;
            editableTask.CanSkipTask = CanSkipTask;
            editableTask.RequiredQuestion = RequiredQuestion;
            editableTask.Question = Question;
            editableTask.Description = Description;
            editableTask.RequirePhoto = RequiredPhoto;
            editableTask.MaxValue = MaxValue;
            // A single save runs after all eight fields are copied onto the template.
            entityService.Save(editableTask);
        }
    }
}
