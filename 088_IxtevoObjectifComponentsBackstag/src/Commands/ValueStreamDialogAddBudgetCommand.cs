/*
 * Appends a new budget to a value stream dialog, initializes it from the previous last budget and
 * selects it.
 */
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
	[CommandPosition(1000)]
	[CommandRequiredAccessRight(AccessKind.None)]
	[IsSessionContextIndependent]
	public class ValueStreamDialogAddBudgetCommand : ViewModelCommand<ValueStreamDialogModel>
	{
		/// <inheritdoc />
		public override void Execute(ValueStreamDialogModel contextViewModel, object contextView)
		{
			// This is read before the new item is created, so it is the budget that existed
			// before; it is the default value (null for a reference type) when Budgets was empty.
			var lastBudget = contextViewModel.Budgets.LastOrDefault();
			var newBudget = contextViewModel.CreateItemInBudgets(true);
			BudgetService.InitNewBudget(newBudget, lastBudget);
			contextViewModel.SelectedBudget = newBudget;
		}
	}
}
