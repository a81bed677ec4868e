/*
 * Global predicate on a HierarchicalQuery that defers to QueryPredicateValidator, which resolves
 * the query's owner and matches the query's type and context stereotype against the conditions in
 * param.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.RiaFilter;
using System.Diagnostics.Tracing;

namespace Ixtevo.Objectif.Components.CoreComponent.CorePredicates
{
    [PredicateConfiguration(isGlobal: true)]
    public class HierarchicalQueryHasAnyContextsOf : PredicateBase<HierarchicalQuery>
    {
        public override bool Invoke(RiaSession session, HierarchicalQuery element, string propertyName, string? param)
        {
            // Returns false for a null query, an unresolved owner or an empty param.
            return QueryPredicateValidator.MeetsHierarchicalQueryTypeAndStereoTypeConditions(session, element, param);
        }
    }
}
