/*
 * Extends the task edit view model with sixteen fixed photo slots that a view can bind to one by
 * one. Whenever the inherited PhotoPreviewModels collection changes, a handler copies its items in
 * order into PhotoModel1 through PhotoModel16 and clears the slots past its end.
 * GetPhotoDataSetter maps each zero-based index to the matching slot property. Separately,
 * UpdatePhotoPreviewIfNeeded counts the task's stored, non-deleted ImageInfo records and switches
 * on the ShowPhotoItem flags for that many slots. Each slot and flag setter raises a change
 * notification only when its value actually changes.
 */
using System;
using System.Collections.Specialized;
using Common.Interfaces;
using Inspector.Core.Entities;
using Inspector.Core.Interfaces;
using JetBrains.Annotations;
using MvvmCross.Core.ViewModels;

namespace Inspector.Core.ViewModels
{
    /// <summary>
    /// Sealed, so no subclass can add slots or override the handler. The photo collection and the
    /// update hook come from ExecutionTaskEditViewModel, while every slot-related member is defined
    /// here.
    /// </summary>
    [UsedImplicitly]
    public sealed class ExecutionTaskEditViewWithPhotosModel : ExecutionTaskEditViewModel
    {
        /// <summary>
        /// Backing fields for the sixteen bindable slots. They are numbered from 1, while the
        /// collection index that fills them starts at 0, so _photoModel1 holds
        /// PhotoPreviewModels[0]. A slot holds null when the collection has fewer items than its
        /// number.
        /// </summary>
        private ExecutionTaskPhotoPreviewItemModel _photoModel1;
        private ExecutionTaskPhotoPreviewItemModel _photoModel2;
        private ExecutionTaskPhotoPreviewItemModel _photoModel3;
        private ExecutionTaskPhotoPreviewItemModel _photoModel4;
        private ExecutionTaskPhotoPreviewItemModel _photoModel5;
        private ExecutionTaskPhotoPreviewItemModel _photoModel6;
        private ExecutionTaskPhotoPreviewItemModel _photoModel7;
        private ExecutionTaskPhotoPreviewItemModel _photoModel8;
        private ExecutionTaskPhotoPreviewItemModel _photoModel9;
        private ExecutionTaskPhotoPreviewItemModel _photoModel10;
        private ExecutionTaskPhotoPreviewItemModel _photoModel11;
        private ExecutionTaskPhotoPreviewItemModel _photoModel12;
        private ExecutionTaskPhotoPreviewItemModel _photoModel13;
        private ExecutionTaskPhotoPreviewItemModel _photoModel14;
        private ExecutionTaskPhotoPreviewItemModel _photoModel15;
        private ExecutionTaskPhotoPreviewItemModel _photoModel16;

        /// <summary>
        /// Visibility flags for the same sixteen slots. They start false and are set only from the
        /// stored photo count in UpdatePhotoPreviewIfNeeded, not from the collection, so a flag and
        /// its slot can disagree until both sources are refreshed.
        /// </summary>
        private bool _showPhotoItem1;
        private bool _showPhotoItem2;
        private bool _showPhotoItem3;
        private bool _showPhotoItem4;
        private bool _showPhotoItem5;
        private bool _showPhotoItem6;
        private bool _showPhotoItem7;
        private bool _showPhotoItem8;
        private bool _showPhotoItem9;
        private bool _showPhotoItem10;
        private bool _showPhotoItem11;
        private bool _showPhotoItem12;
        private bool _showPhotoItem13;
        private bool _showPhotoItem14;
        private bool _showPhotoItem15;
        private bool _showPhotoItem16;

        /// <summary>
        /// Takes the same services as the base view model and passes them through unchanged; the
        /// only extra work is wiring the collection handler.
        /// </summary>
        public ExecutionTaskEditViewWithPhotosModel(IEntityService entityService, IAppSessionService appSessionService,
            IPopUpController popUpController, IBusinessLogicService businessLogicService, ISyncController syncController,
            IImagesController imagesController) : base(entityService, appSessionService, popUpController,
            businessLogicService, syncController, imagesController)
        {
            // Subscribing here means the slots follow changes made after construction. Any items
            // already in the collection at this point are mirrored only once the collection raises
            // its next CollectionChanged.
            PhotoPreviewModels.CollectionChanged += PhotoPreviewModelsOnCollectionChanged;
        }

