/*
 * Judges tree drops of a block value type: dropping onto its current owner is refused, otherwise
 * CanExecuteMoveOnPackageOrElementGroup decides. An element-group target raises the required
 * access for the move to Create; other targets keep the base class requirement.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
	public class TreeViewBlockValueTypeIsDroppable : ViewModelDroppable<BlockValueTypeViewModel, ViewModel>
	{
		public override bool IsDroppableOn(BlockValueTypeViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
		{
			// Only applied when an owner is set; a value type without one goes directly to the
			// move check.
			if (dragViewModel.OwnerEntityId != null && dragViewModel.OwnerEntityId.EqualsIgnoreVersion(targetViewModel.EntityId))
			{
				return false;
			}

			return dragViewModel.CanExecuteMoveOnPackageOrElementGroup(targetViewModel);
		}

		/// <summary>
		/// Only element-group targets change the required access.
		/// </summary>
		public override AccessKind GetRequiredDragViewModelAccessKindForMove(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
		{
			if (targetViewModel.IsElementGroupTreeViewModel())
			{
				return Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Create;
			}
			else
			{
				return base.GetRequiredDragViewModelAccessKindForMove(dragViewModel, targetViewModel, dropType);
			}
		}

	}
}
