/*
 * Adds a budget to an activity dialog. It remembers the last existing budget, or null when Budgets
 * is empty, creates a new item in Budgets, and lets BudgetService initialise the new item from the
 * previous one. It then makes the new item the selected budget.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using System.Linq;
using Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    [CommandPosition(5600)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    [IsSessionContextIndependent]
    public class ActivityDialogAddBudgetCommand : ViewModelCommand<ActivityDialogModel>
    {

        public override void Execute(ActivityDialogModel contextViewModel, object contextView)
        {
            // The previous budget is read before the new item is created, so it cannot be the
            // newly created item.
            var previousBudget = contextViewModel.Budgets.LastOrDefault();
            var newBudget = contextViewModel.CreateItemInBudgets(true);

            // init new budget creation
            BudgetService.InitNewBudget(newBudget, previousBudget);

            // select new budget creation
            contextViewModel.SelectedBudget = newBudget;
        }


    }
}
