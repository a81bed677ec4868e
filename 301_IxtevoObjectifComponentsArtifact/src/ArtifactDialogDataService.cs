/*
 * Maps Artifact entities and ArtifactRevision revisions into ArtifactDialogData and writes dialog
 * edits back to an Artifact. Reading copies the identifier and name, then hands the element state
 * and element variation parts to ViewDataServiceFactory. With no source entity it initialises
 * those parts from the parent instead, so a new artifact can be shown. Writing copies the name,
 * pushes any non-null sub view data back through the factory and then saves the artifact on the
 * session. CreateEntity attaches a new artifact to an IElement parent and unwraps
 * IDomainEntityWrapper parents first.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.ArtifactComponent.ArtifactViewDataServices.DataObjects;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.ArtifactComponent.ArtifactViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;


namespace Ixtevo.Objectif.Components.ArtifactComponent.ArtifactViewDataServices
{
    public class ArtifactDialogDataService : EntityAndRevisionViewDataServiceBase<ArtifactDialogData, Artifact, ArtifactRevision>
    {
        protected override void CopyFromEntity(RiaSession session, ArtifactDialogData resultViewData, object parentEntity, Artifact sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            int childDepth = Math.Max(0, depth - 1);

            if (sourceEntity != null)
            {
                // Grandchild counts are requested only for the top-level call at depth 1, keyed by
                // the artifact's id from EntityService.
                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    base.GetGrandChildCounts(session, entityId);
                }                
                resultViewData.Identifier = sourceEntity.Identifier;
                resultViewData.Name = sourceEntity.Name;
                // Both sub view data are queried with the same depth and filter this method
                // received.
                resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementStateViewData>(session, sourceEntity, entityType, depth, filter);
                resultViewData.ElementVariation = ViewDataServiceFactory.QueryViewData<ElementVariationViewData>(session, sourceEntity, entityType, depth, filter);
                if (sourceEntity.Owner != null)
                {
                    // OwnerEntityId stays unset when the artifact has no owner.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else //sourceEntity == null (only when we create a new artifact)
            {
                if (parentEntity != null)
                {
                    // For a new artifact the parent supplies the owner id. Identifier and Name are
                    // not set in this branch.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
                // InitViewData is used instead of QueryViewData and receives the parent, because
                // there is no artifact to read from yet.
                resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementStateViewData>(session, parentEntity, entityType, depth, filter);
                resultViewData.ElementVariation = ViewDataServiceFactory.InitViewData<ElementVariationViewData>(session, parentEntity, entityType, depth, filter);
            }
        }
        
        protected override void CopyToEntity(RiaSession session, Artifact targetEntity, ArtifactDialogData sourceViewData)
        {
            // Identifier is not written back. Only Name and the two sub view data are copied onto
            // the artifact.
            targetEntity.Name = sourceViewData.Name;

            // A null Element skips its update and leaves that part of the artifact unchanged by
            // this call.
            if (sourceViewData.Element != null)
            {
                ViewDataServiceFactory.UpdateViewData(session, targetEntity, sourceViewData.Element);
            }
            if (sourceViewData.ElementVariation != null)
            {
                ViewDataServiceFactory.UpdateViewData(session, targetEntity, sourceViewData.ElementVariation);
            }
            // The save runs after both sub updates, so the artifact is persisted together with the
            // changes they apply to it.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Returns null when the parent is neither an IElement nor a wrapper. The new artifact is
        /// only linked through ArtifactParent and is not saved here.
        /// </summary>
        protected override Artifact CreateEntity(RiaSession session, object parentEntity)
        {
            Artifact newArtifact = null;

            if (parentEntity is IElement)
            {
                IElement artifactParent = (IElement)parentEntity;

                newArtifact = new Artifact();
                newArtifact.ArtifactParent = artifactParent;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // The wrapped instance goes back through this method, so a wrapper around an
                // IElement yields an artifact under that element.
                newArtifact = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return newArtifact;
        }

        /// <summary>
        /// Mirrors CopyFromEntity for a revision but has no owner and no new-entity branch. A null
        /// revision leaves the view data untouched, and the factory overloads used here take no
        /// entity type.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, ArtifactDialogData resultViewData, object parentEntity, ArtifactRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            int childDepth = Math.Max(0, depth - 1);

            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    base.GetGrandChildCounts(session, entityId);
                }
                resultViewData.Identifier = sourceEntity.Identifier;
                resultViewData.Name = sourceEntity.Name;
                resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementStateViewData>(session, sourceEntity, depth, filter);
                resultViewData.ElementVariation = ViewDataServiceFactory.QueryViewData<ElementVariationViewData>(session, sourceEntity, depth, filter);
                
            }
        }

    }
}
