/*
 * Maps an IElement into LocatedSessionInfoContextElementInfoData, writes the name back, and
 * creates new elements under a parent. Reading copies the name and the owner's id. With no source
 * entity, the parent's id stands in as the owner, so a view for an element not yet created still
 * records where it belongs. CreateEntity attaches the new element to its parent's owned elements
 * and unwraps IDomainEntityWrapper parents first.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
	public class LocatedSessionInfoContextElementInfoDataService : EntityViewDataServiceBase<LocatedSessionInfoContextElementInfoData, IElement>
	{
		protected override void CopyFromEntity(RiaSession session, LocatedSessionInfoContextElementInfoData resultViewData, object parentEntity, IElement sourceEntity, Type entityType, int depth, System.Collections.Generic.IEnumerable<Filter> filter)
		{
			System.Collections.Generic.IEnumerable<IElement> sourceCollection = new System.Collections.Generic.List<IElement>();
			if (sourceEntity != null)
			{
				if (depth == 1)
				{
					GetGrandChildCounts(session, EntityService.GetEntityId(session, sourceEntity));
				}
				resultViewData.Name = sourceEntity.Name;
				if (sourceEntity.Owner != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
				}
			}
			else if (parentEntity != null)
			{
				// Without a source entity, the id of the parent passed in is used as the owner id.
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
			// PossibleAlternatives is queried from the empty list built at the start, in every
			// branch.
			resultViewData.PossibleAlternatives = ViewDataServiceFactory.QueryViewDataCollection<LocatedSessionInfoContextElementInfoItemData>(session, sourceCollection, depth, filter);
		}

		protected override void CopyToEntity(RiaSession session, IElement targetEntity, LocatedSessionInfoContextElementInfoData sourceViewData)
		{
			targetEntity.Name = sourceViewData.Name;
			// The name is assigned before SaveOrUpdate, so the persisted state includes it.
			session.SaveOrUpdate(targetEntity);
		}

		protected override IElement CreateEntity(RiaSession session, object parentEntity)
		{
			IElement result = null;
			if (parentEntity is IElement)
			{
				IElement element = (IElement)parentEntity;
				result = new IElement();
				element.AddItemToOwnedElements(result);
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				// A wrapper is unwrapped and the method recurses on the wrapped instance. A parent
				// that is neither an element nor a wrapper leaves the result null.
				result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return result;
		}
	}
}
