/*
 * Deletes a guard by asking its owning transition configuration to remove it; no positions are
 * renumbered, no type flag is changed, and other parents are ignored.
 */
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels.Commands
{
   [CommandPosition(300)]
   public class ProcessGuardViewDeleteCommand : DeleteViewCmd<ProcessGuardViewModel>
   {
      public override void Execute(ProcessGuardViewModel contextViewModel, object contextView)
      {
         if (contextViewModel.ParentViewModel is ProcessTransitionConfigurationModel)
         {
            (contextViewModel.ParentViewModel as ProcessTransitionConfigurationModel).RemoveItemFromGuards(contextViewModel);
         }
      }
   }
}
