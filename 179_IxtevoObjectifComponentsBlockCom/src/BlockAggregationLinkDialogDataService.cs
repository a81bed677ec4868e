using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
	/// <summary>
	/// Maps a BlockAggregationLink to its dialog data, whose SemanticElement is the block
	/// aggregation the link shows.
	/// </summary>
	public class BlockAggregationLinkDialogDataService : EntityViewDataServiceBase<BlockAggregationLinkDialogData, BlockAggregationLink>
	{
		/// <summary>
		/// Read-From-DB strategy (first section)
		/// Copies the data from a BlockAggregationLink to a BlockAggregationLinkDialogData. 
		/// </summary>
		/// <param name="session">RiaSession to query dependent data and manage lazy collections</param>
		/// <param name="resultViewData">The BlockAggregationLinkDialogData which will be filled with the data</param>
		/// <param name="parentEntity">The parent Entity (used for initializing ViewData)</param>
		/// <param name="sourceEntity">The BlockAggregationLink this ViewData is to be initialized with</param>
		/// <param name="entityType">The Type of the source entity</param>
		/// <param name="depth">During WCF serialization, the depth indicates how deep (nested) you want to retrieve your entities. If (<code>depth == 0</code>), we use the typical primitive-copying strategy to copy data over. If (<code>depth &gt; 0</code>), we iterate thorugh the <see cref="ViewData" />s and query the content of dependent <see cref="ViewData" />s.</param>
		/// <param name="filter">[Optional filter parameter] The filter which is applied to the result ViewData's dependent ViewData. Use "null" if you don't want any filter to be applied.</param>
		protected override void CopyFromEntity(RiaSession session, BlockAggregationLinkDialogData resultViewData, object parentEntity, BlockAggregationLink sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// Nested dialog data is fetched one level shallower, never below zero.
			int depth2 = Math.Max(0, depth - 1);
			object parentParent = parentEntity;
			if (sourceEntity != null)
			{
				// Only at depth 1 are grandchild counts loaded; at other depths null is passed to
				// the nested query.
				GrandChildCounts grandChildCounts = null;
				if (depth == 1)
				{
					EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = base.GetGrandChildCounts(session, entityId);
				}
				// A link with no aggregation leaves SemanticElement as it was.
				if (sourceEntity.BlockAggregation != null)
				{
					resultViewData.SemanticElement = ViewDataServiceFactory.QueryViewData<BlockAggregationDialogData>(session, sourceEntity.BlockAggregation, depth2, filter, grandChildCounts);
				}
				// The block diagram is the only owner checked; a link without one gets no
				// OwnerEntityId.
				if (sourceEntity.BlockDiagram != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.BlockDiagram);
					return;
				}
			}
			else
			{
				if (parentEntity != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
				// A blank aggregation is initialised for a new link, using the same parent as the
				// link itself.
				resultViewData.SemanticElement = ViewDataServiceFactory.InitViewData<BlockAggregationDialogData>(session, parentParent, depth2, filter);
			}
		}

		/// <summary>
		/// Write-To-DB strategy
		/// Copies the data from a BlockAggregationLinkDialogData to a BlockAggregationLink.
		/// Create entity in DB if it is transient.
		/// </summary>
		/// <param name="session">RiaSession to query dependent data and manage lazy collections</param>
		/// <param name="targetEntity">The BlockAggregationLink which will be filled with the data</param>
		/// <param name="sourceViewData">The BlockAggregationLinkDialogData the entity is to be initialized with</param>
		protected override void CopyToEntity(RiaSession session, BlockAggregationLink targetEntity, BlockAggregationLinkDialogData sourceViewData)
		{
			// Null clears the link, a transient element is inserted and then linked by its new id,
			// and an existing one is relinked only if its id differs and is always updated.
			if (sourceViewData.SemanticElement == null)
			{
				targetEntity.BlockAggregation = null;
			}
			else if (sourceViewData.SemanticElement.IsTransient)
			{
				EntityId entityId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.SemanticElement);
				targetEntity.BlockAggregation = EntityService.QueryEntity<BlockAggregation>(session, entityId);
			}
			else
			{
				if (targetEntity.BlockAggregation == null || sourceViewData.SemanticElement.EntityId != EntityService.GetEntityId(session, targetEntity.BlockAggregation))
				{
					targetEntity.BlockAggregation = EntityService.QueryEntity<BlockAggregation>(session, sourceViewData.SemanticElement.EntityId);
				}
				ViewDataServiceFactory.UpdateViewData(session, sourceViewData.SemanticElement);
			}
			// Saved after the aggregation is resolved, so the link never points at an unsaved
			// aggregation.
			session.SaveOrUpdate(targetEntity);
		}

		/// <summary>
		/// A list of other ViewDataServices may control the creation process by overwriting this method
		/// </summary>
		/// <summary>
		/// create a new BlockAggregationLink instance for the given (optional) parent
		/// </summary>
		protected override BlockAggregationLink CreateEntity(RiaSession session, object parentEntity)
		{
			// Parents are tried as BlockDiagram, then IElement, then a wrapper; anything else
			// gives null.
			if (parentEntity is BlockDiagram)
			{
				BlockDiagram blockDiagram = (BlockDiagram)parentEntity;
				BlockAggregationLink blockAggregationLink = new BlockAggregationLink(session);
				blockAggregationLink.BlockDiagram = blockDiagram;
				return blockAggregationLink;
			}
			if (parentEntity is IElement)
			{
				IElement parent = (IElement)parentEntity;
				BlockAggregationLink blockAggregationLink2 = new BlockAggregationLink(session);
				blockAggregationLink2.Instance.Parent = parent;
				return blockAggregationLink2;
			}
			// A null parent throws here, because GetType is called on it.
			if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				// Recurses into this method with the unwrapped instance, so it goes through the
				// same type checks again.
				return CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return null;
		}
	}
}
