/*
 * Creates a new event for the transition being edited and assigns it in place of any current
 * event.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels.Commands
{
   [CommandPosition(300)]
   [CommandRequiredAccessRight(AccessKind.Write)]
   public class ProcessTransitionDialogCreateEventCommand : ViewModelCommand<ProcessTransitionDialogModel>
   {
      public override void Execute(ProcessTransitionDialogModel contextViewModel, object contextView)
      {
         ProcessEventViewModel createdEvent = new ProcessEventViewModel();
         // InitNew gets the dialog's StateMachineId and the dialog itself; Name is cleared
         // afterwards, replacing whatever InitNew set.
         createdEvent.InitNew(contextViewModel.StateMachineId, contextViewModel);
         createdEvent.Name = string.Empty; 
         contextViewModel.Event = createdEvent;
      }
   }  
}
