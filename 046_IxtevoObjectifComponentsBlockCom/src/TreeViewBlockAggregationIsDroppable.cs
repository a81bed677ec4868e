/*
 * Lets a block aggregation dragged in the tree drop only onto a block that shares its owner but is
 * not that owner itself, and only when both sides have write access. An aggregation without an
 * owner skips both owner tests.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
	public class TreeViewBlockAggregationIsDroppable : ViewModelDroppable<BlockAggregationViewModel, ViewModel>
	{
		/// <summary>
		/// Full name of BlockViewModel, computed once and passed to IsViewModel to require a block
		/// target.
		/// </summary>
		private static readonly string BlockViewModelType = typeof(BlockViewModel).FullName;

		public override bool IsDroppableOn(BlockAggregationViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
		{
			if (dragViewModel.OwnerEntityId != null && !dragViewModel.OwnerEntityId.EqualsIgnoreVersion(targetViewModel.OwnerEntityId))
			{
				return false;
			}

			if (dragViewModel.OwnerEntityId != null && dragViewModel.OwnerEntityId.EqualsIgnoreVersion(targetViewModel.EntityId))
			{
				return false;
			}

			return targetViewModel.IsViewModel(BlockViewModelType)
				&& dragViewModel.HasWriteAccessKind && targetViewModel.HasWriteAccessKind;
		}

    }
}
