/*
 * Removes a context stereotype entry from the state machine dialog that holds it, with delete
 * access required; under any other parent the command does nothing.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels.Commands
{
   [CommandPosition(200)]
   [CommandRequiredAccessRight(AccessKind.Delete)]
   public class ContextStereoTypeViewDeleteCommand : ViewModelCommand<ContextStereoTypeViewModel>
   {
      public override void Execute(ContextStereoTypeViewModel contextViewModel, object contextView)
      {
         // The type test guards the as-cast on the next line, so that cast cannot yield null
         // there.
         if (contextViewModel.ParentViewModel is ProcessStateMachineDialogModel)
         {
            (contextViewModel.ParentViewModel as ProcessStateMachineDialogModel).RemoveItemFromContextStereoTypes(contextViewModel);
         }
      }
   }
}
