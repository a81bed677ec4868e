/*
 * Shows a properties dialog for an output control flow row and writes the edits back to it.
 * QueryDialog creates a ControlFlowViewModel initialised with the row's entity and owner ids and
 * copies in the loop-back flag, the delay, the delay unit and the relationship type.
 * UpdateDialogModel later copies the same four values from the dialog back to the row.
 */
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewModel;
using RiaAccessScopes = Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
   [CommandPosition(900)]
   [CommandRequiredAccessRight(RiaAccessScopes.AccessKind.Write)]
   [IsSessionContextIndependent]
   public class ActivityDialogOutputControlFlowViewShowPropertiesCommand :
      UpdateViewWithDialogCmd<ActivityDialogOutputControlFlowViewModel, ControlFlowViewModel>
   {
      public override ControlFlowViewModel QueryDialog(
         ActivityDialogOutputControlFlowViewModel contextViewModel)
      {
         var controlFlowViewModel = new ControlFlowViewModel();
         // The dialog model is bound to the row's own entity and owner ids, so the dialog edits
         // the same flow that the row shows.
         controlFlowViewModel.Init(contextViewModel.EntityId, contextViewModel.OwnerEntityId);
         controlFlowViewModel.IsLoopBack = contextViewModel.IsLoopBack;
         controlFlowViewModel.DelayDuration = contextViewModel.DelayDuration;
         controlFlowViewModel.DelayDurationUnit = contextViewModel.DelayDurationUnit;
         controlFlowViewModel.RelationshipType = contextViewModel.RelationshipType;

         return controlFlowViewModel;
      }

      public override void UpdateDialogModel(
         ActivityDialogOutputControlFlowViewModel contextViewModel,
         ControlFlowViewModel dialogModel,
         bool executeAsync)
      {
         // The dialog's values overwrite the row's values one by one. The entity ids stay as they
         // were, and executeAsync has no effect on this copy.
         contextViewModel.IsLoopBack = dialogModel.IsLoopBack;
         contextViewModel.DelayDuration = dialogModel.DelayDuration;
         contextViewModel.DelayDurationUnit = dialogModel.DelayDurationUnit;
         contextViewModel.RelationshipType = dialogModel.RelationshipType;
      }
   }
}
