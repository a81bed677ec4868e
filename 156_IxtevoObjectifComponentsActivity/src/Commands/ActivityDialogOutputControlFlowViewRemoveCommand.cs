/*
 * Deletes an output control flow row from its parent activity dialog. The row's view model is
 * first dropped from the view model cache and factory, and then removed from the dialog's output
 * list.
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
   public class ActivityDialogOutputControlFlowViewRemoveCommand :
      DeleteViewCmd<ActivityDialogOutputControlFlowViewModel>
   {
      public override void Execute(
         ActivityDialogOutputControlFlowViewModel contextViewModel,
         object contextView)
      {
         var activityDialog = contextViewModel.ParentViewModel as ActivityDialogModel;
         if (activityDialog == null)
         {
            return;
         }
         
         // The cache removal runs only after the parent check passes. A row with no activity
         // dialog parent therefore stays cached and stays in place.
         ViewModelCache.RemoveViewModelInstanceFromCacheAndFactory(contextViewModel);
         activityDialog.RemoveItemFromOutputControlFlows(contextViewModel);
      }
   }
}
