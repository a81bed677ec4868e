/*
 * Decides whether a goal dragged in the tree view may be dropped on a target, and which access the
 * move needs. A drop on the goal's current owner is refused. Otherwise the goal's
 * CanExecuteMoveOnPackageOrElementGroup decides.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels
{
	public class TreeViewGoalIsDroppable : global::Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop.ViewModelDroppable<global::Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.GoalViewModel, global::Ixtevo.RiaFramework.RiaViewModel.ViewModel>
	{
		public override bool IsDroppableOn(global::Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.GoalViewModel dragViewModel, global::Ixtevo.RiaFramework.RiaViewModel.ViewModel targetViewModel, DragDropType dropType)
		{
			// A goal whose OwnerEntityId is null skips this owner check.
			if (dragViewModel.OwnerEntityId != null && dragViewModel.OwnerEntityId.EqualsIgnoreVersion(targetViewModel.EntityId))
			{
				return false;
			}
			return dragViewModel.CanExecuteMoveOnPackageOrElementGroup(targetViewModel);
		}

		public override AccessKind GetRequiredDragViewModelAccessKindForMove(global::Ixtevo.RiaFramework.RiaViewModel.ViewModel dragViewModel, global::Ixtevo.RiaFramework.RiaViewModel.ViewModel targetViewModel, DragDropType dropType)
		{
		    // Element group targets require Write access on the dragged item; every other target
		    // uses the base class rule.
		    return targetViewModel.IsElementGroupTreeViewModel() ? AccessKind.Write : base.GetRequiredDragViewModelAccessKindForMove(dragViewModel, targetViewModel, dropType);
		}
	}
}
