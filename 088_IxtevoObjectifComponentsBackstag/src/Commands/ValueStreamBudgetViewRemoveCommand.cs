/*
 * Removes a budget row from its value stream dialog when the row's parent is a
 * ValueStreamDialogModel; with any other parent, or none, the command does nothing.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
	[CommandPosition(400)]
	[CommandRequiredAccessRight(AccessKind.None)]
	[IsSessionContextIndependent]
	public class ValueStreamBudgetViewRemoveCommand : ViewModelCommand<ValueStreamBudgetViewModel>
	{
		/// <inheritdoc />
		public override void Execute(ValueStreamBudgetViewModel contextViewModel, object contextView)
		{
			if (!(contextViewModel.ParentViewModel is ValueStreamDialogModel parent) )
			{
				return;
			}

			parent.RemoveItemFromBudgets(contextViewModel);
		}
	}
}