        /// <summary>
        /// Slot 1, fed by PhotoPreviewModels[0]. Slots 2 to 16 below follow the same pattern, each
        /// fed by the index one lower than its slot number.
        /// </summary>
        public ExecutionTaskPhotoPreviewItemModel PhotoModel1
        {
            get { return _photoModel1; }
            set
            {
                // The handler reassigns all sixteen slots on every collection change. Skipping an
                // equal value stops a notification for slots whose item did not change.
                if (_photoModel1 == value)
                    return;

                _photoModel1 = value;
                RaisePropertyChanged(() => PhotoModel1);
            }
        }

        public ExecutionTaskPhotoPreviewItemModel PhotoModel2
        {
            get { return _photoModel2; }
            set
            {
                if (_photoModel2 == value)
                    return;

                _photoModel2 = value;
                RaisePropertyChanged(() => PhotoModel2);
            }
        }

        public ExecutionTaskPhotoPreviewItemModel PhotoModel3
        {
            get { return _photoModel3; }
            set
            {
                if (_photoModel3 == value)
                    return;

                _photoModel3 = value;
                RaisePropertyChanged(() => PhotoModel3);
            }
        }

        public ExecutionTaskPhotoPreviewItemModel PhotoModel4
        {
            get { return _photoModel4; }
            set
            {
                if (_photoModel4 == value)
                    return;

                _photoModel4 = value;
                RaisePropertyChanged(() => PhotoModel4);
            }
        }

        public ExecutionTaskPhotoPreviewItemModel PhotoModel5
        {
            get { return _photoModel5; }
            set
            {
                if (_photoModel5 == value)
                    return;

                _photoModel5 = value;
                RaisePropertyChanged(() => PhotoModel5);
            }
        }

        public ExecutionTaskPhotoPreviewItemModel PhotoModel6
        {
            get { return _photoModel6; }
            set
            {
                if (_photoModel6 == value)
                    return;

                _photoModel6 = value;
                RaisePropertyChanged(() => PhotoModel6);
            }
        }

        public ExecutionTaskPhotoPreviewItemModel PhotoModel7
        {
            get { return _photoModel7; }
            set
            {
                if (_photoModel7 == value)
                    return;

                _photoModel7 = value;
                RaisePropertyChanged(() => PhotoModel7);
            }
        }

        public ExecutionTaskPhotoPreviewItemModel PhotoModel8
        {
            get { return _photoModel8; }
            set
            {
                if (_photoModel8 == value)
                    return;

                _photoModel8 = value;
                RaisePropertyChanged(() => PhotoModel8);
            }
        }

        public ExecutionTaskPhotoPreviewItemModel PhotoModel9
        {
            get { return _photoModel9; }
            set
            {
                if (_photoModel9 == value)
                    return;

                _photoModel9 = value;
                RaisePropertyChanged(() => PhotoModel9);
            }
        }

        public ExecutionTaskPhotoPreviewItemModel PhotoModel10
        {
            get { return _photoModel10; }
            set
            {
                if (_photoModel10 == value)
                    return;

                _photoModel10 = value;
                RaisePropertyChanged(() => PhotoModel10);
            }
        }

        public ExecutionTaskPhotoPreviewItemModel PhotoModel11
        {
            get { return _photoModel11; }
            set
            {
                if (_photoModel11 == value)
                    return;

                _photoModel11 = value;
                RaisePropertyChanged(() => PhotoModel11);
            }
        }

        public ExecutionTaskPhotoPreviewItemModel PhotoModel12
        {
            get { return _photoModel12; }
            set
            {
                if (_photoModel12 == value)
                    return;

                _photoModel12 = value;
                RaisePropertyChanged(() => PhotoModel12);
            }
        }

        public ExecutionTaskPhotoPreviewItemModel PhotoModel13
        {
            get { return _photoModel13; }
            set
            {
                if (_photoModel13 == value)
                    return;

                _photoModel13 = value;
                RaisePropertyChanged(() => PhotoModel13);
            }
        }

        public ExecutionTaskPhotoPreviewItemModel PhotoModel14
        {
            get { return _photoModel14; }
            set
            {
                if (_photoModel14 == value)
                    return;

                _photoModel14 = value;
                RaisePropertyChanged(() => PhotoModel14);
            }
        }

        public ExecutionTaskPhotoPreviewItemModel PhotoModel15
        {
            get { return _photoModel15; }
            set
            {
                if (_photoModel15 == value)
                    return;

                _photoModel15 = value;
                RaisePropertyChanged(() => PhotoModel15);
            }
        }

