/*
 * Edit command for a GoalAndUniquePartViewModel. It opens the dialog of the part's
 * GoalAndRelationship rather than one for the part itself. It writes the result back only when the
 * dialog is confirmed.
 */
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    [CommandPosition(1000)]
    public class GoalAndUniquePartViewEditCommand : UpdateViewWithDialogCmd<GoalAndUniquePartViewModel, GoalAndRelationshipDialogModel>
    {
        protected override bool GetExecuteAsync(GoalAndUniquePartViewModel contextViewModel, GoalAndRelationshipDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }


        public override void Execute(GoalAndUniquePartViewModel contextViewModel, object contextView)
        {
            // The dialog model is queried from the GoalAndRelationship child, so edits land on
            // that relationship.
            GoalAndRelationshipDialogModel editDialog = contextViewModel.GoalAndRelationship.QueryViewModel<GoalAndRelationshipDialogModel>(0);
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
