/*
 * Converts CustomizedViewTypeContext entities to and from view data. Reading copies the flags, the
 * context element with its stereotype and element context names, and the element position with its
 * id and value. Writing applies the flags and the context element, then reconciles the element
 * position by entity id and treats a version-only mismatch as a multi-user conflict. Creation
 * builds the entity under a CustomizedViewType, an IElement or a wrapper around either. It then
 * stores the new position's id back into the view data so later writes can compare against it.
 */
namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDataServices {
     using System;
     using System.Collections.Generic;
     using System.Linq;
     using System.Collections;
     using System.Reflection;
     using Ixtevo.RiaFramework.RiaViewData;
     using Ixtevo.RiaFramework.RiaServices;
     using Ixtevo.RiaFramework.RiaServiceInterface;
     using Ixtevo.Objectif.Components.EntityComponent.Entities;
     using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
     using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryEntityWrappers;
     using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
     using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
     using RiaFilter = Ixtevo.RiaFramework.RiaFilter;
    
public class CustomizedViewTypeContextViewDataService : EntityViewDataServiceBase<CustomizedViewTypeContextViewData, 
    CustomizedViewTypeContext>
     {
        protected override void CopyFromEntity(RiaSession session, 
            CustomizedViewTypeContextViewData resultViewData, 
            Object parentEntity, 
            CustomizedViewTypeContext sourceEntity,
            Type entityType, int depth,
            IEnumerable<RiaFilter.Filter> filter)
        {
            if (sourceEntity != null && sourceEntity.ContextElement != null)
            {
                IElement contextElementContext = sourceEntity.ContextElement.GetElementContext();
                if(contextElementContext != null)
                {
                    resultViewData.ElementContextName = contextElementContext.Name;	
                }
            }
            
            if(sourceEntity != null)
            {
                resultViewData.Hierarchical = sourceEntity.Hierarchical;	
                resultViewData.IsSource = sourceEntity.IsSource;	
                // ElementPositionId is read back by CopyToEntity, where it decides between
                // keeping, swapping or clearing the position.
                if (sourceEntity.ElementPosition != null)
                {
                     resultViewData.ElementPositionId = session.GetEntityId(sourceEntity.ElementPosition);
                     resultViewData.Position = sourceEntity.ElementPosition.Position;	
                }
                if (sourceEntity.ContextElement != null)
                {
                     resultViewData.ContextElementId = session.GetEntityId(sourceEntity.ContextElement);	
                     resultViewData.ContextElementName = sourceEntity.ContextElement.Name;	
                     if (sourceEntity.ContextElement.StereoType != null)
                     {
                         resultViewData.StereoTypeId = session.GetEntityId(sourceEntity.ContextElement.StereoType);	
                         resultViewData.StereoTypeName = sourceEntity.ContextElement.StereoType.Name;	
                     }
                }
                if (sourceEntity.Owner != null)
                {
                     resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.Owner);
                }
            }
            else if(parentEntity != null)
            {
                resultViewData.OwnerEntityId = session.GetEntityId(parentEntity);
            }
        }
        /// <summary>
        /// The context element is always reloaded from ContextElementId, whether or not it changed.
        /// </summary>
        protected override void CopyToEntity(RiaSession session,
            CustomizedViewTypeContext targetEntity, 
            CustomizedViewTypeContextViewData sourceViewData)
        {
            targetEntity.Hierarchical = sourceViewData.Hierarchical;
            targetEntity.IsSource = sourceViewData.IsSource;
            targetEntity.ContextElement = session.QueryEntity<IElement>(sourceViewData.ContextElementId);
            // Here id is the current position's entity id, or null if the entity has no position.
            // It is compared below with the id the client sent.
            EntityId id = (targetEntity.ElementPosition == null) ? null : session.GetEntityId(targetEntity.ElementPosition);
            if (sourceViewData.ElementPositionId == null)
            {
                targetEntity.ElementPosition = null;
            }
            else if (!sourceViewData.ElementPositionId.EqualsIgnoreVersion(id))
            {
                targetEntity.ElementPosition = session.QueryEntity<ElementPosition>(sourceViewData.ElementPositionId);
            }
            else if (id == sourceViewData.ElementPositionId)
            {
                targetEntity.ElementPosition.Position = sourceViewData.Position;
                session.SaveOrUpdate(targetEntity.ElementPosition);
            }
            else
            {
                throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
            }
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// The parent must be a CustomizedViewType, an IElement, or a wrapper around one. For any
        /// other parent the overload returns null, and the property assignments below fail.
        /// </summary>
        protected override CustomizedViewTypeContext CreateEntity(RiaSession session, Object parentEntity, 
            CustomizedViewTypeContextViewData sourceViewData)
        {
            CustomizedViewTypeContext retVal = CreateEntity(session, parentEntity);
            // Set properties from the edit wrapper.
            retVal.Name = String.Empty;
            retVal.StereoType = session.GetGlobalStereoTypeByType(typeof(CustomizedViewTypeContext));
            // This links the context to the view type it was created under. With an IElement
            // parent, the overload does not set ParentCustomizedViewType.
            retVal.CustomizedViewType = retVal.ParentCustomizedViewType;
            
            retVal.ContextElement = session.QueryEntity<IElement>(sourceViewData.ContextElementId);

            // The lines below save retVal.ElementPosition and read its id, so they rely on
            // SetPosition leaving a position on the entity.
            retVal.SetPosition(sourceViewData.Position);
            
            session.SaveOrUpdate(retVal);
            session.SaveOrUpdate(retVal.ElementPosition);
            // Writing the new position id into the view data lets a later CopyToEntity match it
            // and update the position in place instead of reloading it.
            sourceViewData.ElementPositionId = session.GetEntityId(retVal.ElementPosition);
            return retVal;
        }
        
        /// <summary>
        /// Wrappers are unwrapped through GetInstance and retried, so nested wrappers are peeled
        /// until a CustomizedViewType or IElement is reached. A null parent fails both type tests
        /// and then throws on GetType.
        /// </summary>
        protected override CustomizedViewTypeContext CreateEntity(RiaSession session, Object parentEntity)
        {
            CustomizedViewTypeContext retVal = null;
            if (parentEntity is CustomizedViewType customizedViewType)
            {
                Ixtevo.Objectif.Components.EntityComponent.Entities.CustomizedViewType parent = customizedViewType;
                retVal = new Ixtevo.Objectif.Components.EntityComponent.Entities.CustomizedViewTypeContext();
                retVal.ParentCustomizedViewType = parent;
            }
            else if (parentEntity is IElement element)
            {
                Ixtevo.Objectif.Components.EntityComponent.Entities.IElement parent = element;
                retVal = new Ixtevo.Objectif.Components.EntityComponent.Entities.CustomizedViewTypeContext();
                retVal.Parent = parent;
            }
            else if(typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                retVal = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            // Returns null when the parent matches none of the handled types.
            return retVal;
        }
    }
}
