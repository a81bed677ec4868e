/*
 * Removes a budget row by asking the project dialog that owns it to drop that budget view model.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels.Commands
{
    [CommandPosition(400)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class ProjectBudgetViewRemoveCommand : ViewModelCommand<ProjectBudgetViewModel>
    {
        public override void Execute(ProjectBudgetViewModel contextViewModel, object contextView)
        {
            // If the parent is anything other than a ProjectDialogModel, the command does nothing.
            // The pattern match both checks the type and binds the dialog used below.
            if (!(contextViewModel.ParentViewModel is ProjectDialogModel projectDialog))
            {
                return;
            }

            projectDialog.RemoveItemFromBudgets(contextViewModel);
        }
    }
}