        public ExecutionTaskPhotoPreviewItemModel PhotoModel16
        {
            get { return _photoModel16; }
            set
            {
                if (_photoModel16 == value)
                    return;

                _photoModel16 = value;
                RaisePropertyChanged(() => PhotoModel16);
            }
        }

        /// <summary>
        /// Flag for slot 1, true when at least one non-deleted photo exists for the task. Flag N is
        /// true when the count exceeds N - 1.
        /// </summary>
        public bool ShowPhotoItem1
        {
            get { return _showPhotoItem1; }
            set
            {
                // UpdatePhotoPreviewIfNeeded assigns all sixteen flags each time, so this guard
                // lets only the flags whose threshold was crossed notify the view.
                if (_showPhotoItem1 == value)
                    return;

                _showPhotoItem1 = value;
                RaisePropertyChanged(() => ShowPhotoItem1);
            }
        }

        public bool ShowPhotoItem2
        {
            get { return _showPhotoItem2; }
            set
            {
                if (_showPhotoItem2 == value)
                    return;

                _showPhotoItem2 = value;
                RaisePropertyChanged(() => ShowPhotoItem2);
            }
        }

        public bool ShowPhotoItem3
        {
            get { return _showPhotoItem3; }
            set
            {
                if (_showPhotoItem3 == value)
                    return;

                _showPhotoItem3 = value;
                RaisePropertyChanged(() => ShowPhotoItem3);
            }
        }

        public bool ShowPhotoItem4
        {
            get { return _showPhotoItem4; }
            set
            {
                if (_showPhotoItem4 == value)
                    return;

                _showPhotoItem4 = value;
                RaisePropertyChanged(() => ShowPhotoItem4);
            }
        }

        public bool ShowPhotoItem5
        {
            get { return _showPhotoItem5; }
            set
            {
                if (_showPhotoItem5 == value)
                    return;

                _showPhotoItem5 = value;
                RaisePropertyChanged(() => ShowPhotoItem5);
            }
        }

        public bool ShowPhotoItem6
        {
            get { return _showPhotoItem6; }
            set
            {
                if (_showPhotoItem6 == value)
                    return;

                _showPhotoItem6 = value;
                RaisePropertyChanged(() => ShowPhotoItem6);
            }
        }

        public bool ShowPhotoItem7
        {
            get { return _showPhotoItem7; }
            set
            {
                if (_showPhotoItem7 == value)
                    return;

                _showPhotoItem7 = value;
                RaisePropertyChanged(() => ShowPhotoItem7);
            }
        }

        public bool ShowPhotoItem8
        {
            get { return _showPhotoItem8; }
            set
            {
                if (_showPhotoItem8 == value)
                    return;

                _showPhotoItem8 = value;
                RaisePropertyChanged(() => ShowPhotoItem8);
            }
        }

        public bool ShowPhotoItem9
        {
            get { return _showPhotoItem9; }
            set
            {
                if (_showPhotoItem9 == value)
                    return;

                _showPhotoItem9 = value;
                RaisePropertyChanged(() => ShowPhotoItem9);
            }
        }

        public bool ShowPhotoItem10
        {
            get { return _showPhotoItem10; }
            set
            {
                if (_showPhotoItem10 == value)
                    return;

                _showPhotoItem10 = value;
                RaisePropertyChanged(() => ShowPhotoItem10);
            }
        }

        public bool ShowPhotoItem11
        {
            get { return _showPhotoItem11; }
            set
            {
                if (_showPhotoItem11 == value)
                    return;

                _showPhotoItem11 = value;
                RaisePropertyChanged(() => ShowPhotoItem11);
            }
        }

        public bool ShowPhotoItem12
        {
            get { return _showPhotoItem12; }
            set
            {
                if (_showPhotoItem12 == value)
                    return;

                _showPhotoItem12 = value;
                RaisePropertyChanged(() => ShowPhotoItem12);
            }
        }

        public bool ShowPhotoItem13
        {
            get { return _showPhotoItem13; }
            set
            {
                if (_showPhotoItem13 == value)
                    return;

                _showPhotoItem13 = value;
                RaisePropertyChanged(() => ShowPhotoItem13);
            }
        }

        public bool ShowPhotoItem14
        {
            get { return _showPhotoItem14; }
            set
            {
                if (_showPhotoItem14 == value)
                    return;

                _showPhotoItem14 = value;
                RaisePropertyChanged(() => ShowPhotoItem14);
            }
        }

        public bool ShowPhotoItem15
        {
            get { return _showPhotoItem15; }
            set
            {
                if (_showPhotoItem15 == value)
                    return;

                _showPhotoItem15 = value;
                RaisePropertyChanged(() => ShowPhotoItem15);
            }
        }

