/*
 * Saves a Kanban board dialog and closes its view. A dialog without an entity id is inserted as a
 * new Kanban board. One that already has an id instead triggers the Kanban board service's
 * RefreshKanbanBoard operation. BeginExecute runs the save on a background task, sends any
 * exceptions to the error provider and clears IsWorking afterwards.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands {
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;
    using System;
    using System.Linq;
    using System.Threading.Tasks;

    [CommandPositionAttribute(CommandPosition.X400_1stCommandGroup_Save)]
    [CommandRequiredAccessRightAttribute(RiaFramework.RiaAccessScopes.AccessKind.Write)]
    public class KanbanBoardDialogSaveCommand : ViewModelCommand<KanbanBoardDialogModel>, IAsyncViewModelCommand {
        public override void Execute(KanbanBoardDialogModel contextViewModel, object contextView) {
            // The model leaves the view model factory before the insert or refresh is attempted.
            RiaFramework.RiaViewModel.ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel, true);

            if (contextViewModel.EntityId == null) {
                RiaFramework.RiaViewModel.ViewModelService.InsertViewModelAndQueryResult<KanbanBoardViewModel>(contextViewModel, 0, null);
            }
            else {
                RiaFramework.RiaViewModel.ViewModelService.ExecuteOperation(
                    "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.KanbanBoardService",
                    "RefreshKanbanBoard",
                    contextViewModel,
                    contextViewModel,
                    Enumerable.Empty<RiaFramework.RiaViewModel.ViewModel>());
            }

            // If the insert or refresh throws, these lines are skipped: IsDirty stays set and the
            // view stays open. IsWorking is then reset only by the continuation in BeginExecute.
            contextViewModel.IsDirty = false;

            IsWorking = false;
            RiaFramework.RiaViewModel.ViewModelService.ViewService.CloseView(contextView);
        }

        public void BeginExecute(RiaFramework.RiaViewModel.ViewModel contextViewModel, object contextView) {
            IsWorking = true;
            Task beginExecute = Task.Factory.StartNew(() => Execute((KanbanBoardDialogModel)contextViewModel, contextView));
            beginExecute.ContinueWith(a => {
                if (beginExecute.IsFaulted && beginExecute.Exception != null) {
                    foreach (Exception ex in beginExecute.Exception.InnerExceptions) {
                        RiaFramework.RiaViewModel.ErrorProvider.Instance.AddError(ex);
                    }
                }
                IsWorking = false;
            });
        }
    }
}
