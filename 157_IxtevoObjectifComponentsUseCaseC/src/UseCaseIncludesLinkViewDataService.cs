/*
 * Converts between a UseCaseIncludesLink diagram edge, or a revision of one, and
 * UseCaseIncludesLinkViewData. The link wraps an Instance that holds the drawing state: label
 * visibility, positions and anchors, waypoints, join kind and stereotype. The link also holds its
 * source and target nodes and an IUsesRelationship that carries the semantic "includes" data.
 * Reading copies this state and nests two child view data through ViewDataServiceFactory: the
 * relationship, at one less depth, and a LinkEdgeLabelViewData read from Instance. Writing checks
 * the version, copies layout and node references, then inserts, updates or clears the nested
 * relationship before saving the link.
 */
using System;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using UseCaseEntityWrappersRevisions = Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDataServices
{
	public class UseCaseIncludesLinkViewDataService : EntityAndRevisionViewDataServiceBase<UseCaseIncludesLinkViewData, UseCaseIncludesLink, UseCaseEntityWrappersRevisions.UseCaseIncludesLinkRevision>
	{
		/// <summary>
		/// With a null sourceEntity the view data is for a link not yet created, so defaults are
		/// filled in and both nested view data are initialised rather than queried.
		/// </summary>
		protected override void CopyFromEntity(RiaSession session, UseCaseIncludesLinkViewData resultViewData, object parentEntity, UseCaseIncludesLink sourceEntity, System.Type entityType, int depth, System.Collections.Generic.IEnumerable<Filter> filter)
		{
			// Limit recursion depth
			int childDepth = Math.Max(0,depth - 1);

			// childParentEntity is the same object as parentEntity; it is what the nested
			// relationship's InitViewData receives as its parent.
			var childParentEntity = parentEntity;
			if (sourceEntity == null)
			{
				// Init stereotype with default value
				resultViewData.StereoTypeId = EntityService.GetEntityId(session,SessionExtension.GetGlobalStereoTypeByName(session,"UseCaseIncludesLink"));
			}

			if(sourceEntity != null)
			{
				GrandChildCounts grandChildCounts = null;
				// Only at depth 1, where the nested relationship is read at depth 0, are the
				// counts fetched, so the child can report how many items it has without loading
				// them. At any other depth null is passed.
				if(depth == 1)
				{
					// Get number of child elements without querying them
					EntityId sourceEntityId = EntityService.GetEntityId(session,sourceEntity);
					grandChildCounts = GetGrandChildCounts(session,sourceEntityId);
				}

				// The layout values live on Instance rather than on the link wrapper, and are
				// copied one to one.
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
				if(sourceEntity.Instance.StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session,sourceEntity.Instance.StereoType);
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
				}
				if(sourceEntity.SourceNode != null)
				{
					resultViewData.SourceNodeId = EntityService.GetEntityId(session,sourceEntity.SourceNode);
				}
				if(sourceEntity.TargetNode != null)
				{
					resultViewData.TargetNodeId = EntityService.GetEntityId(session,sourceEntity.TargetNode);
				}
				if (sourceEntity.IncludesRelationship != null)
				{
					// For example, a call at depth 2 reads the relationship at depth 1 with null
					// counts, and a call at depth 1 reads it at depth 0 with the counts fetched
					// above.
					resultViewData.IncludesRelationship = ViewDataServiceFactory.QueryViewData<UseCaseIncludesLinkSingleSemanticViewData>(session,sourceEntity.IncludesRelationship,childDepth,filter,grandChildCounts);
				}

				// The label view is read from Instance at the same depth, not childDepth, and is
				// given entityType; it is queried even when other references are unset.
				resultViewData.LinkEdgeLabelView = ViewDataServiceFactory.QueryViewData<LinkEdgeLabelViewData>(session,sourceEntity.Instance,entityType,depth,filter);

				if(sourceEntity.UseCaseDiagram != null)
				{
					// The owner of a link is its diagram, not the relationship's owner.
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session,sourceEntity.UseCaseDiagram);
				}
			}
			else
			{
				if(parentEntity != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session,parentEntity);
				}

				// Both nested view data are created with defaults so the client receives complete
				// objects it can fill in and send back for insertion.
				resultViewData.IncludesRelationship = ViewDataServiceFactory.InitViewData<UseCaseIncludesLinkSingleSemanticViewData>(session, childParentEntity, childDepth, filter);
				resultViewData.LinkEdgeLabelView = ViewDataServiceFactory.InitViewData<LinkEdgeLabelViewData>(session, parentEntity, entityType, depth, filter);
			}
		}

		/// <summary>
		/// The version check runs before any change, so a conflict throws with the link untouched.
		/// Unlike the relationship service, there is no query-only shortcut here.
		/// </summary>
		protected override void CopyToEntity(RiaSession session, UseCaseIncludesLink targetEntity, UseCaseIncludesLinkViewData sourceViewData)
		{
			// Do multi-user check
			if(EntityService.GetEntityVersion(targetEntity) != sourceViewData.Version)
			{
				throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
			}

			// Init stereotype with default value
			if(sourceViewData.StereoTypeId == null)
			{
				sourceViewData.StereoTypeId = EntityService.GetEntityId(session,SessionExtension.GetGlobalStereoTypeByName(session,"UseCaseIncludesLink"));
			}

			// The link's name is always cleared; the visible name belongs to the nested
			// relationship.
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
			// Node ids are resolved as UseCaseNode entities, and both nodes are reassigned on
			// every save.
			targetEntity.SourceNode = EntityService.QueryEntity<UseCaseNode>(session, sourceViewData.SourceNodeId);
			targetEntity.TargetNode = EntityService.QueryEntity<UseCaseNode>(session, sourceViewData.TargetNodeId);
			targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);

			// The nested relationship takes one of three paths. A null value clears the reference.
			// Transient data is inserted first and the new entity attached. Otherwise the
			// reference is kept or refreshed and the nested data is updated through its own
			// service.
			if(sourceViewData.IncludesRelationship == null)
			{
				targetEntity.IncludesRelationship = null;
			}
			else if(sourceViewData.IncludesRelationship.IsTransient)
			{
				// The relationship is inserted through the factory to get its id, and the entity
				// is then loaded by that id so the link points to the stored object.
				var includesRelationshipId = ViewDataServiceFactory.InsertViewData(session,sourceViewData.IncludesRelationship);
				targetEntity.IncludesRelationship = EntityService.QueryEntity<IUsesRelationship>(session, includesRelationshipId);
			}
			else
			{
				// Refresh reference to included entity just to be sure
				if(targetEntity.IncludesRelationship == null || sourceViewData.IncludesRelationship.EntityId != EntityService.GetEntityId(session,targetEntity.IncludesRelationship))
				{
					targetEntity.IncludesRelationship = EntityService.QueryEntity<IUsesRelationship>(session, sourceViewData.IncludesRelationship.EntityId);
				}
				ViewDataServiceFactory.UpdateViewData(session,sourceViewData.IncludesRelationship);
			}

			// The nested relationship has been inserted or updated by this point, so the link is
			// saved last with its reference already resolved.
			session.SaveOrUpdate(targetEntity);
		}

		/// <summary>
		/// The parent tests run in order: a UseCaseDiagram becomes the link's diagram, any other
		/// IElement becomes the parent of Instance, and a domain entity wrapper is unwrapped and
		/// handled again. Any other parent type returns null.
		/// </summary>
		protected override UseCaseIncludesLink CreateEntity(RiaSession session, object parentEntity)
		{
			UseCaseIncludesLink entity = null;

			if (parentEntity is UseCaseDiagram)
			{
				var diagram = (UseCaseDiagram)parentEntity;
				entity = new UseCaseIncludesLink(session);
				entity.UseCaseDiagram = diagram;
			}
			else if (parentEntity is IElement)
			{
				var parent = (IElement)parentEntity;
				entity = new UseCaseIncludesLink(session);
				entity.Instance.Parent = parent;
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				// The unwrapped instance goes through the same tests, so a wrapped diagram or
				// element is attached as if it were passed directly.
				entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}

			return entity;
		}

		/// <summary>
		/// Unlike CopyFromEntity, no owner is set and a null revision leaves the view data
		/// untouched, with no defaults or initialised children.
		/// </summary>
		protected override void CopyFromEntityRevision(RiaSession session, UseCaseIncludesLinkViewData resultViewData, object parentEntity, UseCaseEntityWrappersRevisions.UseCaseIncludesLinkRevision sourceEntity, int depth, System.Collections.Generic.IEnumerable<Filter> filter)
		{
			// Limit recursion depth
			int childDepth = Math.Max(0,depth - 1);

			if(sourceEntity != null)
			{
				GrandChildCounts grandChildCounts = null;
				if(depth == 1)
				{
					// Get number of child elements without querying them
					EntityId sourceEntityId = EntityService.GetEntityId(session,sourceEntity);
					grandChildCounts = GetGrandChildCounts(session,sourceEntityId);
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
				if(sourceEntity.Instance.StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session,sourceEntity.Instance.StereoType);
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
				}
				if(sourceEntity.SourceNode != null)
				{
					resultViewData.SourceNodeId = EntityService.GetEntityId(session,sourceEntity.SourceNode);
				}
				if(sourceEntity.TargetNode != null)
				{
					resultViewData.TargetNodeId = EntityService.GetEntityId(session,sourceEntity.TargetNode);
				}
				if (sourceEntity.IncludesRelationship != null)
				{
					resultViewData.IncludesRelationship = ViewDataServiceFactory.QueryViewData<UseCaseIncludesLinkSingleSemanticViewData>(session,sourceEntity.IncludesRelationship,childDepth,filter,grandChildCounts);
				}

				// This overload is called without entityType, unlike the live-entity path, and
				// still uses the unreduced depth.
				resultViewData.LinkEdgeLabelView = ViewDataServiceFactory.QueryViewData<LinkEdgeLabelViewData>(session,sourceEntity.Instance,depth,filter);
			}
		}
	} // class UseCaseIncludesLinkViewDataService
} // namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDataServices
