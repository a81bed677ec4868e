/*
 * Decides whether a requirement, or a view model standing in for one, may be dropped on another
 * requirement or on a persona, stakeholder, goal, use case or use case reference. Each target kind
 * maps to one relationship type, and the drop is allowed when that relationship can be created.
 * Targets in a project context are always refused. TryGetRequirementId turns the different
 * requirement-like view models into one requirement id. The access-kind overrides require Write on
 * the dragged item for every move and Write on the target for the listed target kinds.
 */
using System.Runtime.CompilerServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Extensions;

public class RequirementRelationshipDroppable : ViewModelDroppable<ViewModel, ViewModel>
{
	private const string GoalTypeName = "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal";

	private const string PersonaTypeName = "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.Persona";

	private const string StakeholderTypeName = "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Stakeholder";

	private const string UseCaseTypeName = "Ixtevo.Objectif.Components.EntityComponent.Entities.IUseCase";

	private const string GoalNodeTypeName = "Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.GoalNodeViewModel";

	private const string PersonaNodeTypeName = "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.PersonaNodeViewModel";

	private const string StakeholderNodeTypeName = "Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.StakeholderNodeViewModel";

	private const string UseCaseNodeTypeName = "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramUseCaseNodeViewModel";

	private const string RequirementTypeName = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement";

	private const string UseCaseRefTypeName = "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseReference";

	public override bool IsSessionContextIndependent => true;

	public override bool IsDroppableOn(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
	{
		if (!IsRequirementOrReqRshipViewModel(dragViewModel))
		{
			return false;
		}
		// Any target whose entity lives in a project context is refused before type matching.
		if (targetViewModel.EntityId != null && targetViewModel.EntityId.ContextKind == ContextKind.Project)
		{
			return false;
		}
		EntityId entityId = null;
		// Requirement onto requirement: the same requirement, ignoring version, is refused, and
		// otherwise the helper decides. Either id may still be null here when the view model type
		// is not recognised.
		if (IsRequirementOrReqRshipViewModel(targetViewModel))
		{
			entityId = TryGetRequirementId(dragViewModel);
			EntityId entityId2 = TryGetRequirementId(targetViewModel);
			if (entityId != null && entityId2 != null && entityId.EqualsIgnoreVersion(entityId2))
			{
				return false;
			}
			return RequirementDropHelper.CanCreateRequirementsOnRequirementDrop(entityId, entityId2);
		}
		// For all other targets, entityId is replaced by the requirement found in the dragged view
		// model's context; without one the drop is refused.
		if (!dragViewModel.TryGetContextEntityId("Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement", out entityId))
		{
			return false;
		}
		EntityId value = null;
		// The checks run in a fixed order and the first match decides: persona, stakeholder, goal,
		// use case, then use case reference. Each matches either the context entity or a diagram
		// node's semantic element. For persona and stakeholder the relationship goes from the
		// target to the requirement; for goal and use case it goes from the requirement to the
		// target.
		if (targetViewModel.TryGetContextEntityId("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.Persona", out value) || targetViewModel.TryGetNodeSemanticElement("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.PersonaNodeViewModel", out value))
		{
			return value.CanCreateRelationship(entityId, "NeedsRship");
		}
		if (targetViewModel.TryGetContextEntityId("Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Stakeholder", out value) || targetViewModel.TryGetNodeSemanticElement("Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.StakeholderNodeViewModel", out value))
		{
			return value.CanCreateRelationship(entityId, "StakeholderReqInterestRelationship");
		}
		if (targetViewModel.TryGetContextEntityId("Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal", out value) || targetViewModel.TryGetNodeSemanticElement("Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.GoalNodeViewModel", out value))
		{
			return entityId.CanCreateRelationship(value, "GoalDerivedReqRshp");
		}
		if (targetViewModel.TryGetContextEntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.IUseCase", out value) || targetViewModel.TryGetNodeSemanticElement("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramUseCaseNodeViewModel", out value))
		{
			return entityId.CanCreateRelationship(value, "UseCaseDerivedReqRshp");
		}
		// A use case reference is resolved to the use case it names through its "UseCaseId" value
		// before the relationship check.
		if (targetViewModel.IsEntity("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseReference"))
		{
			targetViewModel.TryGetEntityId("UseCaseId", out value);
			return entityId.CanCreateRelationship(value, "UseCaseDerivedReqRshp");
		}
		return false;
	}

	private bool IsRequirementOrReqRshipViewModel(ViewModel viewModel)
	{
		if (viewModel.IsEntity("Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement"))
		{
			return true;
		}
		if (SurrogateElementDropService.IsRequirementSurrogate(viewModel))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Resolution order: a plain requirement uses its own id, a requirement node its requirement,
	/// and a requirement reference its stored id. Two further types, matched by full type name,
	/// read a named id property. Any other type yields null.
	/// </summary>
	private EntityId TryGetRequirementId(ViewModel requirementOrReqRshipViewModel)
	{
		if (requirementOrReqRshipViewModel.IsEntity("Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement"))
		{
			return requirementOrReqRshipViewModel.EntityId;
		}
		if (requirementOrReqRshipViewModel is RequirementNodeViewModel requirementNodeViewModel)
		{
			return requirementNodeViewModel.Requirement.EntityId;
		}
		if (requirementOrReqRshipViewModel is RequirementReferenceViewModel requirementReferenceViewModel)
		{
			return requirementReferenceViewModel.RequirementId;
		}
		string text;
		switch (requirementOrReqRshipViewModel.GetType().FullName)
		{
		case "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.RequirementsHierarchyContainedRequirementViewModel":
			text = "TargetRequirementId";
			break;
		case "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.ActivityRealizeRelationshipViewModel":
			text = "RequirementId";
			break;
		default:
			return null;
		}
		requirementOrReqRshipViewModel.TryGetEntityId(text, out var entityId);
		return entityId;
	}

	public override AccessKind GetRequiredDragViewModelAccessKindForMove(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
	{
		// Every move from this droppable needs Write on the dragged item, whatever the target.
		return AccessKind.Write;
	}

	public override AccessKind GetRequiredTargetViewModelAccessKindForMove(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
	{
		// Write is required on goal, use case, use case reference and requirement-like targets,
		// and on goal and use case diagram nodes. Persona and stakeholder targets are not listed
		// and fall back to the base rule.
		if (targetViewModel.IsEntity("Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal") || targetViewModel.IsEntity("Ixtevo.Objectif.Components.EntityComponent.Entities.IUseCase") || targetViewModel.IsViewModel("Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.GoalNodeViewModel") || targetViewModel.IsEntity("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseReference") || targetViewModel.IsViewModel("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramUseCaseNodeViewModel") || IsRequirementOrReqRshipViewModel(targetViewModel))
		{
			return AccessKind.Write;
		}
		return base.GetRequiredTargetViewModelAccessKindForMove(dragViewModel, targetViewModel, dropType);
	}
}
