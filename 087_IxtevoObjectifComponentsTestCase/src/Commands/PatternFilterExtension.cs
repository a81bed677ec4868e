/*
 * Appends two predicates to a CombinedCondition. The first tests for the Pattern entity type and
 * is OR-ed onto the earlier sub-conditions. The second tests membership in the pattern hierarchy
 * of the context view model's owner entity and is AND-ed on. Order matters, because each operator
 * links a sub-condition to the one added before it.
 */
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Runtime.CompilerServices;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Commands 
{
    static class PatternFilterExtension
    {
        internal static void AddTypeFilterPatternSubConditions(this CombinedCondition typeFilterCondition, ViewModel contextViewModel)
        {
            typeFilterCondition.AddSubCondition(new PredicateCondition()
            {
                PredicateType = "IsOfType",
                Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern",
                CombinationOperatorToPreviousCondition = Operator.OR
            });
            typeFilterCondition.AddSubCondition(new PredicateCondition()
            {
                PredicateType = "IsElementInPatternHierarchy",
                Param = contextViewModel.OwnerEntityId.Id,
                CombinationOperatorToPreviousCondition = Operator.AND,
                Negate = false
            });
        }
    }
}
