/*
 * Edit command for a GoalOrUniquePartViewModel. It opens the dialog of the part's
 * GoalOrRelationship rather than one for the part itself. It writes the result back only when the
 * dialog is confirmed.
 */
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    [CommandPosition(1000)]
    public class GoalOrUniquePartViewEditCommand : UpdateViewWithDialogCmd<GoalOrUniquePartViewModel, GoalOrRelationshipDialogModel>
    {
        protected override bool GetExecuteAsync(GoalOrUniquePartViewModel contextViewModel, GoalOrRelationshipDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }


        public override void Execute(GoalOrUniquePartViewModel contextViewModel, object contextView)
        {
            // The dialog model is queried from the GoalOrRelationship child, so edits land on that
            // relationship.
            GoalOrRelationshipDialogModel editDialog = contextViewModel.GoalOrRelationship.QueryViewModel<GoalOrRelationshipDialogModel>(0);
            if (ViewModelService.ViewService.ShowDialog(editDialog, contextView))
            {
                // The async choice is made only after confirmation and comes unchanged from the
                // base GetExecuteAsync.
                bool executeAsync = GetExecuteAsync(contextViewModel, editDialog);
                ViewModelService.UpdateViewModelAndQueryResult(contextViewModel, editDialog, executeAsync);
            }
        }
    }
}
