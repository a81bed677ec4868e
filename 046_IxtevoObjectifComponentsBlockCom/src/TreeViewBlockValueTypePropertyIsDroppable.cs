/*
 * Lets a value type property dragged in the tree drop only onto a value type that is not its
 * current owner, and only when both the property and the target have write access. A property with
 * no owner skips the owner test.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
	public class TreeViewBlockValueTypePropertyIsDroppable : ViewModelDroppable<BlockValueTypePropertyViewModel, ViewModel>
	{
		/// <summary>
		/// Full name of BlockValueTypeViewModel, computed once for the IsViewModel target check.
		/// </summary>
		private static readonly string BlockValueTypeViewModelType = typeof(BlockValueTypeViewModel).FullName;

		public override bool IsDroppableOn(BlockValueTypePropertyViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
		{
			if (dragViewModel.OwnerEntityId != null && dragViewModel.OwnerEntityId.EqualsIgnoreVersion(targetViewModel.EntityId))
			{
				return false;
			}

			return targetViewModel.IsViewModel(BlockValueTypeViewModelType)
				&& dragViewModel.HasWriteAccessKind && targetViewModel.HasWriteAccessKind;
		}

    }
}
