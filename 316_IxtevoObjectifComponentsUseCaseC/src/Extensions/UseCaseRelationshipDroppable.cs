/*
 * Decides which use-case drops create relationships: a use case on a goal, actor, test case or
 * requirement, and a use-case surrogate on an actor. IsDroppableOn checks these cases in order.
 * The access-kind overrides state which rights a move needs on the dragged and target view models.
 * HasTargetViewModelFunctionalScopeRightForMove repeats the functional-scope checks for goals,
 * actors and test cases. Each target kind is recognised either by its entity type name or by its
 * node view model name.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Extensions
{
    public class UseCaseRelationshipDroppable : ViewModelDroppable<ViewModel, ViewModel>
    {
        /// <summary>
        /// Entity type names are tested with IsEntity and node view model names with IsViewModel,
        /// so a target counts whether it appears as an entity or as a diagram node.
        /// </summary>
        private const string ActorEntityName = "Ixtevo.Objectif.Components.EntityComponent.Entities.IActor";
        private const string GoalEntityName = "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal";
        private const string UseCaseEntityName = "Ixtevo.Objectif.Components.EntityComponent.Entities.IUseCase";
        private const string TestCaseEntityName = "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase";
        private const string GoalNodeName = "Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.GoalNodeViewModel";
        private const string ActorNodeViewName = "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramActorNodeViewModel";
        private const string TestCaseNodeViewName = "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.TestCaseNodeViewModel";


        public override bool IsDroppableOn(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
        {
            // A use-case surrogate dropped on an actor needs only the right to create a
            // communicates relationship. On any other target it falls through to the checks below,
            // starting with the IUseCase entity test.
            if (IsUseCaseReference(dragViewModel))
            {
                if (targetViewModel.IsEntity(ActorEntityName) || targetViewModel.IsViewModel(ActorNodeViewName))
                {
                    return DragDropElementExtensions.HasFunctionScopeRightToCreateICommunicatesRelationship();
                }
            }
            
            if (!dragViewModel.IsEntity(UseCaseEntityName))
            {
                return false;
            }

            // Goal, actor and test-case targets depend only on the user's functional-scope right
            // for that relationship kind; no per-entity relationship check is made for them.
            if (targetViewModel.IsEntity(GoalEntityName) || targetViewModel.IsViewModel(GoalNodeName))
            {
                return DragDropElementExtensions.HasFunctionScopeRightToCreateGoalDerivedUseCaseRshp();
            }
            
            if (targetViewModel.IsEntity(ActorEntityName) || targetViewModel.IsViewModel(ActorNodeViewName))
            {
                return DragDropElementExtensions.HasFunctionScopeRightToCreateICommunicatesRelationship();
            }
            
            if (targetViewModel.IsEntity(TestCaseEntityName) || targetViewModel.IsViewModel(TestCaseNodeViewName))
            {
                return DragDropElementExtensions.HasFunctionScopeRightToCreateTestCaseVerifyUseCaseRshp();
            }

            // Requirement targets come last and are the only case with entity-level checks: read
            // access on the dragged use case, write access on a resolved requirement, and a
            // creatable relationship.
            if (IsRequirementOrReqRshipViewModel(targetViewModel))
            {
                if (!dragViewModel.HasReadAccessKind)
                {
                    return false;
                }

                EntityId targetEntityId = targetViewModel.GetRequirementId();
                if (targetEntityId != null && !targetEntityId.HasWriteAccessKind())
                {
                    return false;
                }

                // The requirement is the source and the use case the target of
                // UseCaseDerivedReqRshp, which matches the target-side write requirement in the
                // access-kind overrides.
                return targetEntityId.CanCreateRelationship(dragViewModel.EntityId, "UseCaseDerivedReqRshp", true);
            }

            return false;
        }
        
        private static bool IsUseCaseReference(ViewModel targetViewModel)
        {
            return targetViewModel.IsUseCaseSurrogate();
        }

        private bool IsRequirementOrReqRshipViewModel(ViewModel viewModel)
        {
            // True for a requirement entity or a requirement surrogate. A view model without an
            // entity id can match only through the surrogate test.
            return (viewModel.EntityId != null && viewModel.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement") || viewModel.IsRequirementSurrogate();
        }

        /// <summary>
        /// Actor and test-case links are stored on the use-case side, so the dragged
        /// use case must be writable; a requirement link is stored on the requirement, so the
        /// dragged use case need only be readable.
        /// </summary>
        public override AccessKind GetRequiredDragViewModelAccessKindForMove(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
        {
            if (targetViewModel.IsEntity(ActorEntityName) || targetViewModel.IsViewModel(ActorNodeViewName) ||
                targetViewModel.IsEntity(TestCaseEntityName) || targetViewModel.IsViewModel(TestCaseNodeViewName))
            {
                return AccessKind.Write;
            }

            if (IsRequirementOrReqRshipViewModel(targetViewModel))
            {
                return AccessKind.Read;
            }

            // Goal targets, and any target not matched above, fall back to the base rule for the
            // dragged item.
            return base.GetRequiredDragViewModelAccessKindForMove(dragViewModel, targetViewModel, dropType);
        }

        /// <summary>
        /// Goal and requirement links are stored on the target, so only those targets need write access.
        /// </summary>
        public override AccessKind GetRequiredTargetViewModelAccessKindForMove(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
        {
            if (targetViewModel.IsEntity(GoalEntityName) || targetViewModel.IsViewModel(GoalNodeName) ||
                IsRequirementOrReqRshipViewModel(targetViewModel))
            {
                return AccessKind.Write;
            }
            // Actor, test-case and any other targets use the base rule for the target.
            return base.GetRequiredTargetViewModelAccessKindForMove(dragViewModel, targetViewModel, dropType);
        }

        public override bool HasTargetViewModelFunctionalScopeRightForMove(ViewModel dragViewModel, ViewModel castedTargetViewModel, DragDropType dropType)
        {
            // Mirrors the goal, actor and test-case branches of IsDroppableOn, so the move check
            // asks for the same functional-scope rights. Requirement targets go to the base check.
            if (castedTargetViewModel.IsEntity(GoalEntityName) || castedTargetViewModel.IsViewModel(GoalNodeName))
            {
                return DragDropElementExtensions.HasFunctionScopeRightToCreateGoalDerivedUseCaseRshp();
            }
            if (castedTargetViewModel.IsEntity(ActorEntityName) || castedTargetViewModel.IsViewModel(ActorNodeViewName))
            {
                return DragDropElementExtensions.HasFunctionScopeRightToCreateICommunicatesRelationship();
            }
            if (castedTargetViewModel.IsEntity(TestCaseEntityName) || castedTargetViewModel.IsViewModel(TestCaseNodeViewName))
            {
                return DragDropElementExtensions.HasFunctionScopeRightToCreateTestCaseVerifyUseCaseRshp();
            }
            return base.HasTargetViewModelFunctionalScopeRightForMove(dragViewModel, castedTargetViewModel, dropType);
        }
    }
}
