/*
 * Unassigns the transition's event by setting Event to null; no service call is made here.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels.Commands
{
   [CommandPosition(700)]
   [CommandRequiredAccessRight(AccessKind.Write)]
   public class ProcessTransitionDialogRemoveEventCommand : ViewModelCommand<ProcessTransitionDialogModel>
   {
      public override void Execute(ProcessTransitionDialogModel contextViewModel, object contextView)
      {
         contextViewModel.Event = null;
      }
   }  
}
