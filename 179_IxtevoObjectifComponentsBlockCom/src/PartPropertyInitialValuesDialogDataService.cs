/*
 * Maps a BlockAggregation to the part-property initial values dialog data, which carries the
 * aggregation's InitialValueProperty list. Reading pulls the child properties through GetItems
 * with the filter and builds their view data with ViewDataServiceFactory. It also sets the owner
 * id from the parent block, or from the parent when there is no entity. Writing saves the
 * aggregation before syncing the owned list against the submitted view data. CreateEntity attaches
 * a new aggregation to a block or element parent and unwraps wrapper parents.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
	public class PartPropertyInitialValuesDialogDataService : EntityViewDataServiceBase<PartPropertyInitialValuesDialogData, BlockAggregation>
	{
		protected override void CopyFromEntity(
			RiaSession session,
			PartPropertyInitialValuesDialogData resultViewData,
			object parentEntity,
			BlockAggregation sourceEntity,
			Type entityType,
			int depth,
			IEnumerable<Filter> filter)
		{
			var depthRemainder = Math.Max(0, depth - 1);

			if (sourceEntity != null)
			{
				GrandChildCounts grandChildCounts = null;

				// Grandchild counts are queried only at depth 1; at any other depth null is passed
				// to the factory. For example, depth 1 queries the counts for this aggregation's
				// id, while depth 2 passes null.
				if (depth == 1)
				{
					// Calls the service with the root entity as a parentEntity.
					var sourceEntityId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = GetGrandChildCounts(session, sourceEntityId);
				}

				// Children are read through GetItems with the collection name and filter rather
				// than taken straight from the property.
				var sourceEntities0 = GetItems(session, sourceEntity.InitialValueProperties, "InitialValueProperties", filter);

				// The factory receives the same depth and filter together with the counts gathered
				// above.
				resultViewData.InitialValueProperties =
					ViewDataServiceFactory.QueryViewDataCollection<InitialValuesDialogInitialValuePropertyViewData>(session, sourceEntities0, depth, filter, grandChildCounts);

				// An aggregation with no parent block leaves OwnerEntityId unset.
				if (sourceEntity.ParentBlock != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentBlock);
				}
			}
			else
			{
				if (parentEntity != null)
				{
					var parentEntityId = EntityService.GetEntityId(session, parentEntity);
					resultViewData.OwnerEntityId = parentEntityId;
				}
			}
		}

		protected override void CopyToEntity(
			RiaSession session,
			BlockAggregation targetEntity,
			PartPropertyInitialValuesDialogData sourceViewData)
		{
			// Save the entity first to get the id for the other entities.
			session.SaveOrUpdate(targetEntity);

            // The saved aggregation is passed as owner, so the synced InitialValueProperties are
            // tied to it.
            ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.InitialValueProperties, sourceViewData.InitialValueProperties);
        }

		protected override BlockAggregation CreateEntity(RiaSession session, object parentEntity)
		{
            BlockAggregation result = null;
			if (parentEntity is Block)
			{
				var parentBlock = (Block)parentEntity;
				result = new BlockAggregation(session);
				result.ParentBlock = parentBlock;
			}
			else if (parentEntity is IElement)
			{
				var parentElement = (IElement)parentEntity;
				result = new BlockAggregation(session);
				result.Instance.Parent = parentElement;
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}

			return result;
		}
	}
}
