/*
 * Builds ArtifactHistoryDialogData for either an Artifact or an ArtifactRevision. It collects the
 * revisions that ArtifactRevisionExtension.GetRevisionsByRevisionTime returns between two fixed
 * time bounds and copies the name, plus the owner id when the source is an artifact. It then
 * passes the revisions to ViewDataServiceFactory.QueryViewDataCollection to produce the history
 * entries. Both methods follow the same order: fetch revisions, set scalar fields, then build the
 * entry collection.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.ArtifactComponent.ArtifactViewDataServices.DataObjects;
using Ixtevo.Objectif.Components.ArtifactComponent.ArtifactViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;


namespace Ixtevo.Objectif.Components.ArtifactComponent.ArtifactViewDataServices
{
    public class ArtifactHistoryDialogDataService : EntityAndRevisionViewDataServiceBase<ArtifactHistoryDialogData, Artifact, ArtifactRevision>
    {
        [System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1408:ConditionalExpressionsMustDeclarePrecedence", Justification = "Reviewed. Suppression is OK here.")]
        protected override void CopyFromEntity(RiaSession session, ArtifactHistoryDialogData resultViewData, object parentEntity, Artifact sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            int childDepth = Math.Max(0, depth - 1);

            // Starting from an empty list means HistoryEntries is still queried, with no
            // revisions, when the source is null.
            IEnumerable<ArtifactRevision> artifactRevisions = new List<ArtifactRevision>();

            if (sourceEntity != null)
            {
                // The query is bounded by two fixed DateTime values rather than by caller input,
                // so the filter parameter does not narrow which revisions are fetched here.
                artifactRevisions = ArtifactRevisionExtension.GetRevisionsByRevisionTime(sourceEntity, session, new DateTime(1800, 1, 1), new DateTime(2100, 1, 1));
            }

            if (sourceEntity != null)
            {
                // Grandchild counts are requested only at depth 1.
                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    base.GetGrandChildCounts(session, entityId);
                }
                resultViewData.Name = sourceEntity.Name;
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else
            {
                // With no artifact, only the owner id is taken from the parent, and Name stays
                // unset.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }
            // This runs for both branches, after the name and owner are set, with the unchanged
            // depth and filter.
            resultViewData.HistoryEntries = ViewDataServiceFactory.QueryViewDataCollection<ArtifactHistoryEntryViewData>(session, artifactRevisions, depth, filter);
        }
        /// <summary>
        /// Same flow for a revision source. The revisions are looked up from the revision itself,
        /// and no owner id is set in either branch.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, ArtifactHistoryDialogData resultViewData, object parentEntity, ArtifactRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            int childDepth = Math.Max(0, depth - 1);

            IEnumerable<ArtifactRevision> artifactRevisions = new List<ArtifactRevision>();

            if (sourceEntity != null)
            {
                artifactRevisions = ArtifactRevisionExtension.GetRevisionsByRevisionTime(sourceEntity, session, new DateTime(1800, 1, 1), new DateTime(2100, 1, 1));
            }

            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    base.GetGrandChildCounts(session, entityId);
                }
                resultViewData.Name = sourceEntity.Name;
            }
            resultViewData.HistoryEntries = ViewDataServiceFactory.QueryViewDataCollection<ArtifactHistoryEntryViewData>(session, artifactRevisions, depth, filter);
        }

    }
}
