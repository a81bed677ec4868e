/*
 * Builds the history dialog data for a model activity: its name, its owner id and history entries
 * produced from its revisions. The revisions come from a fixed revision-time window and are
 * converted into ModelActivityHistoryEntryData by the view data factory. Unlike the diagram
 * variants, Name is read straight from the entity rather than from an Instance.
 */
namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDataServices
{
    using System;
    using System.Collections.Generic;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;
    using Ixtevo.RiaFramework.RiaServices;

    public class ModelActivityHistoryDialogDataService : EntityAndRevisionViewDataServiceBase<ModelActivityHistoryDialogData, ModelActivity, ModelActivityRevision>
    {
        protected override void CopyFromEntity(RiaSession session, ModelActivityHistoryDialogData resultViewData, object parentEntity, ModelActivity sourceEntity, System.Type entityType, int depth, System.Collections.Generic.IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter)
        {
            // The value is clamped at zero: a depth of 1 gives 0, and so does a depth of 0.
            int newDepth = Math.Max(0, depth - 1);

            // The empty default keeps HistoryEntries built from an empty collection when there is
            // no source entity.
            IEnumerable<ModelActivityRevision> revisions = new List<ModelActivityRevision>();
            if (sourceEntity != null)
            {
                // The fixed start and end times bound the revision query, whatever the current
                // time.
                revisions = sourceEntity.GetRevisionsByRevisionTime(session, new DateTime(1800, 1, 1), new DateTime(2100, 1, 1));
            }

            if (sourceEntity != null)
            {
                // Only a depth of exactly 1 triggers the grandchild count lookup for the
                // activity's id.
                if (depth == 1)
                {
                    var parentEntityId = EntityService.GetEntityId(session, sourceEntity);
                    this.GetGrandChildCounts(session, parentEntityId);
                }

                resultViewData.Name = sourceEntity.Name;

                // The owner is the activity's Owner; a null Owner leaves OwnerEntityId unset.
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }

            // This runs on every path, passing the received depth and filter unchanged.
            resultViewData.HistoryEntries = ViewDataServiceFactory.QueryViewDataCollection<ModelActivityHistoryEntryData>(session, revisions, depth, filter);
        }

        protected override void CopyFromEntityRevision(RiaSession session, ModelActivityHistoryDialogData resultViewData, object parentEntity, ModelActivityRevision sourceEntity, int depth, System.Collections.Generic.IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter)
        {
            int newDepth = Math.Max(0, depth - 1);

            IEnumerable<ModelActivityRevision> revisions = new List<ModelActivityRevision>();
            if (sourceEntity != null)
            {
                // A revision supplies its own revision list over the same window.
                revisions = sourceEntity.GetRevisionsByRevisionTime(session, new DateTime(1800, 1, 1), new DateTime(2100, 1, 1));
            }

            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    var parentEntityId = EntityService.GetEntityId(session, sourceEntity);
                    this.GetGrandChildCounts(session, parentEntityId);
                }

                resultViewData.Name = sourceEntity.Name;
            }

            // The revision path sets Name and HistoryEntries only; no owner id is assigned.
            resultViewData.HistoryEntries = ViewDataServiceFactory.QueryViewDataCollection<ModelActivityHistoryEntryData>(session, revisions, depth, filter);
        }
    }
}
