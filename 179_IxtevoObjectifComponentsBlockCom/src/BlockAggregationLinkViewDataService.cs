/*
 * Converts block aggregation links between their stored entity wrappers or revisions and the view
 * data used by diagram clients. CopyFromEntity reads a live link into view data. When no entity is
 * given, it instead prepares blank view data with the global BlockAggregationLink stereotype, the
 * parent as owner and initialised child views. CopyFromEntityRevision does the same read from a
 * revision. CopyToEntity writes view data back: it resolves node and stereotype ids to entities
 * and inserts or updates the nested aggregation view data before saving the link. CreateEntity
 * builds a new link attached to a block diagram or element parent.
 */
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using RiaViewData = Ixtevo.RiaFramework.RiaViewData;
using BlockComponent_EntityWrappers = Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using BlockComponent_EntityWrappersRevisions = Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions;
using BlockComponent_ViewDatas = Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using EntityComponent_Entities = Ixtevo.Objectif.Components.EntityComponent.Entities;
using EntityComponent_EntityRevisions = Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
	/// <summary>
	/// Binds the view data type to the link wrapper and its revision wrapper through the generic
	/// base class, whose overridden hooks follow.
	/// </summary>
	public class BlockAggregationLinkViewDataService : EntityAndRevisionViewDataServiceBase<BlockComponent_ViewDatas.BlockAggregationLinkViewData, BlockComponent_EntityWrappers.BlockAggregationLink, BlockComponent_EntityWrappersRevisions.BlockAggregationLinkRevision>
	{

		#region fill in view data from entity

		/// <summary>
		///   <para>Copies values from entity to view data.</para>
		/// </summary>
		/// <param name="session">Instantiated Server Session.</param>
		/// <param name="resultViewData">Destination ViewData.</param>
		/// <param name="parentEntity">Parent Entity (for attribute copying from parent to view data).</param>
		/// <param name="sourceEntity">Source Entity.</param>
		/// <param name="depth">Desired Grandchildren Depth.</param>
		/// <param name="filter">Desired Filtered Attributes.</param>
		protected override void CopyFromEntity(RiaSession session, BlockComponent_ViewDatas.BlockAggregationLinkViewData resultViewData, object parentEntity, BlockComponent_EntityWrappers.BlockAggregationLink sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// Example: depth 2 queries the nested aggregation at depth 1, while depth 0 yields 0
			// rather than -1. The label views below keep the full depth.
			int childDepth = Math.Max(0, depth - 1); // decrease depth, but not below 0
			// Alias of parentEntity, read only when initialising the aggregation view data for a
			// new link.
			object parent = parentEntity;
			// No entity means blank view data for a new link, so it starts with the global
			// BlockAggregationLink stereotype id. For an existing link the stereotype comes from
			// the entity instead.
			if (sourceEntity == null)
				resultViewData.StereoTypeId = EntityService.GetEntityId(session, session.GetGlobalStereoTypeByName("BlockAggregationLink"));
			if (sourceEntity != null)
			{
				GrandChildCounts grandChildCounts = null;
				// Grandchild counts are fetched only at depth 1, keyed by this link's entity id,
				// and handed to the aggregation query, which then runs at child depth 0. At any
				// other depth null is passed.
				if (depth == 1)
				{
					RiaViewData.EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = this.GetGrandChildCounts(session, entityId);
				}

				// Layout values are copied field for field, and the same list appears in
				// CopyToEntity and CopyFromEntityRevision, so a new attribute must be added to all
				// three.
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
				// References become entity ids. A missing source or target node leaves that id as
				// the view data already had it.
				if (sourceEntity.SourceNode != null)
					resultViewData.SourceNodeId = EntityService.GetEntityId(session, sourceEntity.SourceNode);
				if (sourceEntity.Instance.StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
				}
				if (sourceEntity.TargetNode != null)
					resultViewData.TargetNodeId = EntityService.GetEntityId(session, sourceEntity.TargetNode);
				// Without an aggregation the BlockAggregation property is simply not assigned.
				if (sourceEntity.BlockAggregation != null)
					resultViewData.BlockAggregation = ViewDataServiceFactory.QueryViewData<BlockComponent_ViewDatas.BlockAggregationLinkSemanticViewData>(session, sourceEntity.BlockAggregation, childDepth, filter, grandChildCounts);
				// All three label views are read from the same link instance, with entityType and
				// the undecreased depth, not from separate entities.
				resultViewData.LinkTargetLabelView = ViewDataServiceFactory.QueryViewData<LinkTargetLabelViewData>(session, sourceEntity.Instance, entityType, depth, filter);
				resultViewData.LinkSourceLabelView = ViewDataServiceFactory.QueryViewData<LinkSourceLabelViewData>(session, sourceEntity.Instance, entityType, depth, filter);
				resultViewData.LinkEdgeLabelView = ViewDataServiceFactory.QueryViewData<LinkEdgeLabelViewData>(session, sourceEntity.Instance, entityType, depth, filter);
				// Only a link with a BlockDiagram gets an owner id here; any other link keeps
				// OwnerEntityId unset.
				if (sourceEntity.BlockDiagram != null)
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.BlockDiagram);
			}
			else
			{
				// New link: the parent becomes the owner, and each child view is initialised
				// against the parent since there is no entity to query.
				if (parentEntity != null)
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				resultViewData.BlockAggregation = ViewDataServiceFactory.InitViewData<BlockComponent_ViewDatas.BlockAggregationLinkSemanticViewData>(session, parent, childDepth, filter);
				resultViewData.LinkTargetLabelView = ViewDataServiceFactory.InitViewData<LinkTargetLabelViewData>(session, parentEntity, entityType, depth, filter);
				resultViewData.LinkSourceLabelView = ViewDataServiceFactory.InitViewData<LinkSourceLabelViewData>(session, parentEntity, entityType, depth, filter);
				resultViewData.LinkEdgeLabelView = ViewDataServiceFactory.InitViewData<LinkEdgeLabelViewData>(session, parentEntity, entityType, depth, filter);
			}
		}

		#endregion fill in view data from entity

		#region fill in entity from view data

		/// <summary>
		/// <para>Copies values from view data to entity.</para>
		/// </summary>
		/// <param name="session">Instantiated Server Session.</param>
		/// <param name="targetEntity">Target Entity.</param>
		/// <param name="sourceViewData">Source ViewData.</param>
		protected override void CopyToEntity(RiaSession session, BlockComponent_EntityWrappers.BlockAggregationLink targetEntity, BlockComponent_ViewDatas.BlockAggregationLinkViewData sourceViewData)
		{
			// A missing stereotype id is filled in on the incoming view data itself, so the
			// stereotype lookup below has an id to resolve and the caller's object is changed as
			// well.
			if (sourceViewData.StereoTypeId == null)
				sourceViewData.StereoTypeId = EntityService.GetEntityId(session, session.GetGlobalStereoTypeByName("BlockAggregationLink"));
			// The link's name is cleared on every save; nothing from the view data sets it.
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
			// Nodes and stereotype are reassigned on every save from the ids in the view data,
			// replacing whatever the link referenced before.
			targetEntity.TargetNode = EntityService.QueryEntity<BlockComponent_EntityWrappers.BlockNode>(session, sourceViewData.TargetNodeId);
			targetEntity.SourceNode = EntityService.QueryEntity<BlockComponent_EntityWrappers.BlockNode>(session, sourceViewData.SourceNodeId);
			targetEntity.Instance.StereoType = EntityService.QueryEntity<EntityComponent_Entities.IStereoType>(session, sourceViewData.StereoTypeId);
			// Three cases for the nested aggregation: null detaches it; transient view data is
			// inserted first and the link then points at the newly created entity; persisted view
			// data is re-bound only if its id differs, then updated.
			if (sourceViewData.BlockAggregation == null)
				targetEntity.BlockAggregation = null;
			else if (sourceViewData.BlockAggregation.IsTransient)
			{
				var entityId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.BlockAggregation);
				targetEntity.BlockAggregation = EntityService.QueryEntity<BlockComponent_EntityWrappers.BlockAggregation>(session, entityId);
			}
			else
			{
				// Example: if the link holds aggregation A and the view data carries B's id, the
				// link is re-pointed to B and B's edits are written. If it carries A's id, only
				// A's update runs.
				if (targetEntity.BlockAggregation == null || sourceViewData.BlockAggregation.EntityId != EntityService.GetEntityId(session, targetEntity.BlockAggregation))
					targetEntity.BlockAggregation = EntityService.QueryEntity<BlockComponent_EntityWrappers.BlockAggregation>(session, sourceViewData.BlockAggregation.EntityId);
				ViewDataServiceFactory.UpdateViewData(session, sourceViewData.BlockAggregation);
			}
			// Saved last, once every reference, including a freshly inserted aggregation, is in
			// place.
			session.SaveOrUpdate(targetEntity);
		}

		#endregion fill in entity from view data

		#region create new entity

		/// <summary>
		/// Attaches a new link to its parent. A block diagram sets BlockDiagram, an element sets
		/// the instance's Parent, and a domain wrapper is unwrapped so the call repeats on its
		/// instance.
		/// </summary>
		protected override BlockComponent_EntityWrappers.BlockAggregationLink CreateEntity(RiaSession session, object parentEntity)
		{
			BlockComponent_EntityWrappers.BlockAggregationLink entity = null;

			if (parentEntity is BlockComponent_EntityWrappers.BlockDiagram)
			{
				var diagram = (BlockComponent_EntityWrappers.BlockDiagram)parentEntity;
				entity = new BlockComponent_EntityWrappers.BlockAggregationLink(session);
				entity.BlockDiagram = diagram;
			}
			else if (parentEntity is EntityComponent_Entities.IElement)
			{ // examples: Actor, UseCase
				var element = (EntityComponent_Entities.IElement)parentEntity;
				entity = new BlockComponent_EntityWrappers.BlockAggregationLink(session);
				entity.Instance.Parent = element; // ONLY ALLOWED WHEN CREATING A NEW ENTITY!	
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
				// examples: ActorWrapper, UserCaseWrapper
				entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			// Null when the parent is neither a diagram nor an element, nor a wrapper whose
			// instance leads to one of these.
			return entity;
		}

		#endregion create new entity

		#region copy view data from revision

		/// <summary>
		/// Reads a revision the same way CopyFromEntity reads a live link, but with no branch for a
		/// missing entity, no default stereotype and no owner id. A null revision leaves the view
		/// data unchanged.
		/// </summary>
		protected override void CopyFromEntityRevision(RiaSession session, BlockComponent_ViewDatas.BlockAggregationLinkViewData resultViewData, object parentEntity, BlockComponent_EntityWrappersRevisions.BlockAggregationLinkRevision sourceEntity, int depth, IEnumerable<Filter> filter)
		{
			int childDepth = Math.Max(0, depth - 1); // decrease depth, but not below 0
			if (sourceEntity != null)
			{
				GrandChildCounts grandChildCounts = null;
				if (depth == 1)
				{
					RiaViewData.EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = this.GetGrandChildCounts(session, entityId);
				}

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
				if (sourceEntity.SourceNode != null)
					resultViewData.SourceNodeId = EntityService.GetEntityId(session, sourceEntity.SourceNode);
				if (sourceEntity.Instance.StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
				}
				if (sourceEntity.TargetNode != null)
					resultViewData.TargetNodeId = EntityService.GetEntityId(session, sourceEntity.TargetNode);
				if (sourceEntity.BlockAggregation != null)
					resultViewData.BlockAggregation = ViewDataServiceFactory.QueryViewData<BlockComponent_ViewDatas.BlockAggregationLinkSemanticViewData>(session, sourceEntity.BlockAggregation, childDepth, filter, grandChildCounts);
				// This QueryViewData overload takes no entityType, unlike the live-entity path.
				resultViewData.LinkTargetLabelView = ViewDataServiceFactory.QueryViewData<LinkTargetLabelViewData>(session, sourceEntity.Instance, depth, filter);
				resultViewData.LinkSourceLabelView = ViewDataServiceFactory.QueryViewData<LinkSourceLabelViewData>(session, sourceEntity.Instance, depth, filter);
				resultViewData.LinkEdgeLabelView = ViewDataServiceFactory.QueryViewData<LinkEdgeLabelViewData>(session, sourceEntity.Instance, depth, filter);
			}

		}

		#endregion copy view data from revision
	}
}
