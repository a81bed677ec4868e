/*
 * Maps GoalDemandLink entities and their revisions to and from GoalDemandLinkViewData, carrying a
 * diagram edge's label visibility, label positions and anchors, waypoints, join kind, stereotype,
 * source and target GoalNode ids, owner and a nested GoalDemandRelationship. CopyFromEntity reads
 * a live link, or, when given no entity, fills defaults from the global stereotype and the parent.
 * CopyFromEntityRevision reads a revision the same way but sets no owner and no defaults.
 * CopyToEntity writes view data back, inserting or updating the nested relationship through
 * ViewDataServiceFactory before saving the link. CreateEntity builds a new link under a
 * GoalDiagram or IElement parent, unwrapping IDomainEntityWrapper parents first.
 */
using System.Collections.Generic;
using System;

using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDataServices
{
	#region GoalDemandLink
	/// <summary>
	/// This is view data service between editable entities and GoalDemandLinkViewData class 
/// that have primary key and it is mapped to GoalDemandLink
	/// </summary>
	public class GoalDemandLinkViewDataService: EntityAndRevisionViewDataServiceBase<GoalDemandLinkViewData, GoalDemandLink, GoalDemandLinkRevision> 
	{
        /// <summary>
		/// This method copies property values from the entity to a view data class
		/// </summary>
        /// <param name="session">DB session</param>
        /// <param name="resultViewData">The transfer class instance</param>
        /// <param name="parentEntity">Parent entity</param>
        /// <param name="sourceEntity">Source entity</param>
		/// <param name = "entityType">Entitytype of the entity</param>
		/// <param name="depth">Query depth, outside this query entities are mapped to null</param>
		/// <param name="filter">Additional filters</param>
        protected override void CopyFromEntity(RiaSession session, GoalDemandLinkViewData resultViewData, object parentEntity, GoalDemandLink sourceEntity ,Type entityType, int depth, IEnumerable<Filter> filter)
        {
                		// Depth passed to the nested relationship, one level lower and never
                		// negative: depth 3 gives 2, depth 1 gives 0, depth 0 stays 0.
                		int down = Math.Max(0, depth - 1);
		object initParent = parentEntity;
		// With no entity the view data still gets the global "GoalDemandLink" stereotype id, so a
		// new link starts typed.
		if (sourceEntity == null)
		{resultViewData.StereoTypeId = EntityService.GetEntityId(session, session.GetGlobalStereoTypeByName("GoalDemandLink"));
		}

		if (sourceEntity != null)
		{
			GrandChildCounts grandChildCounts = null;
			// Grandchild counts are fetched only when the nested relationship will be queried at
			// depth 0. The link's own entity id is used for the lookup, and the counts are handed
			// to QueryViewData below.
			if (depth == 1)
			{
				EntityId stereoId = EntityService.GetEntityId(session, sourceEntity);
				grandChildCounts = GetGrandChildCounts(session, stereoId);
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
			// When there is no stereotype, node or relationship, the matching view data members
			// keep whatever values they already held.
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
			if (sourceEntity.GoalDemandRelationship != null)
			{
				// The relationship is mapped with the reduced depth so the recursion ends.
				resultViewData.GoalDemandRelationship = ViewDataServiceFactory.QueryViewData<GoalDemandRelationshipViewData>(session, sourceEntity.GoalDemandRelationship, down, filter, grandChildCounts);
			}
			// The label view is built from the link's own Instance and gets the unchanged depth,
			// not down.
			resultViewData.LinkEdgeLabelView = ViewDataServiceFactory.QueryViewData<LinkEdgeLabelViewData>(session, sourceEntity.Instance, entityType, depth, filter); 
			
			// Only a GoalDiagram gives an owner id here; a link parented through Instance.Parent
			// gets none from this method.
			if (sourceEntity.GoalDiagram != null)
			{
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.GoalDiagram);
			}			
		}
		else
		{
			// For a link not yet created, the owner is taken from the parent passed in.
			if (parentEntity != null)
			{
    				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
		
			// Nested view data is initialized rather than queried, so a new link arrives with a
			// default relationship and label view.
			resultViewData.GoalDemandRelationship = ViewDataServiceFactory.InitViewData<GoalDemandRelationshipViewData>(session, initParent, down, filter);
			resultViewData.LinkEdgeLabelView = ViewDataServiceFactory.InitViewData<LinkEdgeLabelViewData>(session, parentEntity, entityType, depth, filter); 
		}

        }

		/// <summary>
		/// This method copies property values from view data class to entity
		/// </summary>
        /// <param name="session">DB session</param>
        /// <param name="targetEntity">Target entity</param>
        /// <param name="sourceViewData">Source view data instance</param>
		protected override void CopyToEntity(RiaSession session, GoalDemandLink targetEntity, GoalDemandLinkViewData sourceViewData)
		{
		// Fills a missing stereotype id on the incoming view data itself, so the lookup below
		// resolves the global "GoalDemandLink" stereotype.
		if (sourceViewData.StereoTypeId == null)	
		{
			var StereoTypeIandIn = session.GetGlobalStereoTypeByName("GoalDemandLink");
			sourceViewData.StereoTypeId = EntityService.GetEntityId(session, StereoTypeIandIn);
		}
		// The wrapper's Name is always cleared; the copied values live on Instance.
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
			// Node and stereotype references are replaced on every save, resolved from the ids in
			// the view data.
			targetEntity.TargetNode = EntityService.QueryEntity<GoalNode>(session, sourceViewData.TargetNodeId);	
			targetEntity.SourceNode = EntityService.QueryEntity<GoalNode>(session, sourceViewData.SourceNodeId);	
			targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);	

			// Three cases follow: no relationship clears the reference, a transient one is
			// inserted and then reloaded by its new id, and a persisted one is reattached if
			// needed and updated.
			if (sourceViewData.GoalDemandRelationship == null)
			{
				targetEntity.GoalDemandRelationship = null;
			}
			else if (sourceViewData.GoalDemandRelationship.IsTransient)
            {
                //Insert new entity
                EntityId aNewId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.GoalDemandRelationship);
    			// Reloading by the id returned from InsertViewData gives the link the session's
    			// entity rather than the view data.
    			targetEntity.GoalDemandRelationship = EntityService.QueryEntity<GoalDemandRelationship>(session, aNewId);
            }
            else
            {
				//Update
                if ( (targetEntity.GoalDemandRelationship == null) ||
					sourceViewData.GoalDemandRelationship.EntityId != EntityService.GetEntityId(session, targetEntity.GoalDemandRelationship) )
                {
    				 // Reattaches only when the link has no relationship or points at a different
    				 // one than the view data names.
    				 targetEntity.GoalDemandRelationship = EntityService.QueryEntity<GoalDemandRelationship>(session, sourceViewData.GoalDemandRelationship.EntityId);
 				}
    			// The update runs for every persisted relationship, whether or not the reference
    			// changed.
    			ViewDataServiceFactory.UpdateViewData(session, sourceViewData.GoalDemandRelationship);
            }

			// Saved last, after the nested relationship has been inserted or updated.
			session.SaveOrUpdate(targetEntity);
		}

        /// <summary>
        /// Create entity
        /// </summary>
        /// <param name="session">DB session</param>
        /// <param name="parentEntity">Parent entity</param>
        /// <returns>Created entity</returns>
        protected override GoalDemandLink CreateEntity(RiaSession session, object parentEntity)
        {
            // Stays null when a non-null parent is neither a GoalDiagram, an IElement nor a
            // wrapper.
            GoalDemandLink result = null;


	// GoalDiagram is checked before IElement, so a parent matching both sets GoalDiagram and
	// leaves Instance.Parent unset.
	if(parentEntity is GoalDiagram)
	{
		GoalDiagram goalParent = (GoalDiagram) parentEntity;

		result = new GoalDemandLink(session); 
		result.GoalDiagram = goalParent;
	}

	else
	if(parentEntity is IElement)
	{
			IElement elementParent = (IElement)parentEntity;

		result = new GoalDemandLink(session); 
		// An element parent is attached through Instance.Parent and the link's GoalDiagram stays
		// unset.
		result.Instance.Parent = elementParent;
	}

	
            // Parent is a wrapper, retry with its wrapped instance
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // Recurses with the wrapped instance; nested wrappers are unwrapped one level per
                // call until a GoalDiagram or IElement matches.
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return result;
        }
		/// <summary>
		/// This method copies property values from the entity to a view data class as per revision date of view data
		/// </summary>
        /// <param name="session">DB session</param>
        /// <param name="resultViewData">The transfer class instance</param>
        /// <param name="parentEntity">Parent entity</param>
		/// <param name="sourceEntity">Source revision</param>
		/// <param name="depth">Query depth, outside this query entities are mapped to null</param>
		/// <param name="filter">Additional filters</param>
		protected override void CopyFromEntityRevision(RiaSession session, GoalDemandLinkViewData resultViewData, object parentEntity, GoalDemandLinkRevision sourceEntity, int depth, IEnumerable<Filter> filter)
		{
				// Same depth reduction as CopyFromEntity: depth 2 gives 1, depth 0 stays 0.
				int down = Math.Max(0, depth - 1);
		// A null revision leaves the view data untouched; no stereotype default or owner is filled
		// in.
		if (sourceEntity != null)
		{
			GrandChildCounts grandChildCounts = null;
			if (depth == 1)
			{
				// The revision's own id keys the grandchild counts, only at depth 1.
				EntityId stereoId = EntityService.GetEntityId(session, sourceEntity);
				grandChildCounts = GetGrandChildCounts(session, stereoId);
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
			if (sourceEntity.GoalDemandRelationship != null)
			{
				resultViewData.GoalDemandRelationship = ViewDataServiceFactory.QueryViewData<GoalDemandRelationshipViewData>(session, sourceEntity.GoalDemandRelationship, down, filter, grandChildCounts);
			}
			// Uses the QueryViewData overload without an entity type, with the unchanged depth.
			resultViewData.LinkEdgeLabelView = ViewDataServiceFactory.QueryViewData<LinkEdgeLabelViewData>(session, sourceEntity.Instance, depth, filter); 
	}

		}
	}
		#endregion GoalDemandLink 


}
