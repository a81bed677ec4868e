/*
 * Decides whether a dragged view model may be dropped on a target in an activity hierarchy, and
 * which access kind each side needs for a move or a copy. IsDroppableOn sorts the pair by entity
 * type, using the IsActivity, IsRequirement and IsMilestone checks. A requirement dropped on a
 * non-milestone activity is judged by whether a realize relationship can be created. An activity
 * moved within its own root hierarchy is judged by write access or a control flow relationship. An
 * activity copied onto a non-milestone is judged by functional scope rights. The access-kind
 * overrides raise the requirement to Write for requirement and activity-to-activity cases and
 * otherwise fall back to the base class.
 */
using System.Runtime.CompilerServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Extensions;

public abstract class ActivityDroppable<DragViewModelType, TargetViewModelType> : ViewModelDroppable<DragViewModelType, TargetViewModelType> where DragViewModelType : ViewModel where TargetViewModelType : ViewModel
{
	protected abstract bool IsMilestone(TargetViewModelType activityViewModel);

	public override bool IsDroppableOn(DragViewModelType dragViewModel, TargetViewModelType targetViewModel, DragDropType dropType)
	{
		// A move onto the view model that already is the dragged item's parent is refused. The ids
		// are compared ignoring version, so a newer version of the same parent still counts as the
		// same parent.
		if (dragViewModel.ParentViewModel.EntityId != null && dragViewModel.ParentViewModel.EntityId.EqualsIgnoreVersion(targetViewModel.EntityId) && dropType == DragDropType.Move)
		{
			return false;
		}
		bool flag = IsActivity(targetViewModel);
		bool flag2 = IsMilestone(targetViewModel);
		// Requirement onto a plain activity: a workspace menu with an active project is needed.
		// The surrogate service resolves the dragged item to its requirement id, so a reference or
		// relationship row is checked against the requirement it points to.
		if (IsRequirement(dragViewModel) && flag && !flag2)
		{
			if (ApplicationService.WorkspaceMenu == null || !ApplicationService.WorkspaceMenu.HasActiveProject())
			{
				return false;
			}
			EntityId requirementId = SurrogateElementDropService.GetRequirementId(dragViewModel);
			return targetViewModel.EntityId.CanCreateRelationship(requirementId, "ActivityRealizeReqRship");
		}
		if (IsActivity(dragViewModel))
		{
			if (dropType == DragDropType.Move)
			{
				// A move is only considered inside one root hierarchy, and never onto the dragged
				// activity's own descendant.
				if (IsSameHierarchyActivityViewModel(dragViewModel, targetViewModel) && !IsParentOfViewModel(dragViewModel, targetViewModel))
				{
					bool flag3 = dragViewModel.HasWriteAccessKind && dragViewModel.HasWriteAccessKind && !flag2;
					bool flag4 = dragViewModel.HasWriteAccessKind && dragViewModel.HasWriteAccessKind && flag;
					bool flag5 = dragViewModel.EntityId.CanCreateRelationship(targetViewModel.EntityId, "ControlFlow") || targetViewModel.EntityId.CanCreateRelationship(dragViewModel.EntityId, "ControlFlow");
					// Example: the dragged activity has write access and the target is a milestone
					// activity. flag3 is false and flag4 is true, so the move is allowed even when
					// no ControlFlow relationship can be created in either direction.
					return (flag3 | flag4) || flag5;
				}
			}
			else if (dropType == DragDropType.Copy && !IsMilestone(targetViewModel))
			{
				return HasFunctionalScopeRightToCopyActivity(dragViewModel, targetViewModel);
			}
		}
		return false;
	}

	protected bool HasFunctionalScopeRightToCopyActivity(ViewModel dragViewModel, ViewModel targetViewModel)
	{
		return DragDropElementExtensions.HasFunctionalScopeRightToCreateInContext(null, dragViewModel.EntityId.StereoTypeId, targetViewModel.EntityId.ContextId);
	}

