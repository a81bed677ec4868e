/*
 * Maps a connector relationship link to and from dialog data that nests the linked connector
 * relationship's own dialog data as SemanticElement. Reading builds that nested data one level
 * shallower. Writing clears the relationship, inserts a new one, or re-points to and updates an
 * existing one, and then saves the link. New links are attached either to an internal block
 * diagram or to an element parent.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{

	/// <summary>
	/// Provides a <see cref="ConnectorRelationshipLinkDialogData"/> for an <see cref="ConnectorRelationshipLink"/>.
	/// </summary>
	public class ConnectorRelationshipLinkDialogDataService : EntityViewDataServiceBase<ConnectorRelationshipLinkDialogData, ConnectorRelationshipLink>
	{
		/// <inheritdoc />
		protected override void CopyFromEntity(RiaSession session, ConnectorRelationshipLinkDialogData resultViewData, object parentEntity, ConnectorRelationshipLink sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// The nested dialog data is built one level shallower, clamped at zero: depth 3 gives
			// 2, and depth 0 stays 0.
			int childDepth = Math.Max(0, depth - 1);

			object owner = parentEntity;
			if (sourceEntity != null)
			{
				GrandChildCounts grandChildCounts = null;
				if (depth == 1)
				{
					var id = EntityService.GetEntityId(session, sourceEntity);
					// Counts are fetched only at depth 1 and are handed to the nested query. At
					// every other depth, null is passed instead.
					grandChildCounts = this.GetGrandChildCounts(session, id);
				}

				if (sourceEntity.ConnectorRelationship != null)
				{
					resultViewData.SemanticElement = ViewDataServiceFactory.QueryViewData<ConnectorRelationshipDialogData>(session, sourceEntity.ConnectorRelationship, childDepth, filter, grandChildCounts);
				}
				if (sourceEntity.InternalBlockDiagram != null)
				{
					// A link without a diagram leaves OwnerEntityId unchanged.
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.InternalBlockDiagram);
				}
			}
			else
			{
				if (parentEntity != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}

				// Here owner is still the original parent, so the blank relationship data is
				// initialised under the same parent as the link.
				resultViewData.SemanticElement = ViewDataServiceFactory.InitViewData<ConnectorRelationshipDialogData>(session, owner, childDepth, filter);
			}
		}

		/// <inheritdoc />
		protected override void CopyToEntity(RiaSession session, ConnectorRelationshipLink targetEntity, ConnectorRelationshipLinkDialogData sourceViewData)
		{
			// This will update the semantic relationship or create it if it did not exist (or this one is transient)
			if (sourceViewData.SemanticElement == null)
			{
				// Clearing the nested data detaches the relationship from this link. Nothing here
				// deletes the relationship itself.
				targetEntity.ConnectorRelationship = null;
			}
			else if (sourceViewData.SemanticElement.IsTransient)
			{
				// Create a new semantic connector relationship
				var newId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.SemanticElement);
				// InsertViewData returns the id of the new relationship, which is then loaded so
				// the link points to the persisted entity.
				targetEntity.ConnectorRelationship = EntityService.QueryEntity<ConnectorRelationship>(session, newId);
			}
			else
			{
				//Only update if there has been a change
				if (targetEntity.ConnectorRelationship == null || sourceViewData.SemanticElement.EntityId != EntityService.GetEntityId(session, targetEntity.ConnectorRelationship))
				{
					// The link is re-pointed only when it has no relationship or the id differs,
					// for example when another existing relationship was chosen. The nested data
					// is then updated in either case.
					targetEntity.ConnectorRelationship = EntityService.QueryEntity<ConnectorRelationship>(session, sourceViewData.SemanticElement.EntityId);
				}

				ViewDataServiceFactory.UpdateViewData(session, sourceViewData.SemanticElement);
			}

			session.SaveOrUpdate(targetEntity);
		}

		/// <inheritdoc />
		protected override ConnectorRelationshipLink CreateEntity(RiaSession session, object parentEntity)
		{
			ConnectorRelationshipLink newEntity = null;
			if (parentEntity is InternalBlockDiagram internalBlockDiagram)
			{
				newEntity = new ConnectorRelationshipLink(session);
				newEntity.InternalBlockDiagram = internalBlockDiagram;
			}
			else if (parentEntity is IElement element)
			{
				newEntity = new ConnectorRelationshipLink(session);
				newEntity.Instance.Parent = element;
			}
			else
			{
				if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
				{
					// Wrapped parents are unwrapped and retried. Any other parent gives null.
					newEntity = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
				}
			}
			return newEntity;
		}
	}
}
