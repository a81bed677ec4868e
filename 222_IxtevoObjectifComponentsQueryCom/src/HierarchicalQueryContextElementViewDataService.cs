/*
 * Maps HierarchicalQueryContextElement entities to and from their view data for the Ria view-data
 * framework. Reading fills the referenced element's id and name and the owning query's id, or only
 * the parent's id when there is no entity yet. Writing resolves the element reference from the
 * client's id, can rename the already-referenced element, and then saves the context element.
 * Creation attaches a new instance to a HierarchicalQuery, unwrapping domain-entity wrappers
 * first.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using System;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewDataServices
{
    /// <summary>
    /// This class is the ViewData service for the HierarchicalQueryContextElementViewData viewdata type.    
    /// </summary>
    public class HierarchicalQueryContextElementViewDataService : EntityViewDataServiceBase<HierarchicalQueryContextElementViewData, HierarchicalQueryContextElement>
    {
    

        /// <summary>
        /// With no source entity, as for a new row, the view data only learns its owner from
        /// parentEntity; when both are null nothing is set.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, HierarchicalQueryContextElementViewData resultViewData, object parentEntity, HierarchicalQueryContextElement sourceEntity, Type entityType, int depth, System.Collections.Generic.IEnumerable<RiaFramework.RiaFilter.Filter> filter)
        {
            if (sourceEntity != null)
            {
                // The element's id and name are read together, so the client can show the name and
                // send back a renamed value for the same id.
                if (sourceEntity.ContextElement != null)
                {
                    resultViewData.ContextElementId = EntityService.GetEntityId(session, sourceEntity.ContextElement);
                    resultViewData.ContextElementName = sourceEntity.ContextElement.Name;                    
                }
                if (sourceEntity.HierarchicalQuery != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.HierarchicalQuery);
            }
            else if(parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }
        
        protected override void CopyToEntity(RiaSession session, HierarchicalQueryContextElement targetEntity, HierarchicalQueryContextElementViewData sourceViewData)
        {
            // Null here means the entity has no element yet; the comparisons below use this id as
            // it was before any change.
            EntityId originalContextElement = (targetEntity.ContextElement == null) ? null : EntityService.GetEntityId(session, targetEntity.ContextElement);

            // Four outcomes, in order: a null id clears the reference; an id naming a different
            // element (version ignored) loads and assigns that element; an id equal by == keeps
            // the element and writes the client's name onto it; an id for the same element that is
            // not equal by == raises MultiUserException with EntityVersionConflict, and nothing
            // below runs.
            if (sourceViewData.ContextElementId == null)
                targetEntity.ContextElement = null;
            else if(!sourceViewData.ContextElementId.EqualsIgnoreVersion(originalContextElement))
                targetEntity.ContextElement = EntityService.QueryEntity<IElement>(session, sourceViewData.ContextElementId);
            else if(originalContextElement == sourceViewData.ContextElementId)
            {
                // the name of the referenced element coming from client may have changed, it has to be saved too
                targetEntity.ContextElement.Name = sourceViewData.ContextElementName;
                session.SaveOrUpdate(targetEntity.ContextElement);
            }
            else
                throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);

            // Runs in every case that does not throw, including when the reference was just
            // cleared.
            session.SaveOrUpdate(targetEntity);
        }
 
        /// <summary>
        /// Returns null when the parent is neither a HierarchicalQuery nor a wrapper, so callers
        /// must handle a missing result.
        /// </summary>
        protected override HierarchicalQueryContextElement CreateEntity(RiaSession session, object parentEntity)
        {
            HierarchicalQueryContextElement result = null;

            if (parentEntity is HierarchicalQuery query)
            {
                result = new HierarchicalQueryContextElement();
                query.AddItemToContextElements(result);
            }
            else if (typeof(RiaFramework.RiaServices.IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // Recurses on the wrapped instance; for example, a wrapper around a
                // HierarchicalQuery ends in the first branch and the new element is added to that
                // query.
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return result;
        }
    }
}
