/*
 * Converts a GeneralisationRelationshipLink, the diagram entry that references a
 * GeneralisationRelationship, to and from its dialog view data. CopyFromEntity nests the
 * referenced relationship's dialog data as SemanticElement at one level less depth, and sets the
 * owning diagram. CopyToEntity reconciles the link's reference with SemanticElement by clearing
 * it, inserting a new relationship, or re-fetching and updating an existing one, then saves the
 * link. CreateEntity attaches a new link to a block diagram or internal block diagram chosen by
 * the parent's runtime type.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
	public class GeneralisationRelationshipLinkDialogDataService
		: EntityViewDataServiceBase	<GeneralisationRelationshipLinkDialogData, GeneralisationRelationshipLink>
	{
        protected override void CopyFromEntity(RiaSession session, GeneralisationRelationshipLinkDialogData resultViewData, object parentEntity, GeneralisationRelationshipLink sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
        
            // Depth shrinks by one for the nested relationship and never goes below zero. For
            // example, depth 2 gives 1, and depth 0 gives 0.
            int childDepth = Math.Max(0, depth - 1);
            object actualParentEntity = parentEntity;
            if(sourceEntity != null)
            {
                // Grandchild counts are fetched only at depth 1. At any other depth, null is
                // passed on to the nested query.
                GrandChildCounts counts = null;
                if(depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);

                    counts = GetGrandChildCounts(session, entityId);
                    
                }
        
                if(sourceEntity.GeneralisationRelationship != null)
                {
                    // When the link references no relationship, SemanticElement is left unset.
                    resultViewData.SemanticElement = ViewDataServiceFactory.QueryViewData<GeneralisationRelationshipDialogData>(session, sourceEntity.GeneralisationRelationship, childDepth, filter, counts);
                }
        

        // Ownership depends on parent type
            if(sourceEntity.BlockDiagram != null)
            {
                // BlockDiagram is checked before InternalBlockDiagram. If neither is set,
                // OwnerEntityId keeps its previous value.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.BlockDiagram);
            }
            else if(sourceEntity.InternalBlockDiagram != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.InternalBlockDiagram);
            }

            }
            else
            {
                // Ownership depends on parent type
                if(parentEntity != null)
                {
                        // A new link is owned by whatever parent was supplied. Nothing is set when
                        // the parent is null.
                        resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            
                

                // A new link gets freshly initialised relationship view data, built from the same
                // parent at the reduced depth.
                resultViewData.SemanticElement = ViewDataServiceFactory.InitViewData<GeneralisationRelationshipDialogData>(session, actualParentEntity, childDepth, filter);

            }
        }

        /// <summary>
        /// The link has no name or description of its own to copy. Only its relationship reference
        /// is reconciled here, and no tab settings are stored.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, GeneralisationRelationshipLink targetEntity, GeneralisationRelationshipLinkDialogData sourceViewData)
        {
            // remove or update semantic element
            if(sourceViewData.SemanticElement == null)
            {
                // remove from entity
                targetEntity.GeneralisationRelationship = null;
            }
            else if(sourceViewData.SemanticElement.IsTransient)
            {
                // must insert semantic element ...
                EntityId entityId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.SemanticElement);
                // ... and fetch it
                targetEntity.GeneralisationRelationship = EntityService.QueryEntity	<GeneralisationRelationship>(session, entityId);
            }
            else
            {
               // fetch semantic element only if it is not already set
                if((targetEntity.GeneralisationRelationship == null) || (sourceViewData.SemanticElement.EntityId != EntityService.GetEntityId(session, targetEntity.GeneralisationRelationship)))
                {
                    // The entity is re-queried only when the reference is missing or holds a
                    // different id. An already loaded relationship with the same id is kept.
                    targetEntity.GeneralisationRelationship = EntityService.QueryEntity<GeneralisationRelationship>(session, sourceViewData.SemanticElement.EntityId);
                }
                // The relationship's own fields are updated from SemanticElement whether or not
                // the reference changed.
                ViewDataServiceFactory.UpdateViewData(session, sourceViewData.SemanticElement);
            }

            // The link is saved last, after any new relationship has been inserted and fetched.
            session.SaveOrUpdate(targetEntity);
        }

        protected override GeneralisationRelationshipLink CreateEntity(RiaSession session, object parentEntity)
        {
            GeneralisationRelationshipLink newEntity = null;
              // Diagram types are tested before IElement, and wrappers are unwrapped last. The
              // result is null when nothing matches.
              if(parentEntity is BlockDiagram)
            {
               
                BlockDiagram blockDiagramEntity = (BlockDiagram) parentEntity;                   
                newEntity = new GeneralisationRelationshipLink(session); 
                newEntity.BlockDiagram = blockDiagramEntity;

            }
          
            else if(parentEntity is InternalBlockDiagram)
            {
               
                InternalBlockDiagram internalBlockDiagramEntity = (InternalBlockDiagram) parentEntity;                   
                newEntity = new GeneralisationRelationshipLink(session); 
                newEntity.InternalBlockDiagram = internalBlockDiagramEntity;

            }
          
            else if(parentEntity is IElement)
            {
                // if element is of invalid type then instance of GeneralisationRelationshipLink can not be created
                IElement elementEntity = (IElement)parentEntity;
                newEntity = new GeneralisationRelationshipLink(session);    
                // Only Instance.Parent is set, so CopyFromEntity later finds neither diagram and
                // reports no owner.
                newEntity.Instance.Parent = elementEntity;
            }
            else if(typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // Recurses on the wrapped object, so it must unwrap to one of the types above to
                // yield a link.
                newEntity = CreateEntity(session, ((IDomainEntityWrapper) parentEntity).GetInstance());
            }

            return newEntity;
        }

    }
}
