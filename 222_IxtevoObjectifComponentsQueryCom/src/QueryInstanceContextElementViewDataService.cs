/*
 * Maps QueryInstanceContextElement entities, which tie a query instance to an optional element, to
 * and from view data. Reading fills a display name for the context plus the id and name of the
 * element and the id of the owning query instance. Writing clears, replaces or renames the linked
 * element, guarded by an entity version check. Creation attaches a new context element to a
 * QueryInstance parent.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewDataServices
{
	
	public class QueryInstanceContextElementViewDataService: EntityViewDataServiceBase<QueryInstanceContextElementViewData, QueryInstanceContextElement> 
	{
		
		protected override void CopyFromEntity(RiaSession session, QueryInstanceContextElementViewData resultViewData, object parentEntity, QueryInstanceContextElement sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
		   
			// When an element is linked, the context name comes from that element's context. Only
			// when no element is linked, and only for the Command or CommandDefault execution
			// kinds, is it taken from the query instance's own element context. Other kinds leave
			// ContextName unset.
			if( null != sourceEntity )
                	{
                	   if (sourceEntity.Element != null)
                		{
                		  IElement element = sourceEntity.Element.GetElementContext();
                		  if (element != null)
                			resultViewData.ContextName = element.Name;
                		}	
                	   else if (   sourceEntity.QueryInstance.ExecutionKind == ExecutionKind.Command
                	            || sourceEntity.QueryInstance.ExecutionKind == ExecutionKind.CommandDefault 
                	         )
                	   { // NOT Element
                	       resultViewData.ContextName = sourceEntity.QueryInstance.GetElementContext().Name;					   
					   }
                	}
			
			if( null != sourceEntity )
			{
                		if (sourceEntity.Element != null)
                		{
                			resultViewData.ElementId = EntityService.GetEntityId(session, sourceEntity.Element);
                			resultViewData.ElementName = sourceEntity.Element.Name;
                		}
				
				if (sourceEntity.QueryInstance != null)
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.QueryInstance);
			}
			else if (parentEntity != null)
			{
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
		}
		
		protected override void CopyToEntity(RiaSession session, QueryInstanceContextElement targetEntity, QueryInstanceContextElementViewData sourceViewData)
		{
			// The id of the currently linked element is read first so that the view data id can be
			// compared with it. With no element linked it is null.
			EntityId targetElementEntityId = targetEntity.Element == null ? null : EntityService.GetEntityId(session, targetEntity.Element);

            // There are four outcomes. A null id unlinks the element. An id for a different
            // entity, ignoring version, loads and links that element. The same id that also
            // compares equal with == renames the linked element and saves it. The same entity at
            // another version throws an EntityVersionConflict and nothing is saved.
            if (sourceViewData.ElementId == null)
            {
                targetEntity.Element = null;
            }
            else if (!sourceViewData.ElementId.EqualsIgnoreVersion(targetElementEntityId))
			{
                targetEntity.Element = EntityService.QueryEntity<IElement>(session, sourceViewData.ElementId);
			}
			else if (targetElementEntityId == sourceViewData.ElementId)
			{
				targetEntity.Element.Name = sourceViewData.ElementName;
				session.SaveOrUpdate(targetEntity.Element);
			}
			else
			{
				throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
			}

			// Reached on every path except the version conflict.
			session.SaveOrUpdate(targetEntity);
		}
		
		/// <summary>
		/// Only a QueryInstance parent, given directly or inside a domain entity wrapper, yields a
		/// new entity, which is added to its context elements. Any other parent type returns null.
		/// </summary>
		protected override QueryInstanceContextElement CreateEntity(RiaSession session, object parentEntity)
		{
			QueryInstanceContextElement newEntity = null;

			if (parentEntity is QueryInstance)
			{
				QueryInstance owner = (QueryInstance)(parentEntity);
				newEntity = new QueryInstanceContextElement();
				owner.AddItemToContextElements(newEntity);
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				newEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}

			return newEntity;
		}
	}
}
