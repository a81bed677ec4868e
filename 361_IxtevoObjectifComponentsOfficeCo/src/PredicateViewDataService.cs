/*
 * Turns a predicate object into PredicateViewData that carries only the full name of the
 * predicate's runtime class, throwing ArgumentException when the source is null.
 */
using System;
using System.Collections.Generic;

using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewDatas;

using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.RiaFilter;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewDataServices
{
    public class PredicateViewDataService : EntityViewDataServiceBase<PredicateViewData, object>
    {
        protected override void CopyFromEntity(RiaSession session, PredicateViewData resultViewData, object parentEntity, object sourceEntity,
            Type entityType, int depth, IEnumerable<Filter> filter)
        {
            IPredicate predicate = sourceEntity as IPredicate;
            if (sourceEntity == null)
                throw new ArgumentException("SourceEntity must not be null and of type IPredicate.");

            // The concrete predicate class's full name is the only data the view receives.
            resultViewData.FullName = predicate.GetType().FullName;
        }
    }
}
