/*
 * Decides whether a dragged persona may be dropped on a requirement, either a requirement entity
 * in context or a requirement surrogate. It checks that a NeedsRship relationship can be created
 * from the persona to that requirement, and it requires write access on such targets for a move.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Extensions
{
    public class PersonaNeedsDroppable : ViewModelDroppable<ViewModel, ViewModel>
    {
        private const string RequirementEntityTypeName = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement";

        public override bool IsDroppableOn(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
        {
            // Only a view model whose entity type is the persona type can start this drop;
            // anything else is refused at once.
            if (!IsPersona(dragViewModel))
            {
                return false;
            }

            if (targetViewModel.TryGetContextEntityId(RequirementEntityTypeName, out var targetEntityId))
            {
                return dragViewModel.EntityId.CanCreateRelationship(targetEntityId, "NeedsRship", true);
            }
            else if (targetViewModel.IsRequirementSurrogate())
            {
                targetEntityId = targetViewModel.GetRequirementId();
                // For a surrogate, a resolved requirement the user cannot read ends the check. A
                // null id goes on to the relationship test.
                if (targetEntityId != null && !targetEntityId.HasReadAccessKind())
                {
                    return false;
                }

                // The persona is the source of the relationship, the same direction
                // PersonaDropExtension checks when requirements are dropped on a persona.
                return dragViewModel.EntityId.CanCreateRelationship(targetEntityId, "NeedsRship", true);
            }

            return false;
        }

        private static bool IsPersona(ViewModel targetViewModel)
        {
            return targetViewModel.EntityId != null && targetViewModel.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.Persona";
        }

        public override AccessKind GetRequiredTargetViewModelAccessKindForMove(ViewModel dragViewModel, ViewModel castedTargetViewModel, DragDropType dropType)
        {
            // Requirement entities and requirement surrogates both require write access on the
            // target; other targets keep the base rule.
            if (IsRequirementOrReqRshipViewModel(castedTargetViewModel))
            {
                return AccessKind.Write;
            }

            return base.GetRequiredTargetViewModelAccessKindForMove(dragViewModel, castedTargetViewModel, dropType);
        }

        private bool IsRequirementOrReqRshipViewModel(ViewModel viewModel)
        {
            return (viewModel.EntityId != null && (viewModel.EntityId.EntityTypeId == RequirementEntityTypeName)) || viewModel.IsRequirementSurrogate();
        }
    }
}
