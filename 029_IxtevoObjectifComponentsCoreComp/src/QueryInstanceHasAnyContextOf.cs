/*
 * Global predicate on a QueryInstance that defers to QueryPredicateValidator, which matches the
 * instance's QueryType against the type conditions in param.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.RiaFilter;

namespace Ixtevo.Objectif.Components.CoreComponent.CorePredicates
{
    [PredicateConfiguration(isGlobal: true)]
    public class QueryInstanceHasAnyContextOf : PredicateBase<QueryInstance>
    {
        public override bool Invoke(RiaSession session, QueryInstance element, string propertyName, string? param)
        {
            // False for a missing QueryType, an unresolved owner or an empty param.
            return QueryPredicateValidator.MeetsQueryInstanceTypeAndStereoTypeConditions(session, element, param);
        }
    }
}
