/*
 * Shows a properties dialog for an input control flow row and applies the edits to that row.
 * QueryDialog builds a new ControlFlowViewModel tied to the row's entity and owner ids, then seeds
 * it with the row's four editable values. After the dialog is accepted, UpdateDialogModel copies
 * those four values back onto the row.
 */
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewModel;
using RiaAccessScopes = Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
   [CommandPosition(900)]
   [CommandRequiredAccessRight(RiaAccessScopes.AccessKind.Write)]
   [IsSessionContextIndependent]
   public class ActivityDialogInputControlFlowViewShowPropertiesCommand :
      UpdateViewWithDialogCmd<ActivityDialogInputControlFlowViewModel, ControlFlowViewModel>
   {
      public override ControlFlowViewModel QueryDialog(
         ActivityDialogInputControlFlowViewModel contextViewModel)
      {
         var controlFlowViewModel = new ControlFlowViewModel();
         // Init receives both ids before any value is set, so the values below are copied onto an
         // already initialised dialog model.
         controlFlowViewModel.Init(contextViewModel.EntityId, contextViewModel.OwnerEntityId);
         controlFlowViewModel.IsLoopBack = contextViewModel.IsLoopBack;
         controlFlowViewModel.DelayDuration = contextViewModel.DelayDuration;
         controlFlowViewModel.DelayDurationUnit = contextViewModel.DelayDurationUnit;
         controlFlowViewModel.RelationshipType = contextViewModel.RelationshipType;

         return controlFlowViewModel;
      }

      public override void UpdateDialogModel(
         ActivityDialogInputControlFlowViewModel contextViewModel,
         ControlFlowViewModel dialogModel,
         bool executeAsync)
      {
         // Only these four values go back to the row. The ids passed to Init are not copied, and
         // executeAsync is not used.
         contextViewModel.IsLoopBack = dialogModel.IsLoopBack;
         contextViewModel.DelayDuration = dialogModel.DelayDuration;
         contextViewModel.DelayDurationUnit = dialogModel.DelayDurationUnit;
         contextViewModel.RelationshipType = dialogModel.RelationshipType;
      }
   }
}
