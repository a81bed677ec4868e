/*
 * Converts item flow relationship links to and from ItemFlowLinkViewData, reads their revisions,
 * and creates new links under a diagram or element parent. Reading copies the link's label
 * visibility, positions, anchors, waypoints and join kind. It also turns source, target and
 * stereotype into entity ids and hands the nested semantic relationship and the edge label to
 * ViewDataServiceFactory. Writing reverses the copy, looks referenced entities up again by id, and
 * inserts or updates the nested relationship before the link is saved. No state is kept between
 * calls; everything goes through the session passed in.
 */
#region

using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaServices;

#endregion

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
	#region Using-Directives
	using System.Linq;
	using Ixtevo.RiaFramework.RiaFilter;
	using Ixtevo.RiaFramework.RiaViewData;
	using Ixtevo.RiaFramework.RiaServiceInterface;
	using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
	using Ixtevo.Objectif.Components.EntityComponent.Entities;
	using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
	using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions;
	using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
	#endregion


	public class ItemFlowLinkViewDataService : EntityAndRevisionViewDataServiceBase<ItemFlowLinkViewData, ItemFlowRelationshipLink, ItemFlowRelationshipLinkRevision>
	{
		/// <summary>
		/// Fills resultViewData from an existing link. When sourceEntity is null, it instead
		/// prepares view data for a new link owned by parentEntity. The nested relationship gets
		/// one level less depth than this call.
		/// </summary>
		protected override void CopyFromEntity(RiaSession session, ItemFlowLinkViewData resultViewData, Object parentEntity, ItemFlowRelationshipLink sourceEntity, Type entityType, Int32 depth, IEnumerable<Filter> filter)
		{
			// Clamped so that children never get a negative depth: depth 3 gives 2, and depth 1
			// and depth 0 both give 0.
			Int32 childDepth = Math.Max(0, depth - 1);
			object usedParentEntity = parentEntity;
			if(sourceEntity == null)
				resultViewData.StereoTypeId = EntityService.GetEntityId(session, (session.GetGlobalStereoTypeByName("ItemFlowRelationshipLink")));
			if(sourceEntity != null)
			{
				resultViewData.IsEdgeLabelVisible = sourceEntity.Instance.IsEdgeLabelVisible;
				resultViewData.IsSourceLabelVisible = sourceEntity.Instance.IsSourceLabelVisible;
				resultViewData.IsTargetLabelVisible = sourceEntity.Instance.IsTargetLabelVisible;
				resultViewData.WaypointsAsString = sourceEntity.Instance.WaypointsAsString;
				resultViewData.EdgeLabelX = sourceEntity.Instance.EdgeLabelX;
				resultViewData.EdgeLabelY = sourceEntity.Instance.EdgeLabelY;
				resultViewData.SourceLabelX = sourceEntity.Instance.SourceLabelX;
				resultViewData.SourceLabelY = sourceEntity.Instance.SourceLabelY;
				resultViewData.TargetLabelX = sourceEntity.Instance.TargetLabelX;
				resultViewData.TargetLabelY = sourceEntity.Instance.TargetLabelY;
				resultViewData.SourceLabelAnchor = sourceEntity.Instance.SourceLabelAnchor;
				resultViewData.TargetLabelAnchor = sourceEntity.Instance.TargetLabelAnchor;
				resultViewData.EdgeLabelAnchor = sourceEntity.Instance.EdgeLabelAnchor;
				resultViewData.CurrentEdgeJoinKind = sourceEntity.Instance.CurrentEdgeJoinKind;
				// A missing end leaves the matching node id as it was, so a half-connected link
				// still produces view data.
				if(sourceEntity.Instance.Target != null)
					resultViewData.TargetNodeId = EntityService.GetEntityId(session, sourceEntity.Instance.Target);
				if(sourceEntity.Instance.Source != null)
					resultViewData.SourceNodeId = EntityService.GetEntityId(session, sourceEntity.Instance.Source);
				if(sourceEntity.Instance.StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
				}
				GrandChildCounts grandChildCounts = null;
				// At depth 1 the nested relationship is queried with childDepth 0, so the
				// grandchild counts for this link's own id are fetched and passed with it. At any
				// other depth null is passed.
				if(depth == 1)
				{
					EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = GetGrandChildCounts(session, entityId);
				}
				if(sourceEntity.ItemFlowRelationship != null)
					resultViewData.ItemFlowRelationship = ViewDataServiceFactory.QueryViewData<ItemFlowLinkSemanticViewData>(session, sourceEntity.ItemFlowRelationship, childDepth, filter, grandChildCounts);
				// The edge label is built from the link's instance at this call's depth, not
				// childDepth. It is queried even when there is no nested relationship.
				resultViewData.LinkEdgeLabelView = ViewDataServiceFactory.QueryViewData<Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas.LinkEdgeLabelViewData>(session, sourceEntity.Instance, entityType, depth, filter);
				// BlockDiagram wins when both owners are set; when neither is set, OwnerEntityId
				// is not touched.
				if(sourceEntity.BlockDiagram != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.BlockDiagram);
				}
				else if(sourceEntity.InternalBlockDiagram != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.InternalBlockDiagram);
				}
			}
			else
			{
				// For a new link the owner is the given parent, and both nested view datas are
				// initialised from that parent rather than queried.
				if(parentEntity != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
				resultViewData.ItemFlowRelationship = ViewDataServiceFactory.InitViewData<ItemFlowLinkSemanticViewData>(session, usedParentEntity, childDepth, filter);
				resultViewData.LinkEdgeLabelView = ViewDataServiceFactory.InitViewData<Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas.LinkEdgeLabelViewData>(session, parentEntity, entityType, depth, filter);
			}
		}
		/// <summary>
		/// Does the same copy as CopyFromEntity but from a revision. It sets no owner id, and when
		/// the revision is null resultViewData is left exactly as given.
		/// </summary>
		protected override void CopyFromEntityRevision(RiaSession session, ItemFlowLinkViewData resultViewData, object parentEntity, ItemFlowRelationshipLinkRevision sourceEntity, int depth, IEnumerable<Filter> filter)
		{
			Int32 childDepth = Math.Max(0, depth - 1);
			if(sourceEntity != null)
			{
				resultViewData.IsEdgeLabelVisible = sourceEntity.Instance.IsEdgeLabelVisible;
				resultViewData.IsSourceLabelVisible = sourceEntity.Instance.IsSourceLabelVisible;
				resultViewData.IsTargetLabelVisible = sourceEntity.Instance.IsTargetLabelVisible;
				resultViewData.WaypointsAsString = sourceEntity.Instance.WaypointsAsString;
				resultViewData.EdgeLabelX = sourceEntity.Instance.EdgeLabelX;
				resultViewData.EdgeLabelY = sourceEntity.Instance.EdgeLabelY;
				resultViewData.SourceLabelX = sourceEntity.Instance.SourceLabelX;
				resultViewData.SourceLabelY = sourceEntity.Instance.SourceLabelY;
				resultViewData.TargetLabelX = sourceEntity.Instance.TargetLabelX;
				resultViewData.TargetLabelY = sourceEntity.Instance.TargetLabelY;
				resultViewData.SourceLabelAnchor = sourceEntity.Instance.SourceLabelAnchor;
				resultViewData.TargetLabelAnchor = sourceEntity.Instance.TargetLabelAnchor;
				resultViewData.EdgeLabelAnchor = sourceEntity.Instance.EdgeLabelAnchor;
				resultViewData.CurrentEdgeJoinKind = sourceEntity.Instance.CurrentEdgeJoinKind;
				if(sourceEntity.Instance.Target != null)
					resultViewData.TargetNodeId = EntityService.GetEntityId(session, sourceEntity.Instance.Target);
				if(sourceEntity.Instance.Source != null)
					resultViewData.SourceNodeId = EntityService.GetEntityId(session, sourceEntity.Instance.Source);
				if(sourceEntity.Instance.StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
				}
				GrandChildCounts grandChildCounts = null;
				if(depth == 1)
				{
					EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = GetGrandChildCounts(session, entityId);
				}
				if(sourceEntity.ItemFlowRelationship != null)
				{
					resultViewData.ItemFlowRelationship = ViewDataServiceFactory.QueryViewData<ItemFlowLinkSemanticViewData>(session, sourceEntity.ItemFlowRelationship, childDepth, filter, grandChildCounts);
				}
				// Unlike the entity path, this call passes no entityType.
				resultViewData.LinkEdgeLabelView = ViewDataServiceFactory.QueryViewData<Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas.LinkEdgeLabelViewData>(session, sourceEntity.Instance, depth, filter);
			}
		}
		/// <summary>
		/// Writes view data back onto the link and saves it. Every copied field overwrites the
		/// entity, so the view data must carry full values, not only the changed ones.
		/// </summary>
		protected override void CopyToEntity(RiaSession session, ItemFlowRelationshipLink targetEntity, ItemFlowLinkViewData sourceViewData)
		{
			// The default is written into the incoming view data itself, so the caller sees the
			// stereotype id afterwards; the stereotype lookup further down then resolves it.
			if(sourceViewData.StereoTypeId == null)
				sourceViewData.StereoTypeId = EntityService.GetEntityId(session, (session.GetGlobalStereoTypeByType(typeof(ItemFlowRelationshipLink))));
			// The link's own name is always overwritten here, whatever the view data holds.
			targetEntity.Name = "";
			targetEntity.Instance.IsEdgeLabelVisible = sourceViewData.IsEdgeLabelVisible;
			targetEntity.Instance.IsSourceLabelVisible = sourceViewData.IsSourceLabelVisible;
			targetEntity.Instance.IsTargetLabelVisible = sourceViewData.IsTargetLabelVisible;
			targetEntity.Instance.WaypointsAsString = sourceViewData.WaypointsAsString;
			targetEntity.Instance.EdgeLabelX = sourceViewData.EdgeLabelX;
			targetEntity.Instance.EdgeLabelY = sourceViewData.EdgeLabelY;
			targetEntity.Instance.SourceLabelX = sourceViewData.SourceLabelX;
			targetEntity.Instance.SourceLabelY = sourceViewData.SourceLabelY;
			targetEntity.Instance.TargetLabelX = sourceViewData.TargetLabelX;
			targetEntity.Instance.TargetLabelY = sourceViewData.TargetLabelY;
			targetEntity.Instance.SourceLabelAnchor = sourceViewData.SourceLabelAnchor;
			targetEntity.Instance.TargetLabelAnchor = sourceViewData.TargetLabelAnchor;
			targetEntity.Instance.EdgeLabelAnchor = sourceViewData.EdgeLabelAnchor;
			targetEntity.Instance.CurrentEdgeJoinKind = sourceViewData.CurrentEdgeJoinKind;
			// Both ends and the stereotype are looked up by id on every save, so the ids in the
			// view data decide these references even if the entity already held other objects.
			targetEntity.Instance.Source = EntityService.QueryEntity<IDiagramElement>(session, sourceViewData.SourceNodeId);
			targetEntity.Instance.Target = EntityService.QueryEntity<IDiagramElement>(session, sourceViewData.TargetNodeId);
			targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
			// A null nested view data detaches the relationship. A transient one is inserted first
			// and then attached by the returned id. An existing one is attached only when the ids
			// differ and is then updated in place.
			if(sourceViewData.ItemFlowRelationship == null)
			{
				targetEntity.ItemFlowRelationship = null;
			}
			else if(sourceViewData.ItemFlowRelationship.IsTransient)
			{
				var entityId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.ItemFlowRelationship);
				targetEntity.ItemFlowRelationship = EntityService.QueryEntity<ItemFlowRelationship>(session, entityId);
			}
			else
			{
				// Update the entity if it was not already fetched correctly.
				if(targetEntity.ItemFlowRelationship == null || sourceViewData.ItemFlowRelationship.EntityId != EntityService.GetEntityId(session, targetEntity.ItemFlowRelationship))
				{
					targetEntity.ItemFlowRelationship = EntityService.QueryEntity<ItemFlowRelationship>(session, sourceViewData.ItemFlowRelationship.EntityId);
				}
				ViewDataServiceFactory.UpdateViewData(session, sourceViewData.ItemFlowRelationship);
			}
			session.SaveOrUpdate(targetEntity);
		}
		/// <summary>
		/// Builds a new link under parentEntity: a BlockDiagram or InternalBlockDiagram becomes the
		/// owner, and any other IElement becomes the instance parent. The tests run in this order,
		/// so the first match wins. parentEntity must not be null, since GetType is called on it
		/// when no earlier test matches; an unmatched type returns null.
		/// </summary>
		protected override ItemFlowRelationshipLink CreateEntity(RiaSession session, object parentEntity)
		{
			ItemFlowRelationshipLink entity = null;
			if(parentEntity is BlockDiagram)
			{
				var blockDiagram = (BlockDiagram)parentEntity;
				entity = new ItemFlowRelationshipLink(session);
				entity.BlockDiagram = blockDiagram;
			}
			else if(parentEntity is InternalBlockDiagram)
			{
				var internalBlockDiagram = (InternalBlockDiagram)parentEntity;
				entity = new ItemFlowRelationshipLink(session);
				entity.InternalBlockDiagram = internalBlockDiagram;
			}
			else if(parentEntity is IElement)
			{
				var element = (IElement)parentEntity;
				entity = new ItemFlowRelationshipLink(session);
				entity.Instance.Parent = element;
			}
			else if(typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				// A wrapper is unwrapped and creation is tried again in this method with the
				// wrapped instance as parent.
				entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return entity;
		}
	}
}
