/*
 * Decides which drag-and-drop gestures are accepted between activity and pattern view models:
 * nothing can be dropped above or below a target, and linking is refused. A drop onto a target
 * goes to the base copy-right check in two cases only: an activity onto an activity, with any drop
 * type, or an activity onto a pattern when copying.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Extensions;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Extensions
{
	public class ActivityPatternDroppable : ActivityDroppable<ViewModel, ViewModel>
	{
		public override bool IsLinkAllowed => false;

		public override bool IsDroppableAbove(ViewModel dragViewModel, ViewModel targetViewModel,
			DragDropType dropType)
		{
			return false;
		}

		public override bool IsDroppableBelow(ViewModel dragViewModel, ViewModel targetViewModel,
			DragDropType dropType)
		{
			return false;
		}

		public override bool IsDroppableOn(ViewModel dragViewModel, ViewModel targetViewModel,
			DragDropType dropType)
		{
			// This is tested before the drop-type check, so a non-copy drop of one activity onto
			// another still reaches the scope check instead of being refused.
			if (CheckViewModelEntityType(dragViewModel, "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity") &&
				CheckViewModelEntityType(targetViewModel, "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity"))
			{
				return base.HasFunctionalScopeRightToCopyActivity(dragViewModel, targetViewModel);
			}

			if (dropType != DragDropType.Copy)
				return false;

			if (!CheckViewModelEntityType(dragViewModel, "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity"))
				return false;

			if (!CheckViewModelEntityType(targetViewModel, "Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern"))
				return false;

			return base.HasFunctionalScopeRightToCopyActivity(dragViewModel, targetViewModel);
		}

		protected override bool IsMilestone(ViewModel activityViewModel)
		{
			return false;
		}

		private bool CheckViewModelEntityType(ViewModel contextViewModel, string expectedEntityType)
		{
			// A null view model or an absent id gives false, so such items never qualify as drop
			// sources or targets.
			EntityId entityId = contextViewModel?.EntityId;
			if (entityId == null)
			{
				return false;
			}

			return entityId.EntityTypeId == expectedEntityType;
		}
	}
}
