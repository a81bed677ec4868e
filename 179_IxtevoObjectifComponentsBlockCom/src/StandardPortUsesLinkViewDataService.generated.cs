/*
 * Maps a link that draws a standard port uses relationship on a block or internal block diagram
 * between view data and its entity or revisions, and creates such links. Reading copies the edge
 * label flag and position, the waypoints string, the source and target node ids and the
 * stereotype. It nests the relationship's view data one level lower and the label view at the same
 * depth. Without an entity, the stereotype falls back to the global one looked up by this link's
 * name, and empty nested data is initialised. Writing reverses this and saves the link last, and
 * creation picks the diagram kind from the parent. Revisions are read the same way but carry no
 * owner.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions;

using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
	/// <summary>
	/// Service class for class StandardPortUsesLink.
	/// </summary>
	public class StandardPortUsesLinkViewDataService : EntityAndRevisionViewDataServiceBase<global::Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.StandardPortUsesLinkViewData, global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortUsesLink, global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.StandardPortUsesLinkRevision>
	{
		/// <inheritdoc/>
		protected override void CopyFromEntity(RiaSession session, global::Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.StandardPortUsesLinkViewData resultViewData, object parentEntity, StandardPortUsesLink sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// Relationship data is read one level shallower and floored at zero, so depth 1 and
			// depth 0 both give 0; the label view keeps the full depth.
			int nextDepth = Math.Max(0, depth - 1);
			
			object relationParentEntity = parentEntity;
			
			// When this "new" then get value from hardcoded value
			if (sourceEntity == null)
			{
				// A new link has no entity to take a stereotype from, so the id of the global
				// stereotype looked up by name is used.
				resultViewData.StereoTypeId = EntityService.GetEntityId(session, session.GetGlobalStereoTypeByName("StandardPortUsesLink"));
			}


			
			if (sourceEntity != null)
			{
				GrandChildCounts grandChildCount = null;
				// Counts are gathered only at depth 1 and handed to the relationship query;
				// otherwise null is passed.
				if (depth == 1)
				{
					EntityId currentEntityId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCount = GetGrandChildCounts(session, currentEntityId);
				}
            
						resultViewData.IsEdgeLabelVisible = sourceEntity.Instance.IsEdgeLabelVisible;
					resultViewData.WaypointsAsString = sourceEntity.Instance.WaypointsAsString;
					resultViewData.EdgeLabelX = sourceEntity.Instance.EdgeLabelX;
					resultViewData.EdgeLabelY = sourceEntity.Instance.EdgeLabelY;
			// Source and target are optional, and a missing end leaves its node id at the default.
			if (sourceEntity.Instance.Target != null)
			{
				resultViewData.TargetNodeId = EntityService.GetEntityId(session, sourceEntity.Instance.Target);
			}
					if (sourceEntity.Instance.Source != null)
			{
				resultViewData.SourceNodeId = EntityService.GetEntityId(session, sourceEntity.Instance.Source);
			}
		// Stereotype id and name are copied only when set, and no by-name fallback applies to a
		// stored link.
		if (sourceEntity.Instance.StereoType != null)
		{
			resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
			resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
		}

					// A link without a relationship leaves its nested relationship data unset.
					if (sourceEntity.StandardPortUsesRelationship != null)
			{
				resultViewData.StandardPortUsesRelationship = ViewDataServiceFactory.QueryViewData<global::Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.StandardPortUsesLinkSemanticViewData>(session, sourceEntity.StandardPortUsesRelationship, nextDepth, filter, grandChildCount);
				
			}
				   // The label view is queried from the underlying instance with the caller's
				   // entity type and the unreduced depth, not from the wrapper.
				   resultViewData.LinkEdgeLabelView = ViewDataServiceFactory.QueryViewData<global::Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas.LinkEdgeLabelViewData>(session, sourceEntity.Instance, entityType, depth, filter);
	    		
				// The block diagram is tried before the internal block diagram and the first one
				// set wins; a link with neither gets no owner id.
				if (sourceEntity.BlockDiagram != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.BlockDiagram);
					return;
				}
			
				if (sourceEntity.InternalBlockDiagram != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.InternalBlockDiagram);
					return;
				}
			}
			else
			{
				if (parentEntity != null)
				{
					// A new link takes its owner id from the supplied parent, if there is one.
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
				
				
				// Both nested view data are initialised empty. The relationship data uses the
				// parent at reduced depth, and the label view uses the parent with the entity type
				// at full depth.
				resultViewData.StandardPortUsesRelationship = ViewDataServiceFactory.InitViewData<global::Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.StandardPortUsesLinkSemanticViewData>(session, relationParentEntity, nextDepth, filter);
        		resultViewData.LinkEdgeLabelView = ViewDataServiceFactory.InitViewData<global::Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas.LinkEdgeLabelViewData>(session, parentEntity, entityType, depth, filter);
	}
}
	
		
		/// <inheritdoc/>
		protected override void CopyToEntity(RiaSession session, StandardPortUsesLink targetEntity, global::Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.StandardPortUsesLinkViewData sourceViewData)
		{
		    
		    // If StereoTypeId is not set then set value from hardcoded value
		    if (sourceViewData.StereoTypeId == null)
		    {
		         // The fallback is written back into the given view data, so the caller's object
		         // holds the stereotype id after this call.
		         sourceViewData.StereoTypeId = EntityService.GetEntityId(session, session.GetGlobalStereoTypeByName("StandardPortUsesLink"));
		    }
			
				// The name is always cleared rather than copied.
				targetEntity.Name = "";
				
			targetEntity.Instance.IsEdgeLabelVisible = sourceViewData.IsEdgeLabelVisible;
			targetEntity.Instance.WaypointsAsString = sourceViewData.WaypointsAsString;
			targetEntity.Instance.EdgeLabelX = sourceViewData.EdgeLabelX;
			targetEntity.Instance.EdgeLabelY = sourceViewData.EdgeLabelY;
			// Stereotype, source and target are resolved from the ids in the view data on every
			// write, replacing the current references.
			targetEntity.Instance.StereoType = EntityService.QueryEntity<global::Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType>(session, sourceViewData.StereoTypeId);
			targetEntity.Instance.Source = EntityService.QueryEntity<global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement>(session, sourceViewData.SourceNodeId);
			targetEntity.Instance.Target = EntityService.QueryEntity<global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement>(session, sourceViewData.TargetNodeId);
		
		    
		    // Null clears the relationship. Transient data is inserted and its new entity is
		    // looked up by the returned id. Persisted data re-points the link only if the id
		    // changed, and its fields are then updated.
		    if (sourceViewData.StandardPortUsesRelationship == null)
			{
				targetEntity.StandardPortUsesRelationship = null;
			}
			else if (sourceViewData.StandardPortUsesRelationship.IsTransient)
			{
				EntityId id = ViewDataServiceFactory.InsertViewData(session, sourceViewData.StandardPortUsesRelationship);
				targetEntity.StandardPortUsesRelationship = EntityService.QueryEntity<global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortUsesRelationship>(session, id);
			}
			else
			{
				if (targetEntity.StandardPortUsesRelationship == null || sourceViewData.StandardPortUsesRelationship.EntityId != EntityService.GetEntityId(session, targetEntity.StandardPortUsesRelationship))
				{
				targetEntity.StandardPortUsesRelationship = EntityService.QueryEntity<global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortUsesRelationship>(session, sourceViewData.StandardPortUsesRelationship.EntityId);
				}
				ViewDataServiceFactory.UpdateViewData(session, sourceViewData.StandardPortUsesRelationship);	
			}
					// Saving comes after every reference is set, so the stored link holds the
					// resolved relationship.
					session.SaveOrUpdate(targetEntity);
		}

		/// <inheritdoc/>
		protected override global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortUsesLink CreateEntity(RiaSession session, object parentEntity)
		{
			StandardPortUsesLink entity = null;
			// Parents are tested in order: block diagram, internal block diagram, element, and
			// then a wrapper that is unwrapped to its instance and retried. Any other parent
			// yields null.
			if (parentEntity is global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram)
			{
			var diagram = (BlockDiagram)parentEntity;
			entity = new StandardPortUsesLink(session);
            entity.BlockDiagram = diagram;
			}
			else if (parentEntity is global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram)
			{
			var diagram = (InternalBlockDiagram)parentEntity;
			entity = new StandardPortUsesLink(session);
            entity.InternalBlockDiagram = diagram;
			}
			else if (parentEntity is global::Ixtevo.Objectif.Components.EntityComponent.Entities.IElement)
			{
			var ownerElement = (IElement)parentEntity;
			entity = new StandardPortUsesLink(session);
            entity.Instance.Parent = ownerElement;
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
			// If can not find correct create method then use the instances created by wrapper
			entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return entity;
           
		}
		/// <inheritdoc/>
		protected override void CopyFromEntityRevision(RiaSession session, global::Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.StandardPortUsesLinkViewData resultViewData, object parentEntity, StandardPortUsesLinkRevision sourceEntity, int depth, IEnumerable<Filter> filter)
		{
			// Revision reads follow the live path but set no owner id and build nothing when the
			// revision is null; the parentEntity argument is not used.
			int nextDepth = Math.Max(0, depth - 1);
			if (sourceEntity != null)
			{
				GrandChildCounts grandChildCount = null;
				if (depth == 1)
				{
					EntityId currentEntityId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCount = GetGrandChildCounts(session, currentEntityId);
				}
            
					    resultViewData.IsEdgeLabelVisible = sourceEntity.Instance.IsEdgeLabelVisible;
					resultViewData.WaypointsAsString = sourceEntity.Instance.WaypointsAsString;
					resultViewData.EdgeLabelX = sourceEntity.Instance.EdgeLabelX;
					resultViewData.EdgeLabelY = sourceEntity.Instance.EdgeLabelY;
			if (sourceEntity.Instance.Target != null)
			{
				resultViewData.TargetNodeId = EntityService.GetEntityId(session, sourceEntity.Instance.Target);
			}
					if (sourceEntity.Instance.Source != null)
			{
				resultViewData.SourceNodeId = EntityService.GetEntityId(session, sourceEntity.Instance.Source);
			}
		if (sourceEntity.Instance.StereoType != null)
		{
			resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
			resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
		}

					if (sourceEntity.StandardPortUsesRelationship != null)
			{
				resultViewData.StandardPortUsesRelationship = ViewDataServiceFactory.QueryViewData<global::Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.StandardPortUsesLinkSemanticViewData>(session, sourceEntity.StandardPortUsesRelationship, nextDepth, filter, grandChildCount);
				
			}
				   // Uses the overload without an entity type, passing the revision's instance at
				   // full depth.
				   resultViewData.LinkEdgeLabelView = ViewDataServiceFactory.QueryViewData<global::Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas.LinkEdgeLabelViewData>(session, sourceEntity.Instance, depth, filter);
	    		
			}
		}
	}
}