	public override AccessKind GetRequiredTargetViewModelAccessKindForCopy(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
	{
		// A requirement copy only adds a relationship to the target, so Write is enough; any other
		// copy needs Create on the target.
		if (!IsRequirement(dragViewModel))
		{
			return AccessKind.Create;
		}
		return AccessKind.Write;
	}

	protected bool IsActivity(ViewModel viewModel)
	{
		return viewModel.EntityId != null && viewModel.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity";
	}

	protected bool IsRequirement(ViewModel viewModel)
	{
		// Any exception raised while reading the entity id or type name is treated as "not a
		// requirement".
		try
		{
			return viewModel.EntityId != null && (viewModel.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement" || viewModel.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.ActivityRealizeReqRship" || viewModel.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementReference" || viewModel.GetType().FullName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.RequirementsHierarchyContainedRequirementViewModel");
		}
		catch
		{
			return false;
		}
	}

	protected virtual bool IsSameHierarchyActivityViewModel(ViewModel dragViewModel, ViewModel targetViewModel)
	{
		ViewModel rootActivity = GetRootActivity(targetViewModel);
		if (rootActivity == null)
		{
			return false;
		}
		ViewModel rootActivity2 = GetRootActivity(dragViewModel);
		if (rootActivity2 == null)
		{
			return false;
		}
		return rootActivity.EntityId == rootActivity2.EntityId;
	}

	/// <summary>
	/// Climbs parents while each node is an Activity or a Project, or has no entity id, and keeps
	/// the last such node. The climb stops at the first Project, which is included in the result.
	/// Example: activity A under activity B under project P returns P. A start node of another
	/// entity type returns null.
	/// </summary>
	protected virtual ViewModel GetRootActivity(ViewModel activityViewModel)
	{
		ViewModel viewModel = null;
		for (ViewModel viewModel2 = activityViewModel; viewModel2 != null; viewModel2 = viewModel2.ParentViewModel)
		{
			if (viewModel2.EntityId != null && viewModel2.EntityId.EntityTypeId != "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity" && viewModel2.EntityId.EntityTypeId != "Ixtevo.Objectif.Components.EntityComponent.Entities.Project")
			{
				break;
			}
			viewModel = viewModel2;
			if (viewModel != null && viewModel.EntityId != null && viewModel.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.Project")
			{
				break;
			}
		}
		return viewModel;
	}

	protected bool IsParentOfViewModel(ViewModel parentViewModel, ViewModel viewModel)
	{
		// Looks for the child recursively first; if it is not found, climbs the target's ancestors
		// and compares each one's id with the candidate parent, ignoring version.
		if (!parentViewModel.TryGetChildViewModel(viewModel.EntityId, out var _, true))
		{
			return IsParentOfViewModelRecursive(parentViewModel, viewModel);
		}
		return true;
	}

	private bool IsParentOfViewModelRecursive(ViewModel parentViewModel, ViewModel viewModel)
	{
		if (viewModel.ParentViewModel == null)
		{
			return false;
		}
		if (parentViewModel.EntityId.EqualsIgnoreVersion(viewModel.ParentViewModel.EntityId))
		{
			return true;
		}
		return IsParentOfViewModelRecursive(parentViewModel, viewModel.ParentViewModel);
	}

	public override bool IsCopyAllowed => true;

	public override AccessKind GetRequiredDragViewModelAccessKindForMove(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
	{
		// Moving a requirement, or an activity onto an activity, needs Write on the dragged item;
		// other cases use the base rule.
		if (IsRequirement(dragViewModel))
		{
			return AccessKind.Write;
		}
		if (IsActivity(dragViewModel) && IsActivity(targetViewModel))
		{
			return AccessKind.Write;
		}
		return base.GetRequiredDragViewModelAccessKindForMove(dragViewModel, targetViewModel, dropType);
	}

	public override AccessKind GetRequiredTargetViewModelAccessKindForMove(ViewModel dragViewModel, ViewModel castedTargetViewModel, DragDropType dropType)
	{
		if (IsActivity(dragViewModel) && IsActivity(castedTargetViewModel))
		{
			return AccessKind.Write;
		}
		return base.GetRequiredTargetViewModelAccessKindForMove(dragViewModel, castedTargetViewModel, dropType);
	}
}
