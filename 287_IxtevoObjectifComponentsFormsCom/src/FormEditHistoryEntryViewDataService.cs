/*
 * Converts one FormRevision into a form edit-history entry by asking the view-data factory for the
 * revision's ElementHistoryEntryViewData; this is the entry type that the history dialog collects.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDataServices
{
    public class FormEditHistoryEntryViewDataService : RevisionViewDataServiceBase<FormEditHistoryEntryViewData, FormRevision>
    {
        protected override void CopyFromEntityRevision(RiaSession session, FormEditHistoryEntryViewData resultViewData, object parentEntity, FormRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            int newDepth = Math.Max(0, depth - 1);

            if (sourceEntity != null)
            {
                // At depth 1, grandchild counts are fetched for the revision's entity id.
                if (depth == 1)
                {
                    EntityId ownerId = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, ownerId);
                }

                // The depth and filter are passed on unchanged. A null revision leaves
                // ElementHistoryEntryView unset.
                resultViewData.ElementHistoryEntryView = ViewDataServiceFactory.QueryViewData<ElementHistoryEntryViewData>(session, sourceEntity, depth, filter);
            }
        }
    }
}
