/*
 * Adds a budget to the project dialog, seeds it from the current last budget and makes it the
 * selected budget.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Linq;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels.Commands
{
    [CommandPosition(2400)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class ProjectDialogAddBudgetCommand : ViewModelCommand<ProjectDialogModel>
    {
        public override void Execute(ProjectDialogModel contextViewModel, object contextView)
        {
            // This is read before CreateItemInBudgets runs, so it refers to the previous last
            // budget. It is null when the dialog has no budgets yet, and InitNewBudget receives
            // that null as its template.
            var lastBudget = contextViewModel.Budgets.LastOrDefault();
            var newBudget = contextViewModel.CreateItemInBudgets(true);
            BudgetService.InitNewBudget(newBudget, lastBudget);

            contextViewModel.SelectedBudget = newBudget;
        }
    }
}
