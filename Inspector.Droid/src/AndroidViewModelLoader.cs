/*
 * Chooses which concrete view model to build for each requested type on Android. Audit, audit edit
 * and execution task edit requests are redirected to subclasses through the default locator.
 * Checklist requests build nothing new: they are answered from the last audit view model this
 * loader created, which is kept in a field.
 */
using Common.Extentions;
using Common.Interfaces;
using Inspector.Core.ViewModels.AuditProcessing;
using Inspector.Droid.ViewModels;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Inspector.Droid
{
    public sealed class AndroidViewModelLoader : MvxDefaultViewModelLocator
    {
        /// <summary>
        /// Set each time an audit view model is loaded; checklist requests read their view models
        /// from it.
        /// </summary>
        private ProrcessingAuditViewModel _currentProrcessingAuditViewModel;

        public override IMvxViewModel Load(Type viewModelType, IMvxBundle parameterValues, IMvxBundle savedState)
        {
            if (viewModelType == typeof(ProrcessingAuditViewModel))
            {
                _currentProrcessingAuditViewModel = (ProrcessingAuditViewModel)base.Load(typeof(AndroidProrcessingAuditViewModel), parameterValues, savedState);
                return _currentProrcessingAuditViewModel;
            }

            else if (viewModelType == typeof(ProrcessingCheckListViewModel))
            {
                if (parameterValues == null && savedState == null) throw new InvalidOperationException("parameterValues or savedState must be not null");

                String checkListIdString = String.Empty;
                // Both bundles are searched, and when both are given the savedState lookup runs
                // last, so its out value is the one kept.
                if (parameterValues != null) parameterValues.Data.TryGetValue(ProrcessingCheckListViewModel.CurrentProrcessingCheckListViewModelId, out checkListIdString);
                if (savedState != null) savedState.Data.TryGetValue(ProrcessingCheckListViewModel.CurrentProrcessingCheckListViewModelId, out checkListIdString);

                if (checkListIdString.IsNullOrEmpty()) throw new InvalidOperationException("checkListIdString still empty");
                // Guid.Parse throws FormatException when the text is not a valid Guid.
                Guid checkListId = Guid.Parse(checkListIdString);

                // With no audit view model yet, the stored checklist entity supplies its audit id,
                // and the recursive Load with key processedAuditId builds the audit view model and
                // fills the field.
                if (_currentProrcessingAuditViewModel == null)
                {
                    var processedCheckList = Mvx.Resolve<IEntityService>().Get<Inspector.Core.Entities.ProcessedCheckList>(checkListId);
                    Load(typeof(ProrcessingAuditViewModel), new MvxBundle(new Dictionary<string, string> { { "processedAuditId", processedCheckList.ProcessedAuditId.ToString() } }), null);
                }

                // Single throws unless exactly one checklist view model of the cached audit has
                // this id.
                return _currentProrcessingAuditViewModel.ProrcessingCheckListViewModels.Single(p => p.ProcessedCheckList.Id == checkListId);
            }

            else if (viewModelType == typeof(Core.ViewModels.AuditEditViewModel))
            {
                return base.Load(typeof(AndroidAuditEditViewModel), parameterValues, savedState);
            }
            else if (viewModelType == typeof(Core.ViewModels.ExecutionTaskEditViewModel))
            {
                return base.Load(typeof(Core.ViewModels.ExecutionTaskEditViewWithPhotosModel), parameterValues, savedState);
            }
            else
            {
                return base.Load(viewModelType, parameterValues, savedState);
            }
        }
    }
}
