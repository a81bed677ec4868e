/*
 * Decides whether a dragged writable actor may be dropped onto a use case, a use case diagram node
 * or a use case reference, and allows it only if a CommunicatesRelationship from the actor to that
 * use case may be created. Moves onto a target also require Write access on the target and the
 * functional scope right to create communicates relationships.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Extensions
{
    public class ActorRelationshipDroppable : ViewModelDroppable<ViewModel, ViewModel>
    {
        private const string ActorEntityName = "Ixtevo.Objectif.Components.EntityComponent.Entities.IActor";
        private const string UseCaseEntityName = "Ixtevo.Objectif.Components.EntityComponent.Entities.IUseCase";
        private const string UseCaseReferenceEntityName = "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseReference";
        private const string UseCaseNodeViewName = "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramUseCaseNodeViewModel";

        public override bool IsDroppableOn(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
        {
            // A drag without an actor context entity, or with a read-only actor, is rejected
            // before the target is examined.
            if (!dragViewModel.TryGetContextEntityId(ActorEntityName, out EntityId dragEntityId)
                || !dragEntityId.HasWriteAccessKind())
            {
                return false;
            }

            // The || short-circuits, so the diagram node lookup runs only when there is no use
            // case context entity. Both lookups write to the same targetEntityId.
            if (targetViewModel.TryGetContextEntityId(UseCaseEntityName, out EntityId targetEntityId) || targetViewModel.TryGetNodeSemanticElement(UseCaseNodeViewName, out targetEntityId))
            {
                return dragEntityId.CanCreateRelationship(targetEntityId, "CommunicatesRelationship", true);
            }

            if (targetViewModel.IsEntity(UseCaseReferenceEntityName))
            {
                // A reference is checked against the use case it points to, read from its
                // UseCaseId entry.
                targetViewModel.TryGetEntityId("UseCaseId", out EntityId useCaseId);
                return dragEntityId.CanCreateRelationship(useCaseId, "CommunicatesRelationship", true);
            }

            return false;
        }

        public override AccessKind GetRequiredTargetViewModelAccessKindForMove(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
        {
            // Write access on the target is required for every move, regardless of the arguments.
            return AccessKind.Write;
        }

        public override bool HasTargetViewModelFunctionalScopeRightForMove(ViewModel dragViewModel, ViewModel castedTargetViewModel, DragDropType dropType)
        {
            return DragDropElementExtensions.HasFunctionScopeRightToCreateICommunicatesRelationship();
        }
    }
}
