/*
 * Fills one row of the activity history from a single ActivityRevision. It adds the revision's
 * project id, project kind and parent organization id, and it delegates the general
 * element-history fields to an ElementHistoryEntryViewData that the factory builds from the same
 * revision.
 */
using System.Collections;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
    public class ActivityHistoryEntryViewDataService : RevisionViewDataServiceBase<ActivityHistoryEntryViewData, ActivityRevision>
    {
        protected override void CopyFromEntityRevision(
          RiaSession session,
          ActivityHistoryEntryViewData resultViewData,
          object parentEntity,
          ActivityRevision sourceEntity,
          int depth,
          IEnumerable<Filter> filter)
        {
            // A null revision leaves the view data untouched, including ElementHistoryEntryView.
            if (sourceEntity == null)
                return;
            if (depth == 1)
            {
                EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                this.GetGrandChildCounts(session, entityId);
            }

            if (sourceEntity.Project != null)
            {
                resultViewData.ProjectId = EntityService.GetEntityId(session, sourceEntity.Project);
                resultViewData.ProjectProjectKind = sourceEntity.Project.ProjectKind;
                // ParentOrganizationId is set only when the revision has a project and that
                // project has a parent organization.
                if (sourceEntity.Project.ParentOrganization != null)
                    resultViewData.ParentOrganizationId =
                      EntityService.GetEntityId(session, sourceEntity.Project.ParentOrganization);
            }

            // The same revision object is passed on, so the nested view reads the history fields
            // that all elements share.
            resultViewData.ElementHistoryEntryView =
              ViewDataServiceFactory.QueryViewData<ElementHistoryEntryViewData>(session, sourceEntity, depth,
                                                                                filter);
        }
    }
}
