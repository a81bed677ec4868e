/*
 * Saves the user story board dialog and swaps the open window to a fresh dialog model. Execute
 * calls SaveDialogAndInitNew, which runs the dialog service's InsertAndInitViewData operation
 * synchronously and carries IsInPatternFilter and EntityIdToPreload over to the returned model.
 * Execute then copies static dialog data, switches the window's data context, focuses the first
 * element, and finally removes the old model from the view model factory. BeginExecute runs
 * Execute on a background task and keeps IsWorking true until a continuation reports any failures.
 */
using System.Threading.Tasks;
using System;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using static Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.WpfViewService;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    [CommandPosition(600)]
    [CommandRequiredAccessRight(AccessKind.Create)]
    public class UserStoryBoardDialogSaveAndNewCommand : ViewModelCommand<UserStoryBoardDialogModel>, IAsyncViewModelCommand
    {
        private const string ModelServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.DialogService";
        private const string OperationId = "InsertAndInitViewData";

        public override void Execute(UserStoryBoardDialogModel contextViewModel, object contextView)
        {
            UserStoryBoardDialogModel newCopyInDataBase = SaveDialogAndInitNew(contextViewModel);
            DialogSaveAndNewService.CopyStaticDialogData(contextViewModel, newCopyInDataBase);

            // The window is moved to the new model before the old one is removed from the factory
            // on the last line.
            PaneService.ChangeWindowDataContext(contextViewModel, newCopyInDataBase);
            PaneService.FocusFirstElement(newCopyInDataBase);
            ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel, true);
        }

       public UserStoryBoardDialogModel SaveDialogAndInitNew(UserStoryBoardDialogModel contextViewModel)
        {
            // The filter and preload id are read from the old model before the operation, then set
            // on the new one.
            Filter savedFilter = contextViewModel.IsInPatternFilter;
            EntityId entityIdToPreload = contextViewModel.EntityIdToPreload;
            // The direct cast throws InvalidCastException if the result is another type. A null
            // result fails on the next line.
            UserStoryBoardDialogModel newCopyInDataBase = (UserStoryBoardDialogModel)ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, contextViewModel, new List<ViewModel>(), false, null);
            newCopyInDataBase.IsInPatternFilter = savedFilter;
            newCopyInDataBase.EntityIdToPreload = entityIdToPreload;

            return newCopyInDataBase;
        }

        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            IsWorking = true;
            // Execute runs on a task from Task.Factory.StartNew, not on the caller's thread.
            Task beginExecute = Task.Factory.StartNew(() => { this.Execute((UserStoryBoardDialogModel)contextViewModel, contextView); });
            // The continuation runs whether or not the task faulted. Each inner exception of the
            // AggregateException goes to ErrorProvider, and IsWorking is cleared in both cases.
            beginExecute.ContinueWith((a) =>
            {
                if (beginExecute.IsFaulted && beginExecute.Exception != null)
                {
                    foreach (var exception in beginExecute.Exception.InnerExceptions)
                    {
                        ErrorProvider.Instance.AddError(exception);
                    }
                }

                IsWorking = false;
            });
        }
    }
}
