/*
 * Decides whether a stakeholder dragged in the tree view may be dropped on a target, and what
 * access the move requires. A drop on the stakeholder's current owner is rejected. Otherwise the
 * stakeholder's CanExecuteMoveOnPackageOrElementGroup gives the answer.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels
{
	public class TreeViewStakeholderIsDroppable : global::Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop.ViewModelDroppable<global::Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.StakeholderViewModel, global::Ixtevo.RiaFramework.RiaViewModel.ViewModel>
	{
		public override bool IsDroppableOn(global::Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.StakeholderViewModel dragViewModel, global::Ixtevo.RiaFramework.RiaViewModel.ViewModel targetViewModel, DragDropType dropType)
		{
			// When OwnerEntityId is null, the owner check is skipped.
			if (dragViewModel.OwnerEntityId != null && dragViewModel.OwnerEntityId.EqualsIgnoreVersion(targetViewModel.EntityId))
			{
				return false;
			}
			return dragViewModel.CanExecuteMoveOnPackageOrElementGroup(targetViewModel);
		}

		public override AccessKind GetRequiredDragViewModelAccessKindForMove(global::Ixtevo.RiaFramework.RiaViewModel.ViewModel dragViewModel, global::Ixtevo.RiaFramework.RiaViewModel.ViewModel targetViewModel, DragDropType dropType)
		{
		    // Dropping on an element group demands Write access on the dragged item; other targets
		    // fall back to the base class rule.
		    return targetViewModel.IsElementGroupTreeViewModel() ? AccessKind.Write : base.GetRequiredDragViewModelAccessKindForMove(dragViewModel, targetViewModel, dropType);
		}
	}
}
