/*
 * Builds the revision list of an activity: for each revision of the activity a RevisionPoint
 * entity is fetched by its point id, highest id first, and the points are turned into a
 * ProjectPlanRevisionViewData collection. The owner id comes from the activity's Owner, or from
 * the parent when no activity is given.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
    [ViewDataService(typeof(IRiaSession), EntityType = typeof(Activity), ViewDataType = typeof(ActivityRevisionsViewData))]
    public class ActivityRevisionsViewDataService : EntityViewDataServiceBase<ActivityRevisionsViewData, Activity>
    {
        protected override void CopyFromEntity(RiaSession session, ActivityRevisionsViewData resultViewData, object parentEntity,
            Activity sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            int childDepth = Math.Max(0, depth - 1);

            // Starts empty so a null activity still yields an empty revisions collection.
            IEnumerable<RevisionPoint> revisionPoints = new List<RevisionPoint>();

            if (sourceEntity != null)
            {
                // The 1800 to 2100 window covers every revision time in that span; ordering by
                // point id descending puts the highest id first.
                var allActivityRevisions = sourceEntity.GetRevisionsByRevisionTime(session, new DateTime(1800, 01, 01), new DateTime(2100, 01, 01))
                    .OrderByDescending(ar => ar.ActivityRevisionPointId);
                var pointList = new List<RevisionPoint>();

                foreach (var revision in allActivityRevisions)
                {
                    // One query per revision, each building an EntityId from the point id as a
                    // string with 0 as the last argument.
                    pointList.Add(EntityService.QueryEntity<RevisionPoint>(session,
                        new EntityId(typeof(RevisionPoint), revision.ActivityRevisionPointId.ToString(), 0)));
                }

                revisionPoints = pointList;
            }
            

            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, entityId);
                }

                if (sourceEntity.Owner != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
            }
            else
            {
                if (parentEntity != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }

            // The collection is queried at the same depth as this view data, not at childDepth.
            resultViewData.ActivityRevisions = ViewDataServiceFactory.QueryViewDataCollection<ProjectPlanRevisionViewData>(
                session, revisionPoints, depth, filter);
        }
    }
}
