/*
 * Decides whether a system context element dragged in the tree view may be dropped on a target,
 * and what access the move needs. A drop on the element's present owner is refused. Otherwise the
 * element's own CanExecuteMoveOnPackageOrElementGroup decides.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels
{
    public class TreeViewSystemContextElementIsDroppable : global::Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop.ViewModelDroppable<global::Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.SystemContextElementViewModel, global::Ixtevo.RiaFramework.RiaViewModel.ViewModel>
	{
		public override bool IsDroppableOn(global::Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.SystemContextElementViewModel dragViewModel, global::Ixtevo.RiaFramework.RiaViewModel.ViewModel targetViewModel, DragDropType dropType)
		{
			// An element with a null OwnerEntityId goes straight to the move check.
			if (dragViewModel.OwnerEntityId != null && dragViewModel.OwnerEntityId.EqualsIgnoreVersion(targetViewModel.EntityId))
			{
				return false;
			}
			return dragViewModel.CanExecuteMoveOnPackageOrElementGroup(targetViewModel);
		}

		public override AccessKind GetRequiredDragViewModelAccessKindForMove(global::Ixtevo.RiaFramework.RiaViewModel.ViewModel dragViewModel, global::Ixtevo.RiaFramework.RiaViewModel.ViewModel targetViewModel, DragDropType dropType)
		{
		    // Element group targets need Write access on the dragged item; for all other targets
		    // the base class decides.
		    return targetViewModel.IsElementGroupTreeViewModel() ? AccessKind.Write : base.GetRequiredDragViewModelAccessKindForMove(dragViewModel, targetViewModel, dropType);
		}
	}
}
