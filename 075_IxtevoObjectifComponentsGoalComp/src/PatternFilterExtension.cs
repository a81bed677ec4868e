using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels
{
    /// <summary>
    /// Builds filter conditions that narrow element lookups to patterns.
    /// </summary>
    internal static class PatternFilterExtension
    {
        #region Type Filter

        /// <summary>
        ///   Adds sub conditions for a type filter. The elements are filtered to only be of type pattern
        ///   and to reside in the pattern hierarchy of the given context element view model.
        /// </summary>
        /// <param name = "typeFilterCondition">The type filter condition.</param>
        /// <param name = "contextViewModel">The context view model.</param>
        internal static void AddTypeFilterPatternSubConditions(this CombinedCondition typeFilterCondition, ViewModel contextViewModel)
        {
            // This is joined with Or to whatever condition precedes it in typeFilterCondition, so
            // it widens rather than narrows an existing type filter.
            typeFilterCondition.AddSubCondition(new PredicateCondition
                                                    {
                                                        PredicateType = "IsOfType",
                                                        Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern",
                                                        CombinationOperatorToPreviousCondition = Operator.OR
                                                    });
            // This is joined with And to the IsOfType condition, keeping only elements inside the
            // hierarchy of the context owner's entity. OwnerEntityId must be non-null or this
            // throws.
            typeFilterCondition.AddSubCondition(new PredicateCondition
                                                    {
                                                        PredicateType = "IsElementInPatternHierarchy",
                                                        Param = contextViewModel.OwnerEntityId.Id,
                                                        CombinationOperatorToPreviousCondition = Operator.AND,
                                                        Negate = false
                                                    });
        }

        #endregion
    }
}
