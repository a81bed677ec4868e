/*
 * Maps an IElement to a SimpleElementViewData that holds only its name and owner id. It writes the
 * name back on save and creates new elements under an owning element. When no source entity
 * exists, the parent's id is used as the owner.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
	public class SimpleElementViewDataService : EntityViewDataServiceBase<SimpleElementViewData, IElement>
	{
		protected override void CopyFromEntity(RiaSession session, SimpleElementViewData resultViewData, object parentEntity, IElement sourceEntity, Type entityType, int depth, System.Collections.Generic.IEnumerable<Filter> filter)
		{
			if (sourceEntity != null)
			{
				resultViewData.Name = sourceEntity.Name;
				if (sourceEntity.Owner != null)
				{
					// An element without an owner leaves OwnerEntityId unset.
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
				}
			}
			else if (parentEntity != null)
			{
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
		}

		protected override void CopyToEntity(RiaSession session, IElement targetEntity, SimpleElementViewData sourceViewData)
		{
			targetEntity.Name = sourceViewData.Name;
			// The name is copied first so that SaveOrUpdate persists it.
			session.SaveOrUpdate(targetEntity);
		}

		protected override IElement CreateEntity(RiaSession session, object parentEntity)
		{
			IElement result = null;
			if (parentEntity is IElement)
			{
				IElement element = (IElement)parentEntity;
				result = new IElement();
				// The new element becomes reachable through its parent's owned elements.
				element.AddItemToOwnedElements(result);
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				// Wrapped parents are unwrapped and handled recursively. Any other parent type
				// yields null.
				result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return result;
		}
	}
}
