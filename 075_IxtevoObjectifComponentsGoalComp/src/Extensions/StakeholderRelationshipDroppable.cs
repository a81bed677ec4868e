/*
 * Decides whether a dragged stakeholder may be dropped onto a goal or a requirement. The drag must
 * carry a stakeholder context id, and the user must have write access to it. The relationship is
 * then checked from the dragged element's EntityId to the resolved target id. A goal target is
 * tested first, then a requirement context, then a requirement surrogate, and the first match
 * decides the result. A move needs only read access on the target.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using static Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop.SurrogateElementDropService;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Extensions
{
    public class StakeholderRelationshipDroppable : ViewModelDroppable<ViewModel, ViewModel>
    {
        private const string StakeholderEntityName = "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Stakeholder";
        private const string GoalEntityName = "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal";
        private const string RequirementEntityName = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement";
        private const string GoalNodeName = "Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.GoalNodeViewModel";

        public override bool IsDroppableOn(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
        {
            if (!dragViewModel.TryGetContextEntityId(StakeholderEntityName, out var stakeholderEntityId))
            {
                return false;
            }

            // Write access is tested on the stakeholder context id, while the relationship checks
            // below use dragViewModel.EntityId.
            if (!stakeholderEntityId.HasWriteAccessKind())
            {
                return false;
            }

            // A goal is found either as a context entity or as the semantic element of a goal
            // diagram node.
            if (targetViewModel.TryGetContextEntityId(GoalEntityName, out var goalEntityId) ||
                targetViewModel.TryGetNodeSemanticElement(GoalNodeName, out goalEntityId))
            {
                return dragViewModel.EntityId.CanCreateRelationship(goalEntityId, "OwnsRelationship");

            }

            if (targetViewModel.TryGetContextEntityId(RequirementEntityName, out var requirementEntityId))
            {
                return dragViewModel.EntityId.CanCreateRelationship(requirementEntityId, "StakeholderReqInterestRelationship");
            }

            // Stakholder --> Requirement
            if (SurrogateElementDropService.IsRequirementSurrogate(targetViewModel))
            {
                var requirementId = SurrogateElementDropService.GetRequirementId(targetViewModel);
                return dragViewModel.EntityId.CanCreateRelationship(requirementId, "StakeholderReqInterestRelationship");                
            }

            // Any other target is refused.
            return false;
        }

        /// <summary>
        /// Returns Read whatever the drag, target or drop type.
        /// </summary>
        public override AccessKind GetRequiredTargetViewModelAccessKindForMove(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
        {
            // to add a local stakeholder role to a goal, user need only read-rights on a hierarchical goal
            // if the target goal is  stakeholder role to the sourcestakeholder user needs Write-rights on drag goal however read-rights on the stakeholder model
            return AccessKind.Read;
        }
    }
}
