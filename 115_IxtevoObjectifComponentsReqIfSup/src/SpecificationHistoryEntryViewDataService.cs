/*
 * Builds one specification history entry by turning a specification revision's instance into an
 * element history entry view. Grandchild counts are fetched first when depth is 1. A null revision
 * leaves the view data unchanged.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappersRevisions;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDataServices
{
    /// <summary>
    /// View data service for a specification history entry.
    /// </summary>
    public class SpecificationHistoryEntryViewDataService : RevisionViewDataServiceBase<SpecificationHistoryEntryViewData, SpecificationRevision>
    {
        /// <inheritdoc />
        protected override void CopyFromEntityRevision(RiaSession session, SpecificationHistoryEntryViewData resultViewData, object parentEntity, SpecificationRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            var computedDepth = Math.Max(0, depth - 1);
            if (sourceEntity != null)
            {
                // Only a query at depth exactly 1 triggers the grandchild count lookup.
                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, entityId);
                }


                // The instance is passed at the caller's depth rather than at computedDepth, so
                // the element history view is expanded as deeply as this entry.
                resultViewData.ElementHistoryEntryView = ViewDataServiceFactory.QueryViewData<ElementHistoryEntryViewData>(session, sourceEntity.Instance, depth, filter);

            }
        }
    }
}
