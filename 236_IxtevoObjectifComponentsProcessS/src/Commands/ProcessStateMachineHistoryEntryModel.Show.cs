/*
 * Opens the state machine diagram of a history entry as a read-only dialog and discards the dialog
 * model afterwards.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels.Commands
{
   [CommandPosition(0)]
   [CommandRequiredAccessRight(AccessKind.Read)]
   [IsSessionContextIndependent]
   public class ProcessStateMachineHistoryEntryShowCommand : ViewModelCommand<ProcessStateMachineHistoryEntryModel>
   {
      public override void Execute(ProcessStateMachineHistoryEntryModel contextViewModel, object contextView)
      {
         ProcessStateMachineDialogModel diagramModel = ViewModelService.QueryViewModel<ProcessStateMachineDialogModel>(contextViewModel);

         // Set before ShowDialog so the view opens read-only.
         diagramModel.IsReadOnly = true;

         ViewModelService.ViewService.ShowDialog(diagramModel, contextView);

         // Runs once the dialog returns, whatever its result, and removes this instance from
         // ViewModelFactory.
         ViewModelFactory.RemoveViewModelInstanceFromFactory(diagramModel, true);
      }
   }
}