        public bool ShowPhotoItem16
        {
            get { return _showPhotoItem16; }
            set
            {
                if(_showPhotoItem16 == value)
                    return;

                _showPhotoItem16 = value;
                RaisePropertyChanged(()=> ShowPhotoItem16);
            }
        }

        /// <summary>
        /// Ignores the event arguments and rebuilds all sixteen slots from the current collection
        /// contents, so adds, removes, moves, replaces and resets are handled the same way. For
        /// example, after a removal leaves two items, slots 1 and 2 get those items and slots 3 to
        /// 16 are set to null.
        /// </summary>
        private void PhotoPreviewModelsOnCollectionChanged(object sender,
            NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            // Fills slots in collection order. The loop relies on the collection holding at most
            // sixteen items, because GetPhotoDataSetter returns null for index 16 and above and
            // invoking that result would throw.
            for (int i = 0; i < PhotoPreviewModels.Count; i++)
            {
                GetPhotoDataSetter(i)(PhotoPreviewModels[i]);
            }

            // Clears the trailing slots so a photo removed from the collection no longer stays
            // bound. When Count is 16 or more, this loop does not run.
            for (int i = PhotoPreviewModels.Count; i < 16; i++)
            {
                GetPhotoDataSetter(i)(null);
            }
        }

        /// <summary>
        /// Runs the base update first, then recomputes the visibility flags from the stored
        /// ImageInfo records rather than from PhotoPreviewModels.
        /// </summary>
        protected override void UpdatePhotoPreviewIfNeeded()
        {
            base.UpdatePhotoPreviewIfNeeded();

            // Counts only records for the current task that are not marked deleted. Task must be
            // set before this runs, because its Id is read here.
            var photosCount = EntityService.GetAll<ImageInfo>(i => i.TaskId == Task.Id && !i.Deleted).Count;
            // Each flag compares the count with its zero-based index. With photosCount 3, flags 1
            // to 3 become true and 4 to 16 false. With 0 all are false, and any count above 15
            // turns all sixteen on.
            ShowPhotoItem1 = photosCount > 0;
            ShowPhotoItem2 = photosCount > 1;
            ShowPhotoItem3 = photosCount > 2;
            ShowPhotoItem4 = photosCount > 3;
            ShowPhotoItem5 = photosCount > 4;
            ShowPhotoItem6 = photosCount > 5;
            ShowPhotoItem7 = photosCount > 6;
            ShowPhotoItem8 = photosCount > 7;
            ShowPhotoItem9 = photosCount > 8;
            ShowPhotoItem10 = photosCount > 9;
            ShowPhotoItem11 = photosCount > 10;
            ShowPhotoItem12 = photosCount > 11;
            ShowPhotoItem13 = photosCount > 12;
            ShowPhotoItem14 = photosCount > 13;
            ShowPhotoItem15 = photosCount > 14;
            ShowPhotoItem16 = photosCount > 15;
        }

        /// <summary>
        /// Maps a zero-based collection index to a delegate that assigns its argument to the
        /// matching PhotoModel property. The assignment goes through the property setter, so the
        /// equality guard and change notification still apply. Index 0 maps to PhotoModel1 and
        /// index 15 to PhotoModel16.
        /// </summary>
        private Action<ExecutionTaskPhotoPreviewItemModel> GetPhotoDataSetter(int index)
        {
            switch (index)
            {
                case 0:
                    return model => PhotoModel1 = model;
                case 1:
                    return model => PhotoModel2 = model;
                case 2:
                    return model => PhotoModel3 = model;
                case 3:
                    return model => PhotoModel4 = model;
                case 4:
                    return model => PhotoModel5 = model;
                case 5:
                    return model => PhotoModel6 = model;
                case 6:
                    return model => PhotoModel7 = model;
                case 7:
                    return model => PhotoModel8 = model;
                case 8:
                    return model => PhotoModel9 = model;
                case 9:
                    return model => PhotoModel10 = model;
                case 10:
                    return model => PhotoModel11 = model;
                case 11:
                    return model => PhotoModel12 = model;
                case 12:
                    return model => PhotoModel13 = model;
                case 13:
                    return model => PhotoModel14 = model;
                case 14:
                    return model => PhotoModel15 = model;
                case 15:
                    return model => PhotoModel16 = model;
                // Any index outside 0 to 15, including negatives, yields null rather than a
                // delegate, so callers must keep the index within that range.
                default:
                    return null;
            }
        }
    }
}
