/*
 * Fills one history entry from a test case revision by asking the view-data factory for an
 * ElementHistoryEntryViewData built from the revision's Instance, with the same depth and filter.
 * At depth 1 it first requests grandchild counts for the revision's entity id.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDataServices
{
    public class TestCaseHistoryEntryViewDataService : RevisionViewDataServiceBase<TestCaseHistoryEntryViewData, TestCaseRevision>
    {
        protected override void CopyFromEntityRevision(RiaSession session, TestCaseHistoryEntryViewData resultViewData, object parentEntity, TestCaseRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null && 1 == depth)
            {
                EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                GetGrandChildCounts(session, entityId);
            }
            // With a null revision, ElementHistoryEntryView is left unset.
            if (sourceEntity != null)
            {
                resultViewData.ElementHistoryEntryView = ViewDataServiceFactory.QueryViewData<ElementHistoryEntryViewData>(session, sourceEntity.Instance, depth, filter);
            }
        }
    }
}
