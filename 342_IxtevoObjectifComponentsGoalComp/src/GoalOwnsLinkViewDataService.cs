/*
 * Converts goal diagram links between their persisted form and GoalOwnsLinkViewData, in both
 * directions. CopyFromEntity and CopyFromEntityRevision read label visibility, positions, anchors,
 * waypoints and join kind from the link's Instance. They turn the stereotype and node references
 * into ids and hand the nested owns relationship and edge label parts to ViewDataServiceFactory.
 * CopyToEntity writes these values back, resolves ids to entities, inserts or updates the nested
 * owns relationship and saves the link. CreateEntity builds a new link and attaches it to whatever
 * parent it is given.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDataServices
{
	/// <summary>
	/// Class for database services of class Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.GoalOwnsLinkViewData
	/// </summary>
	public class GoalOwnsLinkViewDataService : EntityAndRevisionViewDataServiceBase<Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.GoalOwnsLinkViewData, Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalOwnsLink, Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalOwnsLinkRevision>
	{
		/// <summary>
		/// Copies the values of the source entity into the given view data
		/// </summary>
		/// <param name="session"> used to persist the variable state</param>
		/// <param name="resultViewData">target for the copy operation</param>
		/// <param name="parentEntity">parent entity, if available</param>
		/// <param name="sourceEntity">source entity</param>
		/// <param name="entityType">runtime type of the entity, this is important, if polymorphism is used</param>
		/// <param name="depth">levels of related entities, that should be included</param>
		/// <param name="filter">filters for related entities, that should be included</param>
		protected override void CopyFromEntity(RiaSession session, Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.GoalOwnsLinkViewData resultViewData, object parentEntity, Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalOwnsLink sourceEntity, Type entityType, int depth, IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter)
		{
			// The owns relationship is loaded one level shallower than this link, floored at zero.
			// For example, depth 2 gives the child depth 1, and depth 0 gives 0 rather than -1.
			int childDepth = Math.Max(0, depth - 1);
			// Holds the same object as parentEntity. It is read only in the else branch, where it
			// becomes the parent for the empty owns relationship view data.
			object parentForChildren = parentEntity;
			if (sourceEntity != null)
			{
				// Grand-child counts are looked up only when depth is exactly 1 and are otherwise
				// left null. They are passed to the owns relationship query, which then runs at
				// child depth 0.
				GrandChildCounts grandChildCounts = null;
				if (depth == 1)
				{
					EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = base.GetGrandChildCounts(session, entityId);
				}
				// These drawing values live on the wrapped Instance and are copied one to one.
				// CopyToEntity and CopyFromEntityRevision repeat the same list, so a new property
				// has to be added in all three places.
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
                // Optional references are copied only when set. A null reference leaves the view
                // data's id and name as they were instead of clearing them.
                if (sourceEntity.Instance.StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
				}
                // The target of the link is a goal node and the source is a stakeholder node, as
                // CopyToEntity's lookups show. Only their ids are sent, not nested view data.
                if (sourceEntity.TargetNode != null)
				{
					resultViewData.TargetNodeId = EntityService.GetEntityId(session, sourceEntity.TargetNode);
				}
                if (sourceEntity.SourceNode != null)
				{
					resultViewData.SourceNodeId = EntityService.GetEntityId(session, sourceEntity.SourceNode);
				}
                if (sourceEntity.OwnsRelationship != null)
				{
					// The owns relationship is returned as full nested view data, limited by the
					// reduced depth and the same filter.
					resultViewData.OwnsRelationship =  ViewDataServiceFactory.QueryViewData<Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.GoalOwnsRelationshipViewData>(session, sourceEntity.OwnsRelationship, childDepth, filter, grandChildCounts);
				}
				// The edge label part is built from the same Instance, with the runtime entityType
				// and the unreduced depth, because it describes this object rather than a related
				// one. It is set even when no owns relationship exists.
				resultViewData.LinkEdgeLabelView =  ViewDataServiceFactory.QueryViewData<Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas.LinkEdgeLabelViewData>(session, sourceEntity.Instance, entityType, depth, filter);
                // The owning diagram's id becomes the owner id of the view data.
                if (sourceEntity.GoalDiagram != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.GoalDiagram);
				}
			}
            else
            {
                // With no source entity, the view data is being prepared for a new link. The owner
                // is taken from the parent, if any, and both nested parts are initialised against
                // that parent.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
                resultViewData.OwnsRelationship = ViewDataServiceFactory.InitViewData<Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.GoalOwnsRelationshipViewData>(session, parentForChildren, childDepth, filter);
                resultViewData.LinkEdgeLabelView = ViewDataServiceFactory.InitViewData<Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas.LinkEdgeLabelViewData>(session, parentEntity, entityType, depth, filter);
            }
		}

		/// <summary>
		/// Copies the values of the source view data into the given entity
		/// </summary>
		/// <param name="session"> used to persist the variable state</param>
		/// <param name="targetEntity">target for the copy operation</param>
		/// <param name="sourceViewData">source view data</param>
		protected override void CopyToEntity(RiaSession session, Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalOwnsLink targetEntity, Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.GoalOwnsLinkViewData sourceViewData)
		{
			// If the client sent no stereotype, the global stereotype named "GoalOwnsLink" is
			// used. Its id is also written into the incoming view data, so the caller's object
			// changes.
			if (sourceViewData.StereoTypeId == null)
			{
				sourceViewData.StereoTypeId = EntityService.GetEntityId(session, session.GetGlobalStereoTypeByName("GoalOwnsLink"));
			}
			// The link's name is always cleared; no name from the view data is stored.
			targetEntity.Name = string.Empty;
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
			// The node references are replaced on every save by looking up the ids held in the
			// view data.
			targetEntity.TargetNode = EntityService.QueryEntity<Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalNode>(session, sourceViewData.TargetNodeId);
			targetEntity.SourceNode = EntityService.QueryEntity<Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.StakeholderNode>(session, sourceViewData.SourceNodeId);
			targetEntity.Instance.StereoType = EntityService.QueryEntity<Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType>(session, sourceViewData.StereoTypeId);
			// There are three cases. A null owns relationship removes the reference. A transient
			// one is inserted first, and the new entity is then loaded by its returned id. An
			// existing one is relinked only when its id differs from the current reference and is
			// then updated in place.
			if (sourceViewData.OwnsRelationship == null)
			{
				targetEntity.OwnsRelationship = null;
			}
			else if (sourceViewData.OwnsRelationship.IsTransient)
			{
				EntityId entityId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.OwnsRelationship);
				targetEntity.OwnsRelationship = EntityService.QueryEntity<Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.OwnsRelationship>(session, entityId);
			}
			else 
			{
				// Comparing ids avoids reloading the relationship when the link already points at
				// the same one. The update that follows still runs in both cases.
				if (targetEntity.OwnsRelationship == null
				|| sourceViewData.OwnsRelationship.EntityId != EntityService.GetEntityId(session, targetEntity.OwnsRelationship))
				{
					targetEntity.OwnsRelationship = EntityService.QueryEntity<Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.OwnsRelationship>(session, sourceViewData.OwnsRelationship.EntityId);
				}
				ViewDataServiceFactory.UpdateViewData(session, sourceViewData.OwnsRelationship);
			}
            // The link is saved only after every reference, including a newly inserted owns
            // relationship, has been set.
            session.SaveOrUpdate(targetEntity);
		}

		/// <summary>
		/// Creates the entity that will correspond to a view data object
		/// </summary>
		/// <param name="session"> used to persist the variable state</param>
		/// <param name="parentEntity">parent entity, if available</param>
		protected override Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalOwnsLink CreateEntity(RiaSession session, object parentEntity)
		{
			// Stays null when the parent matches none of the cases below.
			Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalOwnsLink result = null;

			// The order of the checks matters. A GoalDiagram parent becomes the owner, any other
			// IElement becomes the structural parent, and a wrapper is handled last.
			if (parentEntity is Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagram)
			{
				Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagram pGoalDiagram = (Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagram)parentEntity;
				result = new Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalOwnsLink(session);
				result.GoalDiagram =  pGoalDiagram;
			}
			else if (parentEntity is Ixtevo.Objectif.Components.EntityComponent.Entities.IElement)
			{
				Ixtevo.Objectif.Components.EntityComponent.Entities.IElement pElement = (Ixtevo.Objectif.Components.EntityComponent.Entities.IElement)parentEntity;
				result = new Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalOwnsLink(session);
				result.Instance.Parent = pElement;
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}

			return result;
		}

		/// <summary>
		/// Copies the values of the source entity revision into the given view data
		/// </summary>
		/// <param name="session"> used to persist the variable state</param>
		/// <param name="resultViewData">target for the copy operation</param>
		/// <param name="parentEntity">parent entity, if available</param>
		/// <param name="sourceEntity">source entity</param>
		/// <param name="depth">levels of related entities, that should be included</param>
		/// <param name="filter">filters for related entities, that should be included</param>
		protected override void CopyFromEntityRevision(RiaSession session, Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.GoalOwnsLinkViewData resultViewData, object parentEntity, Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalOwnsLinkRevision sourceEntity, int depth, IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter)
		{
			// Mirrors CopyFromEntity for a stored revision. It has no branch for a missing source,
			// sets no owner id and never sets the edge label view for a null source.
			int childDepth = Math.Max(0, depth - 1);
			if (sourceEntity != null)
			{
				GrandChildCounts grandChildCounts = null;
				if (depth == 1)
				{
					EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = base.GetGrandChildCounts(session, entityId);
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
                if (sourceEntity.Instance.StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
				}
                if (sourceEntity.TargetNode != null)
				{
					resultViewData.TargetNodeId = EntityService.GetEntityId(session, sourceEntity.TargetNode);
				}
                if (sourceEntity.SourceNode != null)
				{
					resultViewData.SourceNodeId = EntityService.GetEntityId(session, sourceEntity.SourceNode);
				}
                if (sourceEntity.OwnsRelationship != null)
				{
					resultViewData.OwnsRelationship =  ViewDataServiceFactory.QueryViewData<Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.GoalOwnsRelationshipViewData>(session, sourceEntity.OwnsRelationship, childDepth, filter, grandChildCounts);
				}
				// The edge label part of a revision is queried without an entity type, using the
				// unreduced depth.
				resultViewData.LinkEdgeLabelView =  ViewDataServiceFactory.QueryViewData<Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas.LinkEdgeLabelViewData>(session, sourceEntity.Instance, depth, filter);
			}
		}
	}
}
