/*
 * Builds the data for an activity's history dialog, either from a live Activity or from one of its
 * ActivityRevisions. Both overrides follow the same path: fetch the source's revisions across a
 * very wide time window, fill in the context project and activity ids and the name, then hand the
 * revisions to the view-data factory, which turns each into an ActivityHistoryEntryViewData. The
 * revision variant cannot use the revision's own references for the context ids, so it looks up
 * the live Project and Activity by Uuid.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
    /// <summary>
    /// Has one override for a live Activity source and one for an ActivityRevision source; the two
    /// differ mainly in how the context ids are found.
    /// </summary>
    public class ActivityHistoryDialogDataService : EntityAndRevisionViewDataServiceBase<ActivityHistoryDialogData, Activity, ActivityRevision>
    {
        protected override void CopyFromEntity(
          RiaSession session,
          ActivityHistoryDialogData resultViewData,
          object parentEntity,
          Activity sourceEntity,
          Type entityType,
          int depth,
          IEnumerable<Filter> filter)
        {
            // Starts empty, so a null source still hands an empty list, never null, to the
            // factory.
            IEnumerable<ActivityRevision> revisions = new List<ActivityRevision>();
            if (sourceEntity != null)
            {
                // The 1800 to 2100 bounds make a range wide enough to take in any realistic
                // revision time.
                revisions = ActivityRevisionExtension.GetRevisionsByRevisionTime(sourceEntity, session,
                                                                              new DateTime(1800, 1, 1),
                                                                              new DateTime(2100, 1, 1));
                // The context ids are set only when there is a source; otherwise they keep their
                // default values.
                resultViewData.ContextProjectId = EntityService.GetEntityId(session, sourceEntity.Project);
                resultViewData.ContextActivityId = EntityService.GetEntityId(session, sourceEntity);
            }

            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    this.GetGrandChildCounts(session, entityId);
                }

                resultViewData.Name = sourceEntity.Name;
                if (sourceEntity.Owner != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
            }
            else
            {
                // With neither a source nor a parent there is nothing to link to, so the method
                // returns before HistoryEntries is set.
                if (parentEntity == null)
                    return;
                // When no activity exists yet, the parent stands in as the owner.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }

            // Each revision becomes one history entry, and depth and filter are passed through
            // unchanged.
            resultViewData.HistoryEntries =
              ViewDataServiceFactory.QueryViewDataCollection<ActivityHistoryEntryViewData>(session,
                                                                                           revisions,
                                                                                           depth, filter);
        }

        /// <summary>
        /// Unlike CopyFromEntity, this override has no early return, so a null revision still
        /// yields an empty HistoryEntries collection.
        /// </summary>
        protected override void CopyFromEntityRevision(
          RiaSession session,
          ActivityHistoryDialogData resultViewData,
          object parentEntity,
          ActivityRevision sourceEntity,
          int depth,
          IEnumerable<Filter> filter)
        {
            IEnumerable<ActivityRevision> revisions = new List<ActivityRevision>();
            if (sourceEntity != null)
            {
                revisions = ActivityRevisionExtension.GetRevisionsByRevisionTime(sourceEntity, session,
                                                                              new DateTime(1800, 1, 1),
                                                                              new DateTime(2100, 1, 1));
                // The project is looked up by its Uuid string. If the revision has no project, or
                // the lookup finds nothing, ContextProjectId ends up null.
                Project contextProject = sourceEntity.Project == null
                                           ? null
                                           : LocateElementsServices.GetEntityByUuid<Project>(session,
                                                                                      sourceEntity.Project.Uuid
                                                                                                  .ToString());
                // The live Activity is found through the revision's own Uuid. If no match is
                // found, ContextActivityId is left null.
                Activity contextActivity = LocateElementsServices.GetEntityByUuid<Activity>(session,
                                                                                         sourceEntity.Uuid.ToString());
                resultViewData.ContextProjectId = contextProject == null
                                                    ? null
                                                    : EntityService.GetEntityId(session, contextProject);
                resultViewData.ContextActivityId = contextActivity == null
                                                     ? null
                                                     : EntityService.GetEntityId(session, contextActivity);
            }

            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    this.GetGrandChildCounts(session, entityId);
                }

                resultViewData.Name = sourceEntity.Name;
            }

            resultViewData.HistoryEntries =
              ViewDataServiceFactory.QueryViewDataCollection<ActivityHistoryEntryViewData>(session,
                                                                                           revisions,
                                                                                           depth, filter);
        }
    }
}
