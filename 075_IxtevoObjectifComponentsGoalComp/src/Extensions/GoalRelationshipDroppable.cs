/*
 * Decides whether a dragged goal may be dropped onto a stakeholder, use case, use-case reference
 * or requirement. It does so by resolving the target's entity id and asking whether that target
 * can create the matching relationship towards the goal. The checks run in a fixed order: the drag
 * must be a readable goal, and then the first target kind that matches decides the answer. A move
 * needs only read access on the dragged goal. Use-case targets take their functional scope right
 * from a dedicated check, and every other target falls back to the base class.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using static Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop.SurrogateElementDropService;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Extensions
{
    public class GoalRelationshipDroppable : ViewModelDroppable<ViewModel, ViewModel>
    {
        private const string RequirementEntityTypeName = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement";
        private const string StakeholderEntityTypeName = "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Stakeholder";
        private const string UseCaseEntityTypeName = "Ixtevo.Objectif.Components.EntityComponent.Entities.IUseCase";
        private const string UseCaseReferenceEntityTypeName = "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseReference";
        private const string UseCaseNodeViewTypeName = "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramUseCaseNodeViewModel";
        private const string StakeholderNodeViewTypeName = "Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.StakeholderNodeViewModel";
        
        /// <summary>
        /// The target is always the source of the relationship and the dragged goal its target, so
        /// each branch calls CanCreateRelationship on the target's id with the goal's EntityId.
        /// </summary>
        public override bool IsDroppableOn(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
        {
            // Only goals can have outgoing derivation relationships.
            if (!dragViewModel.IsEntity("Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal"))
            {
                return false;
            }

            // A goal the user cannot read is rejected before any target lookup is made.
            if (!dragViewModel.EntityId.HasReadAccessKind())
            {
                return false;
            }

            // Stakeholder --> Goal
            if (targetViewModel.TryGetContextEntityId(StakeholderEntityTypeName, out var stakeholderEntityId) ||
                targetViewModel.TryGetNodeSemanticElement(StakeholderNodeViewTypeName, out stakeholderEntityId))
            {
                // The stakeholder id may come from the target's context entity or from the
                // semantic element of a stakeholder diagram node, and both paths fill the same
                // variable.
                return stakeholderEntityId.CanCreateRelationship(dragViewModel.EntityId, "OwnsRelationship");
            }

            // UseCase --> Goal
            if (targetViewModel.TryGetContextEntityId(UseCaseEntityTypeName, out var useCaseEntityId) ||
                targetViewModel.TryGetNodeSemanticElement(UseCaseNodeViewTypeName, out useCaseEntityId))
            {
                // The same two lookups are tried for a use case: its context entity, or a use-case
                // diagram node.
                return useCaseEntityId.CanCreateRelationship(dragViewModel.EntityId, "GoalDerivedUseCaseRshp");
            }
            // A use-case reference is resolved through its "UseCaseId" field. The boolean result
            // of TryGetEntityId is not checked, so the relationship check runs on whatever id it
            // leaves in the variable.
            if (targetViewModel.IsEntity(UseCaseReferenceEntityTypeName))
            {
                targetViewModel.TryGetEntityId("UseCaseId", out useCaseEntityId);
                return useCaseEntityId.CanCreateRelationship(dragViewModel.EntityId, "GoalDerivedUseCaseRshp");

            }

            // Requirement --> Goal
            if (targetViewModel.TryGetContextEntityId(RequirementEntityTypeName, out var requirementEntityId))
            {
                return requirementEntityId.CanCreateRelationship(dragViewModel.EntityId, "GoalDerivedReqRshp");
            }
            // A non-null requirement id without write access is refused. A null id skips that test
            // and goes straight to CanCreateRelationship.
            if (SurrogateElementDropService.IsRequirementSurrogate(targetViewModel))
            {
                var requiremenId = SurrogateElementDropService.GetRequirementId(targetViewModel);
                if (requiremenId != null && !requiremenId.HasWriteAccessKind())
                {
                    return false;
                }
            
                return requiremenId.CanCreateRelationship(dragViewModel.EntityId, "GoalDerivedReqRshp");
            }

            // No supported target kind matched.
            return false;
        }

        /// <summary>
        /// Returns Read whatever the target or drop type.
        /// </summary>
        public override AccessKind GetRequiredDragViewModelAccessKindForMove(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
        {
            // to add a local stakeholder role to a goal, user need only read-rights on a hierarchical goal
            // if the target goal is  stakeholder role to the sourcestakeholder user needs Write-rights on drag goal however read-rights on the stakeholder model
            return AccessKind.Read;
        }

        public override bool HasTargetViewModelFunctionalScopeRightForMove(ViewModel dragViewModel, ViewModel castedTargetViewModel, DragDropType dropType)
        {
            // Use-case targets are recognised in three forms: the entity, the diagram node view
            // model, or a use-case reference.
            if (castedTargetViewModel.IsEntity(UseCaseEntityTypeName) || castedTargetViewModel.IsViewModel(UseCaseNodeViewTypeName) || castedTargetViewModel.IsEntity(UseCaseReferenceEntityTypeName))
            {
                return DragDropElementExtensions.HasFunctionScopeRightToCreateGoalDerivedUseCaseRshp();
            }

            return base.HasTargetViewModelFunctionalScopeRightForMove(dragViewModel, castedTargetViewModel, dropType);
        }
    }
}
