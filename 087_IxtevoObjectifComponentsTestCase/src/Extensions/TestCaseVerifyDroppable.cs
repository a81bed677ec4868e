/*
 * Decides whether a drag between a test case view model and a requirement or use case view model
 * may be dropped, in either direction, and what access a move needs. IsDroppableOn first checks
 * whether the target is a test case, which tells it which side holds the test case. It then
 * resolves the test case id and the other side's id and asks the test case id whether the named
 * verify relationship can be created. The two move-access overrides ask for write access on the
 * dragged item when the target is a test case, and on the target when the dragged item is a test
 * case.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;


namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Extensions
{
    public class TestCaseVerifyDroppable : ViewModelDroppable<ViewModel, ViewModel>
    {
        private const string TestCaseEntityName = "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase";
        private const string RequirementEntityName = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement";
        private const string UseCaseEntityName = "Ixtevo.Objectif.Components.EntityComponent.Entities.IUseCase";
        private const string UseCaseReferenceEntityName = "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseReference";

        public override bool IsDroppableOn(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
        {
            // A drop onto the entity that the dragged item's parent already shows is rejected,
            // with ids compared ignoring version. When the parent has no entity id, this check is
            // skipped.
            if (dragViewModel.ParentViewModel.EntityId != null && dragViewModel.ParentViewModel.EntityId.EqualsIgnoreVersion(targetViewModel.EntityId))
            {
                return false;
            }

            // With a test case as target, the dragged item is the requirement side. Otherwise the
            // dragged item is taken as the test case and the target as the requirement side.
            var isTsDropping = targetViewModel.IsEntity(TestCaseEntityName);
            ViewModel testScriptVm = isTsDropping ? targetViewModel : dragViewModel;
            ViewModel requirementVm = isTsDropping ? dragViewModel : targetViewModel;

            Ixtevo.RiaFramework.RiaViewData.EntityId testScriptId = null;
            // If the chosen side has no test case in its context, nothing can be linked.
            if (!testScriptVm.TryGetContextEntityId(TestCaseEntityName, out testScriptId))
            {
                return false;
            }

            Ixtevo.RiaFramework.RiaViewData.EntityId droppedRequirementId = null;
            if (isTsDropping)
            {
                // A requirement context is tried before a use case context, and the first match
                // picks the relationship name.
                if (requirementVm.TryGetContextEntityId(RequirementEntityName, out droppedRequirementId))
                {
                    return testScriptId.CanCreateRelationship(droppedRequirementId, "TestCaseVerifyReqRshp", true);
                }
                else if (requirementVm.TryGetContextEntityId(UseCaseEntityName, out droppedRequirementId))
                {
                    return testScriptId.CanCreateRelationship(droppedRequirementId, "TestCaseVerifyUseCaseRshp", true);
                }
            }
            else
            {
                // Dragging a test case onto a target accepts more kinds than the reverse
                // direction: requirement surrogates and use case references are accepted too.
                if (requirementVm.TryGetContextEntityId(RequirementEntityName, out droppedRequirementId))
                {
                    return testScriptId.CanCreateRelationship(droppedRequirementId, "TestCaseVerifyReqRshp", true);
                }
                else if (SurrogateElementDropService.IsRequirementSurrogate(requirementVm))
                {
                    droppedRequirementId = SurrogateElementDropService.GetRequirementId(requirementVm);
                    // An unreadable surrogate requirement is refused outright. A null id skips
                    // this check and goes on to CanCreateRelationship.
                    if (droppedRequirementId != null && !droppedRequirementId.HasReadAccessKind())
                    {
                        return false;
                    }
                    return testScriptId.CanCreateRelationship(droppedRequirementId, "TestCaseVerifyReqRshp", true);
                }
                else if (requirementVm.TryGetContextEntityId(UseCaseEntityName, out droppedRequirementId))
                {
                    return testScriptId.CanCreateRelationship(droppedRequirementId, "TestCaseVerifyUseCaseRshp", true);
                }
                else if (requirementVm.IsEntity(UseCaseReferenceEntityName))
                {
                    // A use case reference carries its use case id in the "UseCaseId" field rather
                    // than in its context.
                    requirementVm.TryGetEntityId("UseCaseId", out droppedRequirementId);
                    return testScriptId.CanCreateRelationship(droppedRequirementId, "TestCaseVerifyUseCaseRshp", true);
                }
            }

            // Every other pairing falls through to here and is not droppable.
            return false;
        }


        public override AccessKind GetRequiredDragViewModelAccessKindForMove(ViewModel dragViewModel, ViewModel targetViewModel,
            DragDropType dropType)
        {
            // A move onto a test case needs write access on the dragged item. Any other target
            // uses the base rule.
            if (targetViewModel.IsEntity(TestCaseEntityName))
            {
                return AccessKind.Write;
            }
            return base.GetRequiredDragViewModelAccessKindForMove(dragViewModel, targetViewModel, dropType);
        }

        public override AccessKind GetRequiredTargetViewModelAccessKindForMove(ViewModel dragViewModel, ViewModel castedTargetViewModel,
            DragDropType dropType)
        {
            // This mirrors the dragged-side rule: moving a test case needs write access on the
            // target.
            if(dragViewModel.IsEntity(TestCaseEntityName))
            {
                return AccessKind.Write;
            }
            return base.GetRequiredTargetViewModelAccessKindForMove(dragViewModel, castedTargetViewModel, dropType);
        }
    }
}
