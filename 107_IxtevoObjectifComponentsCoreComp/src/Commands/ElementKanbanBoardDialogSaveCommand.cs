/*
 * Saves the kanban board dialog and closes its view. A new board is inserted when the dialog has
 * no EntityId yet, and an existing board is updated otherwise. BeginExecute runs the save on a
 * background task and reports any failures to ErrorProvider.
 */
using System;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Threading.Tasks;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands
{
    [CommandPositionAttribute(900)]
    [CommandRequiredAccessRightAttribute(AccessKind.Read)]
    public class ElementKanbanBoardDialogSaveCommand : ViewModelCommand<ElementKanbanBoardDialogModel>, IAsyncViewModelCommand
    {
        public override void Execute(ElementKanbanBoardDialogModel contextViewModel, object contextView)
        {
            // The instance is evicted from ViewModelFactory before saving, so it is gone from the
            // factory even if the insert or update throws.
            ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel);
            if (contextViewModel.EntityId == null)
            {
                ViewModelService.InsertViewModelAndQueryResult<ElementKanbanBoardViewModel>(contextViewModel);
            }
            else
            {
                ViewModelService.UpdateViewModel(contextViewModel);
            }
            // These steps run only after a successful save; on failure the dialog stays dirty and
            // open, and the continuation resets IsWorking.
            contextViewModel.IsDirty = false;
            IsWorking = false;
            ViewModelService.ViewService.CloseView(contextView);
        }

        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            IsWorking = true;
            var task = Task.Factory.StartNew(() =>
            {
                this.Execute((ElementKanbanBoardDialogModel) contextViewModel, contextView);
            });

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
