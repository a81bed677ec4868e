/*
 * Builds the view data for an artifact relationship's history dialog. On reading, it copies the
 * name and the owner's entity id, and builds the history entries from the revisions found inside a
 * wide, fixed time window. It does this for either a live relationship or one of its revisions. On
 * storing, it writes only the name back and saves through the session. When a parent entity is
 * given, whether directly or inside a wrapper, a new relationship is created under it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ArtifactComponent.ArtifactViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ArtifactComponent.ArtifactViewDataServices
{
    /// <summary>
    /// Provides view data services for history dialogs
    /// </summary>
    public class ArtifactRelationshipHistoryDialogDataService
        : EntityAndRevisionViewDataServiceBase
            <ArtifactRelationshipHistoryDialogData, ArtifactRelationship, ArtifactRelationshipRevision>
    {
        #region methods

        #region retrieving

        /// <summary>
        /// With a null sourceEntity, only OwnerEntityId is set, taken from parentEntity when that
        /// is present, and HistoryEntries is built from an empty revision list.
        /// </summary>
        protected override void CopyFromEntity(
            RiaSession session,
            ArtifactRelationshipHistoryDialogData resultViewData,
            object parentEntity,
            ArtifactRelationship sourceEntity,
            Type entityType,
            int depth,
            IEnumerable<Filter> filter)
        {
            int newDepth = Math.Max(0, depth - 1);

            // An empty list is the default, so a null source still gives an empty history
            // collection and the factory is never handed null.
            IEnumerable<ArtifactRelationshipRevision> src = new List<ArtifactRelationshipRevision>();

            if (sourceEntity != null)
            {
                // Both bounds are fixed constants, so the query is not narrowed by any argument of
                // this method.
                src = sourceEntity.GetRevisionsByRevisionTime(
                    session,
                    new DateTime(1800, 1, 1),
                    new DateTime(2100, 1, 1));
            }

            // if sourceEntity is not null,  populate the basic properties of the view data
            if (sourceEntity != null)
            {
                // Grandchild counts are fetched only when depth is exactly 1; depths 0 and 2 skip
                // this step.
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, entityId);
                }

                resultViewData.Name = sourceEntity.Name;

                // Set owner
                if (sourceEntity.Owner != null)
                {
                    // An owner-less relationship leaves OwnerEntityId at whatever value the view
                    // data already holds.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }

            // The entry collection gets the caller's depth unchanged, together with the caller's
            // filter.
            resultViewData.HistoryEntries =
                ViewDataServiceFactory.QueryViewDataCollection<ArtifactRelationshipHistoryEntryViewData>(
                    session,
                    src,
                    depth,
                    filter);
        }

        #endregion

        #region storing

        /// <summary>
        /// Copies all properties of source Element view data to target element
        /// </summary>
        /// <param name="session"></param>
        /// <param name="targetEntity"></param>
        /// <param name="sourceViewData"></param>
        protected override void CopyToEntity(
            RiaSession session,
            ArtifactRelationship targetEntity,
            ArtifactRelationshipHistoryDialogData sourceViewData)
        {
            // Only Name is written back; the owner and history entries in the view data are not
            // applied on store.
            targetEntity.Name = sourceViewData.Name;
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// A direct element parent gets a new relationship whose ArtifactRshipParent points to it.
        /// A wrapper parent is unwrapped and passed back to this method. Any other parent yields
        /// null, and a null parent throws on GetType.
        /// </summary>
        protected override ArtifactRelationship CreateEntity(RiaSession session, object parentEntity)
        {
            ArtifactRelationship newArtifactRelationship = null;

            // The is check on the element interface comes first, so the wrapper branch handles
            // only non-element parents.
            if (parentEntity is IElement)
            {
                IElement parentElt = (IElement)parentEntity;
                newArtifactRelationship = new ArtifactRelationship();
                newArtifactRelationship.ArtifactRshipParent = parentElt;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // The wrapper's instance goes back through this method. A wrapped element gives a
                // relationship whose parent is the unwrapped element, and a wrapped non-element
                // gives null.
                newArtifactRelationship =
                    CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return newArtifactRelationship;
        }

        #endregion

        /// <summary>
        /// This mirrors CopyFromEntity with a revision as the source. No owner is set in either
        /// branch, and parentEntity is not read.
        /// </summary>
        protected override void CopyFromEntityRevision(
            RiaSession session,
            ArtifactRelationshipHistoryDialogData resultViewData,
            object parentEntity,
            ArtifactRelationshipRevision sourceEntity,
            int depth,
            IEnumerable<Filter> filter)
        {
            int newDepth = Math.Max(0, depth - 1);

            IEnumerable<ArtifactRelationshipRevision> src = new List<ArtifactRelationshipRevision>();

            if (sourceEntity != null)
            {
                // The revision list is requested from the revision itself, with the same fixed
                // bounds the entity path uses.
                src = sourceEntity.GetRevisionsByRevisionTime(
                    session,
                    new DateTime(1800, 1, 1),
                    new DateTime(2100, 1, 1));
            }

            // if sourceEntity is not null,  populate the basic properties of the view data
            if (sourceEntity != null)
            {
                // As in the entity path, the counts are fetched only at depth 1, using the
                // revision's own entity id.
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, entityId);
                }

                resultViewData.Name = sourceEntity.Name;
            }

            resultViewData.HistoryEntries =
                ViewDataServiceFactory.QueryViewDataCollection<ArtifactRelationshipHistoryEntryViewData>(
                    session,
                    src,
                    depth,
                    filter);
        }

        #endregion
    }
}
