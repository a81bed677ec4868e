/*
 * Builds the history dialog data for an activity diagram: its name, its owner id and a list of
 * history entries, one per revision. Revisions are fetched over a fixed, wide revision-time window
 * and passed to the view data factory, which turns them into ModelActivityDiagramHistoryEntryData
 * items. The entity and revision overrides follow the same sequence. Only the entity override sets
 * OwnerEntityId.
 */
namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDataServices
{
    using System;
    using System.Collections.Generic;
    using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers;
    using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions;
    using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;
    using Ixtevo.RiaFramework.RiaServices;

    /// <summary>
    /// Special ViewDataService for <see cref="ModelActivityDiagramHistoryDialogData"/>.
    /// </summary>
    /// <seealso cref="Ixtevo.RiaFramework.RiaServices.EntityAndRevisionViewDataServiceBase{ModelActivityDiagramHistoryDialogData, ActivityDiagram, ActivityDiagramRevision}" />
    public class ModelActivityDiagramHistoryDialogDataService : EntityAndRevisionViewDataServiceBase<ModelActivityDiagramHistoryDialogData, ActivityDiagram, ActivityDiagramRevision>
    {
        protected override void CopyFromEntity(RiaSession session, ModelActivityDiagramHistoryDialogData resultViewData, object parentEntity, ActivityDiagram sourceEntity, System.Type entityType, int depth, System.Collections.Generic.IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter)
        {
            // Math.Max clamps the value at zero: a depth of 3 gives 2, and a depth of 0 gives 0
            // rather than -1.
            int newDepth = Math.Max(0, depth - 1);

            // Starting from an empty list means the factory call at the end receives an empty
            // collection, not null, when there is no source entity.
            IEnumerable<ActivityDiagramRevision> revisions = new List<ActivityDiagramRevision>();
            if (sourceEntity != null)
            {
                // The fixed bounds limit the query to that window only, not to the current time.
                revisions = sourceEntity.GetRevisionsByRevisionTime(session, new DateTime(1800, 1, 1), new DateTime(2100, 1, 1));
            }

            if (sourceEntity != null)
            {
                // Grandchild counts are requested only when depth is exactly 1, keyed by the
                // diagram's entity id; depth 2 skips this call.
                if (depth == 1)
                {
                    var parentEntityId = EntityService.GetEntityId(session, sourceEntity);
                    this.GetGrandChildCounts(session, parentEntityId);
                }

                resultViewData.Name = sourceEntity.Instance.Name;

                // The owner is the diagram's Activity; without one, OwnerEntityId stays unset.
                if (sourceEntity.Activity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Activity);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }

            // This runs on every path, with the same depth and filter this call received.
            resultViewData.HistoryEntries = ViewDataServiceFactory.QueryViewDataCollection<ModelActivityDiagramHistoryEntryData>(session, revisions, depth, filter);
        }

        protected override void CopyFromEntityRevision(RiaSession session, ModelActivityDiagramHistoryDialogData resultViewData, object parentEntity, ActivityDiagramRevision sourceEntity, int depth, System.Collections.Generic.IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter)
        {
            int newDepth = Math.Max(0, depth - 1);

            IEnumerable<ActivityDiagramRevision> revisions = new List<ActivityDiagramRevision>();
            if (sourceEntity != null)
            {
                // For a revision, the revision's own GetRevisionsByRevisionTime supplies the list
                // over the same window.
                revisions = sourceEntity.GetRevisionsByRevisionTime(session, new DateTime(1800, 1, 1), new DateTime(2100, 1, 1));
            }

            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    // Here the id is taken from the revision object itself.
                    var parentEntityId = EntityService.GetEntityId(session, sourceEntity);
                    this.GetGrandChildCounts(session, parentEntityId);
                }

                resultViewData.Name = sourceEntity.Instance.Name;
            }

            // The revision path fills Name and HistoryEntries but never OwnerEntityId.
            resultViewData.HistoryEntries = ViewDataServiceFactory.QueryViewDataCollection<ModelActivityDiagramHistoryEntryData>(session, revisions, depth, filter);
        }
    }
}
