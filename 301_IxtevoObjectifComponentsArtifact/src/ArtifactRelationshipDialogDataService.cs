/*
 * Maps ArtifactRelationship entities and their revisions into ArtifactRelationshipDialogData and
 * writes dialog edits back. Reading copies the identifier and name, the id and name of the client
 * end as source and of the server end as target, and hands the element state and variation parts
 * to ViewDataServiceFactory. With no source it takes the owner from the parent and initialises
 * those parts instead. Writing copies the name, applies any non-null sub view data through the
 * factory and saves the relationship on the session. CreateEntity links a new relationship to an
 * IElement parent through ArtifactRshipParent, unwrapping IDomainEntityWrapper parents.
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
    public class ArtifactRelationshipDialogDataService : EntityAndRevisionViewDataServiceBase<ArtifactRelationshipDialogData, ArtifactRelationship, ArtifactRelationshipRevision>
    {
        protected override void CopyFromEntity(RiaSession session, ArtifactRelationshipDialogData resultViewData, object parentEntity, ArtifactRelationship sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            int childDepth = Math.Max(0, depth - 1);

            if (sourceEntity != null)
            {                
                // Grandchild counts are requested only for the top-level call at depth 1.
                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    base.GetGrandChildCounts(session, entityId);
                }

                resultViewData.Identifier = sourceEntity.Identifier;
                resultViewData.Name = sourceEntity.Name;

                // The client end maps to Source and the server end maps to Target. A missing end
                // leaves both its id and its name unset, so a relationship can be shown with only
                // one end filled.
                if (sourceEntity.ArtifactRshipClient != null)
                {
                    resultViewData.SourceId = EntityService.GetEntityId(session, sourceEntity.ArtifactRshipClient);
                    resultViewData.SourceName = sourceEntity.ArtifactRshipClient.Name;
                }
                if (sourceEntity.ArtifactRshipServer != null)
                {
                    resultViewData.TargetId = EntityService.GetEntityId(session, sourceEntity.ArtifactRshipServer);
                    resultViewData.TargetName = sourceEntity.ArtifactRshipServer.Name;
                }

                // The sub view data use the entity-type overload with the unchanged depth and
                // filter.
                resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementStateViewData>(session, sourceEntity, entityType, depth, filter);
                resultViewData.ElementVariation = ViewDataServiceFactory.QueryViewData<ElementVariationViewData>(session, sourceEntity, entityType, depth, filter);

                if (sourceEntity.Owner != null)
                {
                    // OwnerEntityId is set only when an owner exists.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }

            }
            else //sourceEntity == null (only when we create a new artifact)
            {
                if (parentEntity != null)
                {
                    // With no relationship yet, the parent supplies the owner id. No identifier,
                    // name or ends are set in this branch.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }

                // InitViewData receives the parent, since there is no relationship to query.
                resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementStateViewData>(session, parentEntity, entityType, depth, filter);
                resultViewData.ElementVariation = ViewDataServiceFactory.InitViewData<ElementVariationViewData>(session, parentEntity, entityType, depth, filter);

            }
        }

        protected override void CopyToEntity(RiaSession session, ArtifactRelationship targetEntity, ArtifactRelationshipDialogData sourceViewData)
        {
            // Only Name and the two sub view data flow back. The identifier and the client and
            // server ends are not changed here.
            targetEntity.Name = sourceViewData.Name;

            if (sourceViewData.Element != null)
            {
                ViewDataServiceFactory.UpdateViewData(session, targetEntity, sourceViewData.Element);
            }

            if (sourceViewData.ElementVariation != null)
            {
                ViewDataServiceFactory.UpdateViewData(session, targetEntity, sourceViewData.ElementVariation);
            }

            // The save comes after the sub updates, so their changes to the relationship are
            // persisted with it.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Returns null when the parent is neither an IElement nor a wrapper. The new relationship
        /// is only linked to its parent and is not saved here.
        /// </summary>
        protected override ArtifactRelationship CreateEntity(RiaSession session, object parentEntity)
        {
            ArtifactRelationship newArtifactRelationship = null;

            if (parentEntity is IElement)
            {
                IElement artifactParent = (IElement)parentEntity;

                newArtifactRelationship = new ArtifactRelationship();
                newArtifactRelationship.ArtifactRshipParent = artifactParent;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // A wrapper is unwrapped and creation is handed back to this method with the
                // wrapped instance.
                newArtifactRelationship = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return newArtifactRelationship;
        }

        /// <summary>
        /// Repeats the entity mapping for identifier, name, ends and sub view data, using the
        /// factory overloads without an entity type. It sets no owner, and a null revision leaves
        /// the view data untouched.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, ArtifactRelationshipDialogData resultViewData, object parentEntity, ArtifactRelationshipRevision sourceEntity, int depth, IEnumerable<Filter> filter)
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

                // As for the entity, a missing client or server end leaves its id and name unset.
                if (sourceEntity.ArtifactRshipClient != null)
                {
                    resultViewData.SourceId = EntityService.GetEntityId(session, sourceEntity.ArtifactRshipClient);
                    resultViewData.SourceName = sourceEntity.ArtifactRshipClient.Name;
                }
                if (sourceEntity.ArtifactRshipServer != null)
                {
                    resultViewData.TargetId = EntityService.GetEntityId(session, sourceEntity.ArtifactRshipServer);
                    resultViewData.TargetName = sourceEntity.ArtifactRshipServer.Name;
                }

                resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementStateViewData>(session, sourceEntity, depth, filter);
                resultViewData.ElementVariation = ViewDataServiceFactory.QueryViewData<ElementVariationViewData>(session, sourceEntity, depth, filter);
            }
        }

    }
}
