/*
 * Provides the view data service for error results. CopyFromEntity is empty, so mapping from a
 * source object copies nothing and the view data keeps its existing values.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    public class ErrorResultViewDataService : EntityViewDataServiceBase<ErrorResultViewData, object>
    {
        protected override void CopyFromEntity(RiaSession session, ErrorResultViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter) { }
    }
}
