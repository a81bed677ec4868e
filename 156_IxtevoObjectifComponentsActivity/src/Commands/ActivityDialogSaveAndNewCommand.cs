/*
 * Saves an activity dialog and replaces it in the same window with a newly initialised dialog for
 * the same parent and owner, so another activity can be entered straight away. Execute first asks
 * the user to confirm when any resource is over-planned. SaveDialogAndInitNew then runs the named
 * save operation, builds the successor model and carries the save result and insert settings over
 * to it. Execute then swaps the window's data context and drops the old model from the factory.
 * BeginExecute runs Execute on a background task, keeping IsWorking true until it ends and passing
 * any exceptions to the error provider.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    [CommandPosition(3000)]
    [CommandRequiredAccessRight(AccessKind.Create | AccessKind.Write)]
    [IsSessionContextIndependent]
    public class ActivityDialogSaveAndNewCommand : ViewModelCommand<ActivityDialogModel>, IAsyncViewModelCommand
    {
        /// <summary>
        /// The save always runs before the successor is built. The successor is initialised from
        /// the old model's ParentViewModel and OwnerEntityId, so both dialogs refer to the same
        /// parent and owner.
        /// </summary>
        public ActivityDialogModel SaveDialogAndInitNew(ActivityDialogModel contextViewModel)
        {
            // With no parent the list stays empty, so a null entry is never passed to the
            // operation.
            var parentViewModels = new List<ViewModel>();
            if (contextViewModel.ParentViewModel != null)
            {
                parentViewModels.Add(contextViewModel.ParentViewModel);
            }

            // The dialog model is passed both as context and as input. The result can be null,
            // which is checked further down.
            var processResult = ViewModelService.ExecuteOperation(
                "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.ActivityDialogService",
                "SaveActivityDialog",
                contextViewModel,
                contextViewModel,
                parentViewModels);

            var subViewModel = ActivityDialogQueryService.InitActivityDialogModel(contextViewModel.ParentViewModel, contextViewModel.OwnerEntityId);

            // Runs with the old model, the new model and the save result before the null check, so
            // it is reached even when the save returned nothing.
            contextViewModel.SafeProcessResultActionAndSetProcessResultAction(subViewModel, processResult);
            if (processResult != null)
            {
                // Only a non-null save result is recorded as opened in the access history.
                ViewModelService.AddViewModelsToElementAccessHistory(TypeOfElementAccess.Opened, processResult);
            }

            // Copy visual data from context ViewModel to initialized Dialog ViewModel.
            subViewModel.IsCreateActivityBelow = contextViewModel.IsCreateActivityBelow;
            subViewModel.IsCreateActivityAbove = contextViewModel.IsCreateActivityAbove;
            // When inserting above or below, the new dialog takes the next position. For example,
            // a saved Position of 4 gives the new dialog Position 5, and saving that one gives 6.
            if (contextViewModel.IsCreateActivityBelow ||
                contextViewModel.IsCreateActivityAbove)
            {
                subViewModel.Position = contextViewModel.Position + 1;
            }

            // Static dialog data is copied last, after the visual settings, and the finished
            // successor is returned for Execute to show.
            DialogSaveAndNewService.CopyStaticDialogData(contextViewModel, subViewModel);
            return subViewModel;
        }

        public override void Execute(ActivityDialogModel contextViewModel, object contextView)
        {
            // If any resource row is flagged as over-planned, the user must confirm with OK.
            // Cancel returns before anything is saved, leaving the dialog as it was.
            if (contextViewModel.ActivityDialogActivityResourcesView.ActivityResources.Any(r => r.IsOverPlanned))
            {
                bool isUserOkToOverPlanned = WpfViewService.ApplicationService.ShowWarningMessageBoxOkCancel(
                                      LocalizationService.Localize("ActivityDialog_Overplanned_Question"),
                                      LocalizationService.Localize("ActivityDialog_Overplanned_Caption"));
            
                if (!isUserOkToOverPlanned)
                {
                    return;
                }
            }

            // The window is switched to the new model and focused first. The old instance is
            // removed from the factory only after the window no longer shows it.
            var subViewModel = SaveDialogAndInitNew(contextViewModel);
            WpfViewService.PaneService.ChangeWindowDataContext(contextViewModel, subViewModel);
            WpfViewService.PaneService.FocusFirstElement(subViewModel);
            ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel, true);
        }

        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            // IsWorking is set before the task starts and reset in the continuation, whether the
            // task succeeded or failed.
            IsWorking = true;
            Task task = Task.Factory.StartNew(() => Execute((ActivityDialogModel)contextViewModel, contextView));

            task.ContinueWith(a =>
            {
                // Each inner exception of a faulted task is reported on its own, and none of them
                // is rethrown.
                if (task.IsFaulted && task.Exception != null)
                {
                    foreach (var exception in task.Exception.InnerExceptions)
                    {
                        ErrorProvider.Instance.AddError(exception);
                    }
                }

                IsWorking = false;
            });
        }
    }
}
