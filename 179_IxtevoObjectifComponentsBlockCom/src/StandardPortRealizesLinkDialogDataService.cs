/*
 * Converts a StandardPortRealizesLink, the diagram entry that references a
 * StandardPortRealizesRelationship, to and from its dialog view data. CopyFromEntity nests the
 * referenced relationship's dialog data as SemanticElement one level shallower, and records the
 * owning diagram. CopyToEntity keeps the link's reference consistent with SemanticElement by
 * clearing, inserting or re-fetching it, then saves the link. CreateEntity places a new link on a
 * block diagram or internal block diagram according to the parent's runtime type.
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
	public class StandardPortRealizesLinkDialogDataService
		: EntityViewDataServiceBase	<StandardPortRealizesLinkDialogData, StandardPortRealizesLink>
	{
        protected override void CopyFromEntity(RiaSession session, StandardPortRealizesLinkDialogData resultViewData, object parentEntity, StandardPortRealizesLink sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
        
            // The nested relationship is read one level shallower, clamped at zero. For example,
            // depth 1 gives 0, and depth 0 also gives 0.
            int childDepth = Math.Max(0, depth - 1);
            object actualParentEntity = parentEntity;
            if(sourceEntity != null)
            {
                // Counts stay null unless depth is exactly 1, and null is what the nested query
                // then receives.
                GrandChildCounts counts = null;
                if(depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);

                    counts = GetGrandChildCounts(session, entityId);
                    
                }
        
                if(sourceEntity.StandardPortRealizesRelationship != null)
                {
                    // A link without a relationship leaves SemanticElement unset.
                    resultViewData.SemanticElement = ViewDataServiceFactory.QueryViewData<StandardPortRealizesDialogData>(session, sourceEntity.StandardPortRealizesRelationship, childDepth, filter, counts);
                }
        

        // Ownership depends on parent type
            if(sourceEntity.BlockDiagram != null)
            {
                // BlockDiagram takes precedence over InternalBlockDiagram. With neither set,
                // OwnerEntityId is not assigned.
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
                        // For a new link, the supplied non-null parent becomes the owner.
                        resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            
                

                // Fresh relationship view data is initialised from the same parent at the reduced
                // depth.
                resultViewData.SemanticElement = ViewDataServiceFactory.InitViewData<StandardPortRealizesDialogData>(session, actualParentEntity, childDepth, filter);

            }
        }

        /// <summary>
        /// Only the relationship reference is reconciled. The link has no own name, description or
        /// tab settings handled here.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, StandardPortRealizesLink targetEntity, StandardPortRealizesLinkDialogData sourceViewData)
        {
            // remove or update semantic element
            if(sourceViewData.SemanticElement == null)
            {
                // remove from entity
                targetEntity.StandardPortRealizesRelationship = null;
            }
            else if(sourceViewData.SemanticElement.IsTransient)
            {
                // must insert semantic element ...
                EntityId entityId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.SemanticElement);
                // ... and fetch it
                targetEntity.StandardPortRealizesRelationship = EntityService.QueryEntity	<StandardPortRealizesRelationship>(session, entityId);
            }
            else
            {
               // fetch semantic element only if it is not already set
                if((targetEntity.StandardPortRealizesRelationship == null) || (sourceViewData.SemanticElement.EntityId != EntityService.GetEntityId(session, targetEntity.StandardPortRealizesRelationship)))
                {
                    // A query happens only when the reference is missing or its id differs from
                    // SemanticElement's, so a matching loaded entity stays in place.
                    targetEntity.StandardPortRealizesRelationship = EntityService.QueryEntity<StandardPortRealizesRelationship>(session, sourceViewData.SemanticElement.EntityId);
                }
                // The referenced relationship is updated from SemanticElement in both sub-cases.
                ViewDataServiceFactory.UpdateViewData(session, sourceViewData.SemanticElement);
            }

            // The link is saved after the relationship has been inserted or updated.
            session.SaveOrUpdate(targetEntity);
        }

        protected override StandardPortRealizesLink CreateEntity(RiaSession session, object parentEntity)
        {
            StandardPortRealizesLink newEntity = null;
              // Diagrams are tested first, then IElement, then wrappers. Null is returned when
              // none apply.
              if(parentEntity is BlockDiagram)
            {
               
                BlockDiagram blockDiagramEntity = (BlockDiagram) parentEntity;                   
                newEntity = new StandardPortRealizesLink(session); 
                newEntity.BlockDiagram = blockDiagramEntity;

            }
          
            else if(parentEntity is InternalBlockDiagram)
            {
               
                InternalBlockDiagram internalBlockDiagramEntity = (InternalBlockDiagram) parentEntity;                   
                newEntity = new StandardPortRealizesLink(session); 
                newEntity.InternalBlockDiagram = internalBlockDiagramEntity;

            }
          
            else if(parentEntity is IElement)
            {
                // if element is of invalid type then instance of StandardPortRealizesLink can not be created
                IElement elementEntity = (IElement)parentEntity;
                newEntity = new StandardPortRealizesLink(session);    
                // Setting only Instance.Parent means CopyFromEntity finds no owning diagram for
                // this link.
                newEntity.Instance.Parent = elementEntity;
            }
            else if(typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // The unwrapped object goes through the same tests, so an unmatched one yields
                // null.
                newEntity = CreateEntity(session, ((IDomainEntityWrapper) parentEntity).GetInstance());
            }

            return newEntity;
        }

    }
}
