/*
 * Builds the data for a test case history dialog, either from a live test case or from one of its
 * revisions. Both copy methods look up the test case's revisions inside a fixed, wide
 * revision-time window. They pass that list to the view-data factory, which turns it into a
 * collection of TestCaseHistoryEntryViewData using the same depth and filter. At depth 1 both
 * methods first ask for grandchild counts. Only the live-entity path fills OwnerEntityId.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDataServices
{
    public class TestCaseHistoryDialogDataService : EntityAndRevisionViewDataServiceBase<TestCaseHistoryDialogData, TestCase, TestCaseRevision>
    {
        protected override void CopyFromEntity(RiaSession session, TestCaseHistoryDialogData resultViewData, object parentEntity, TestCase sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Grandchild counts are requested only at the top level (depth 1), using the entity id
            // looked up just before the call.
            if (sourceEntity != null && 1 == depth)
            {
                EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                GetGrandChildCounts(session, entityId);
            }
            // The list starts empty, so a null test case still gives the factory an empty
            // collection rather than null.
            IEnumerable<TestCaseRevision> revisions = new List<TestCaseRevision>();
            if (sourceEntity != null)
            {
                // The two fixed DateTime bounds set the revision-time window; a revision outside
                // it is not returned and gets no history entry.
                revisions = sourceEntity.GetRevisionsByRevisionTime(session, new DateTime(1800, 1, 1), new DateTime(2100, 1, 1));
            }
            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Instance.Name;
                // The owner is chosen in order: ParentPackage first, then ParentAsPattern. If both
                // are null, OwnerEntityId stays unset.
                if (sourceEntity.ParentPackage != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentPackage);
                }
                else
                {
                    if (sourceEntity.ParentAsPattern != null)
                    {
                        resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsPattern);
                    }
                }
            }
            else
            {
                // Without a source test case, the owner falls back to parentEntity; if that is
                // null too, OwnerEntityId stays unset.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }
            // Runs even when revisions is the empty default, so HistoryEntries is always assigned
            // by the factory.
            resultViewData.HistoryEntries = ViewDataServiceFactory.QueryViewDataCollection<TestCaseHistoryEntryViewData>(session, revisions, depth, filter);
        }
        /// <summary>
        /// Same steps as CopyFromEntity, but the revision list is fetched through the revision
        /// itself, and OwnerEntityId is never set on this path.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, TestCaseHistoryDialogData resultViewData, object parentEntity, TestCaseRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null && 1 == depth)
            {
                EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                GetGrandChildCounts(session, entityId);
            }
            IEnumerable<TestCaseRevision> revisions = new List<TestCaseRevision>();
            if (sourceEntity != null)
            {
                revisions = sourceEntity.GetRevisionsByRevisionTime(session, new DateTime(1800, 1, 1), new DateTime(2100, 1, 1));
            }
            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Instance.Name;
            }
            resultViewData.HistoryEntries = ViewDataServiceFactory.QueryViewDataCollection<TestCaseHistoryEntryViewData>(session, revisions, depth, filter);
        }
    }
}
