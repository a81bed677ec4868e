/*
 * Saves the kanban board dialog and switches the same window over to a fresh dialog for a new
 * board. BeginExecute runs Execute on a background task and reports each inner exception of a
 * faulted run to ErrorProvider, clearing IsWorking when the task ends. Execute obtains the new
 * model from SaveDialogAndInitNew, rebinds the window to it and focuses its first element, and
 * only then evicts the old model from ViewModelFactory.
 */
using System;
using System.Threading.Tasks;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands
{
    [CommandPositionAttribute(1000)]
    [CommandRequiredAccessRightAttribute(AccessKind.Create)]
    public class ElementKanbanBoardDialogSaveAndNewCommand : ViewModelCommand<ElementKanbanBoardDialogModel>, IAsyncViewModelCommand
    {
        private const string ModelServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.DialogService";
        private const string OperationId = "InsertAndInitViewData";

        public override void Execute(ElementKanbanBoardDialogModel contextViewModel, object contextView)
        {
            var newKanbanBoardDialog = SaveDialogAndInitNew(contextViewModel);

            WpfViewService.PaneService.ChangeWindowDataContext(contextViewModel, newKanbanBoardDialog);
            WpfViewService.PaneService.FocusFirstElement(newKanbanBoardDialog);

            //Evict old instance from ViewModelFactory
            ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel);
        }

        /// <summary>
        /// The pattern filter flag and the entity to preload are copied over, so the new dialog
        /// opens with the same settings as the saved one.
        /// </summary>
        public ElementKanbanBoardDialogModel SaveDialogAndInitNew(ElementKanbanBoardDialogModel contextViewModel)
        {
            var newKanbanBoardDialog = contextViewModel.ExecuteSaveAndNewAction<ElementKanbanBoardDialogModel, ElementKanbanBoardViewModel>();
            newKanbanBoardDialog.IsInPatternFilter = contextViewModel.IsInPatternFilter;
            newKanbanBoardDialog.EntityIdToPreload = contextViewModel.EntityIdToPreload;
            return newKanbanBoardDialog;
        }


        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            IsWorking = true;
            var task = Task.Factory.StartNew(() =>
            {
                this.Execute((ElementKanbanBoardDialogModel) contextViewModel, contextView);
            });

            // The continuation runs whether the task succeeded or faulted, so IsWorking is reset
            // in both cases.
            task.ContinueWith(a =>
            {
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
