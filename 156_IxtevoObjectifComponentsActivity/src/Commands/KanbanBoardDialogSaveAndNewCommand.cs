/*
 * Saves a Kanban board dialog and replaces it in its window with a fresh dialog. The dialog
 * service's InsertAndInitViewData operation saves and returns the new model. The old dialog's
 * pattern filter and preload entity id are carried over to it, and its static dialog data is
 * copied. The window's data context is then switched to the new model, and its first element gets
 * focus. Finally the old model is removed from the view model factory. BeginExecute runs all of
 * this on a background task and reports any failures.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands {
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    [CommandPositionAttribute(CommandPosition.X500_1stCommandGroup_SaveAndNew)]
    [CommandRequiredAccessRightAttribute(RiaFramework.RiaAccessScopes.AccessKind.Create)]
    public class KanbanBoardDialogSaveAndNewCommand : ViewModelCommand<KanbanBoardDialogModel>, IAsyncViewModelCommand {
        private const string ModelServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.DialogService";

        private const string OperationId = "InsertAndInitViewData";

        public override void Execute(KanbanBoardDialogModel contextViewModel, object contextView) {
            var newDialog = this.SaveDialogAndInitNew(contextViewModel);

            DialogSaveAndNewService.CopyStaticDialogData(contextViewModel, newDialog);

            WpfViewService.PaneService.ChangeWindowDataContext(contextViewModel, newDialog);
            WpfViewService.PaneService.FocusFirstElement(newDialog);
            // The old model leaves the factory only after the window has been switched to the new
            // model.
            ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel, true);
        }


        public KanbanBoardDialogModel SaveDialogAndInitNew(KanbanBoardDialogModel contextViewModel) {
            // These values are read before the service call and assigned to the returned model, so
            // the next dialog keeps the same filter and preload entity.
            var patternFilter = contextViewModel.IsInPatternFilter;
            var personToPreload = contextViewModel.EntityIdToPreload;
            var result = (KanbanBoardDialogModel)RiaFramework.RiaViewModel.ViewModelService.ExecuteOperation(
                ModelServiceId,
                OperationId,
                contextViewModel,
                contextViewModel,
                new List<ViewModel>());

            result.IsInPatternFilter = patternFilter;
            result.EntityIdToPreload = personToPreload;
            return result;
        }

        public void BeginExecute(RiaFramework.RiaViewModel.ViewModel contextViewModel, object contextView) {
            IsWorking = true;
            // Execute runs on a background task. IsWorking stays true until the continuation runs,
            // which happens whether the task succeeds or fails.
            Task beginExecute = Task.Factory.StartNew(() => Execute((KanbanBoardDialogModel)contextViewModel, contextView));
            beginExecute.ContinueWith(a => {
                if (beginExecute.IsFaulted && beginExecute.Exception != null) {
                    // Each inner exception of a faulted task is handed to the error provider and
                    // is not rethrown.
                    foreach (Exception ex in beginExecute.Exception.InnerExceptions) {
                        RiaFramework.RiaViewModel.ErrorProvider.Instance.AddError(ex);
                    }
                }
                IsWorking = false;
            });
        }
    }
}
