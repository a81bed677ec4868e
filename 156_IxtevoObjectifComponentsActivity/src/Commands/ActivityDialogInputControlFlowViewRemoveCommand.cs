/*
 * Deletes an input control flow row from its parent activity dialog, and the dialog itself does
 * the removal.
 */
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using RiaAccessScopes = Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
   [CommandPosition(800)]
   [CommandRequiredAccessRight(RiaAccessScopes.AccessKind.Write)]
   [IsSessionContextIndependent]
   public class ActivityDialogInputControlFlowViewRemoveCommand :
      DeleteViewCmd<ActivityDialogInputControlFlowViewModel>
   {
      public override void Execute(
         ActivityDialogInputControlFlowViewModel contextViewModel,
         object contextView)
      {
         var activityDialog = contextViewModel.ParentViewModel as ActivityDialogModel;
         // If the parent is missing or is not an ActivityDialogModel, the command stops silently.
         // Deleting a row that is not hosted in an activity dialog therefore has no effect.
         if (activityDialog == null)
         {
            return;
         }
         
         activityDialog.RemoveItemFromInputControlFlows(contextViewModel);
      }
   }
}
