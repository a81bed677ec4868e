/*
 * Appends two predicates to a type filter condition the caller has already started. The first is
 * an OR-joined IsOfType test for the Pattern entity type. The second is an AND-joined
 * IsElementInPatternHierarchy test whose parameter is the id of the context view model's owner
 * entity.
 */
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    internal static class PatternFilterExtension
    {
        internal static void AddTypeFilterPatternSubConditions(CombinedCondition typeFilterCondition, ViewModel contextViewModel)
        {
            // Each sub-condition carries its own operator to the one before it, so call this after
            // the caller's own IsOfType predicates.
            typeFilterCondition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "IsOfType",
                Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern",
                CombinationOperatorToPreviousCondition = Operator.OR
            });
            typeFilterCondition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "IsElementInPatternHierarchy",
                Param = contextViewModel.OwnerEntityId.Id,
                CombinationOperatorToPreviousCondition = Operator.AND,
                Negate = false
            });
        }
    }
}
