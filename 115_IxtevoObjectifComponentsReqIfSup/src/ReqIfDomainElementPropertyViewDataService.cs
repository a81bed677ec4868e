/*
 * Supplies the view-data service, over untyped source entities, for
 * ReqIfDomainElementPropertyViewData, the element type that the import mapping dialog service
 * requests for its specification, requirement, relationship and relation group property-view
 * collections.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDataServices
{
    public class ReqIfDomainElementPropertyViewDataService : EntityViewDataServiceBase< ReqIfDomainElementPropertyViewData, Object > 
    {
        protected override void CopyFromEntity(
            RiaSession session,
            ReqIfDomainElementPropertyViewData resultViewData,
            Object parentEntity,
            Object sourceEntity,
            Type entityType,
            Int32 depth,
            IEnumerable<Filter> filter
        ) {}
    }
}
