/*
 * Converts goal-diagram link entities and their revisions to and from GoalOrLinkViewData, and
 * creates new links. Reading copies the edge and label layout, waypoints and join kind, turns node
 * and stereotype references into ids, and fetches the linked relationship and topmost part as
 * nested view datas one level shallower. Writing first checks that the entity version still
 * matches the view data. It then copies the values back, inserts or updates the nested view datas
 * through ViewDataServiceFactory, and saves the link last. CreateEntity attaches a new link to a
 * diagram or element parent, unwrapping wrapper parents first.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDataServices
{
	/// <summary>
	/// Typed by view data, entity and revision; each override fills one side of the mapping for
	/// GoalOrLink.
	/// </summary>
	public class GoalOrLinkViewDataService : EntityAndRevisionViewDataServiceBase<GoalOrLinkViewData, GoalOrLink, GoalOrLinkRevision>
	{
		/// <summary>
		/// With a source entity it copies that entity's state into the view data; with none it
		/// fills defaults for a new view data from the parent.
		/// </summary>
		protected override void CopyFromEntity(RiaSession session, GoalOrLinkViewData resultViewData, object parentEntity, GoalOrLink sourceEntity, System.Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// Nested view datas are queried one level shallower, clamped at zero: depth 2 gives 1,
			// while depth 1 and depth 0 both give 0.
			int newdepth = System.Math.Max(0, (depth - 1));
			// Supply defaults for new view datas.
			object entity = parentEntity;
			// Both nested view datas are initialised against the same parent when the view data is
			// new.
			object graphEntity = parentEntity;
			if ((sourceEntity == null))
			{
				// A new view data gets the global stereotype named GoalOrLink as its default.
				resultViewData.StereoTypeId = EntityService.GetEntityId(session, SessionExtension.GetGlobalStereoTypeByName(session, "GoalOrLink"));
			}
			
			if ((sourceEntity != null))
			{
				// For efficiency, collect child counts if query only to view data for this entity
				GrandChildCounts childCounts = null;
				// Only at depth 1 are grand-child counts fetched, once, and handed to both nested
				// queries, which then run at depth 0.
				if ((depth == 1))
				{
					EntityId id = EntityService.GetEntityId(session, sourceEntity);
					childCounts = base.GetGrandChildCounts(session, id);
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
				// A null reference leaves the matching id on the view data unset rather than
				// clearing it.
				if ((sourceEntity.SourceNode != null))
				{
					resultViewData.SourceNodeId = EntityService.GetEntityId(session, sourceEntity.SourceNode);
				}
				
				if ((sourceEntity.CommonGoalNode != null))
				{
					resultViewData.CommonGoalNodeId = EntityService.GetEntityId(session, sourceEntity.CommonGoalNode);
				}
				
				if ((sourceEntity.Instance.StereoType != null))
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
				}
				
				if ((sourceEntity.TargetNode != null))
				{
					resultViewData.TargetNodeId = EntityService.GetEntityId(session, sourceEntity.TargetNode);
				}
				
				if ((sourceEntity.GoalOrRelationship != null))
				{
					// The nested query reuses the caller's filter and the precomputed child
					// counts, which are null unless depth was 1.
					resultViewData.GoalOrRelationship = ViewDataServiceFactory.QueryViewData<GoalOrRelationshipViewData>(session, sourceEntity.GoalOrRelationship, newdepth, filter, childCounts);
				}
				
				if ((sourceEntity.TopmostGoalOrSharedPart != null))
				{
					resultViewData.TopmostGoalOrSharedPart = ViewDataServiceFactory.QueryViewData<GoalOrSharedPartViewData>(session, sourceEntity.TopmostGoalOrSharedPart, newdepth, filter, childCounts);
				}
				
				if ((sourceEntity.GoalDiagram != null))
				{
					// For a stored link the owner is its diagram; for a new view data the owner is
					// the parent entity instead.
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.GoalDiagram);
				}
				
			}
			else
			{
				if ((parentEntity != null))
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
				
				// New view datas get initialised nested children, so clients can edit the
				// relationship and topmost part before anything exists.
				resultViewData.GoalOrRelationship = ViewDataServiceFactory.InitViewData<GoalOrRelationshipViewData>(session, entity, newdepth, filter);
				resultViewData.TopmostGoalOrSharedPart = ViewDataServiceFactory.InitViewData<GoalOrSharedPartViewData>(session, graphEntity, newdepth, filter);
			}
			
		}
		
		/// <summary>
		/// Writes an edited view data back onto the link and saves it. This method also changes the
		/// view data itself, setting a default stereotype id and an owner id on a transient nested
		/// part.
		/// </summary>
		protected override void CopyToEntity(RiaSession session, GoalOrLink targetEntity, GoalOrLinkViewData sourceViewData)
		{
			// Ensure entity is still unchanged
			if ((EntityService.GetEntityVersion(targetEntity) != sourceViewData.Version))
			{
				// The version read with the view data must equal the entity's current version,
				// otherwise the write is refused and nothing below runs.
				throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
			}
			
			// Set default value in case empty
			if ((sourceViewData.StereoTypeId == null))
			{
				// Setting the default on the view data lets the stereotype lookup further down
				// resolve it like any other id.
				sourceViewData.StereoTypeId = EntityService.GetEntityId(session, SessionExtension.GetGlobalStereoTypeByName(session, "GoalOrLink"));
			}
			
			// A link stores no name of its own, so Name is always reset to empty.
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
			// Node and stereotype references are always reassigned from the view data's ids,
			// including ids that were never set.
			targetEntity.SourceNode = EntityService.QueryEntity<GoalNode>(session, sourceViewData.SourceNodeId);
			targetEntity.TargetNode = EntityService.QueryEntity<GoalNode>(session, sourceViewData.TargetNodeId);
			targetEntity.CommonGoalNode = EntityService.QueryEntity<GoalNode>(session, sourceViewData.CommonGoalNodeId);
			targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
			// A missing nested view data clears the reference on the entity.
			if ((sourceViewData.GoalOrRelationship == null))
			{
				// null entity
				targetEntity.GoalOrRelationship = null;
			}
			else
			{
				// A transient nested view data is inserted first, and the entity is then loaded by
				// the returned id so the link points at the stored object.
				if (sourceViewData.GoalOrRelationship.IsTransient)
				{
					// A newly inserted entity
					EntityId id = ViewDataServiceFactory.InsertViewData(session, sourceViewData.GoalOrRelationship);
					targetEntity.GoalOrRelationship = EntityService.QueryEntity<GoalOrRelationship>(session, id);
				}
				else
				{
					// A value change of the existing entity
					if (((targetEntity.GoalOrRelationship == null) || (sourceViewData.GoalOrRelationship.EntityId != EntityService.GetEntityId(session, targetEntity.GoalOrRelationship))))
					{
						targetEntity.GoalOrRelationship = EntityService.QueryEntity<GoalOrRelationship>(session, sourceViewData.GoalOrRelationship.EntityId);
					}
					
					ViewDataServiceFactory.UpdateViewData(session, sourceViewData.GoalOrRelationship);
				}
				
			}
			
			if ((sourceViewData.TopmostGoalOrSharedPart == null))
			{
				// null entity
				targetEntity.TopmostGoalOrSharedPart = null;
			}
			else
			{
				// A transient part needs an owner id before it can be inserted. If none is set,
				// the link's own id is used, which requires the link to be saved first when it is
				// still transient.
				if (sourceViewData.TopmostGoalOrSharedPart.IsTransient)
				{
					// A newly inserted entity
					// We need to add owner entity id in due to it's required property in wrapper class
					if ((sourceViewData.TopmostGoalOrSharedPart.OwnerEntityId == null))
					{
						// If target entity is transient, we need to save it first
						if (targetEntity.IsEntityTransient)
						{
							session.Save(targetEntity);
						}
						
						sourceViewData.TopmostGoalOrSharedPart.OwnerEntityId = EntityService.GetEntityId(session, targetEntity);
					}
					
					EntityId id = ViewDataServiceFactory.InsertViewData(session, sourceViewData.TopmostGoalOrSharedPart);
					targetEntity.TopmostGoalOrSharedPart = EntityService.QueryEntity<GoalOrSharedPart>(session, id);
				}
				else
				{
					// A value change of the existing entity
					if (((targetEntity.TopmostGoalOrSharedPart == null) || (sourceViewData.TopmostGoalOrSharedPart.EntityId != EntityService.GetEntityId(session, targetEntity.TopmostGoalOrSharedPart))))
					{
						targetEntity.TopmostGoalOrSharedPart = EntityService.QueryEntity<GoalOrSharedPart>(session, sourceViewData.TopmostGoalOrSharedPart.EntityId);
					}
					
					ViewDataServiceFactory.UpdateViewData(session, sourceViewData.TopmostGoalOrSharedPart);
				}
				
			}
			
			// The link is saved after its nested objects, so its references point at entities that
			// already exist.
			session.SaveOrUpdate(targetEntity);
		}
		
		/// <summary>
		/// A GoalDiagram parent is checked first and set as the link's diagram. An IElement parent
		/// becomes the instance's Parent. A wrapper is unwrapped and retried recursively. Any other
		/// parent yields null.
		/// </summary>
		protected override GoalOrLink CreateEntity(RiaSession session, object parentEntity)
		{
			// The default created entity type for this view data type is GoalOrLink.
			GoalOrLink result = null;
			if ((parentEntity is GoalDiagram))
			{
				GoalDiagram parent = ((GoalDiagram)(parentEntity));
				result = new GoalOrLink(session);
				result.GoalDiagram = parent;
			}
			else
			{
				if ((parentEntity is IElement))
				{
					IElement parent = ((IElement)(parentEntity));
					result = new GoalOrLink(session);
					result.Instance.Parent = parent;
				}
				else
				{
					if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
					{
						result = CreateEntity(session, ((IDomainEntityWrapper)(parentEntity)).GetInstance());
					}
					
				}
				
			}
			
			return result;
		}
		
		protected override void CopyFromEntityRevision(RiaSession session, GoalOrLinkViewData resultViewData, object parentEntity, GoalOrLinkRevision sourceEntity, int depth, IEnumerable<Filter> filter)
		{
			// The clamping works as in CopyFromEntity: depth 1 gives 0.
			int newdepth = System.Math.Max(0, (depth - 1));
			// A null revision leaves the view data untouched, because there is no default branch
			// here.
			if ((sourceEntity != null))
			{
				// For efficiency, collect child counts if query only to view data for this entity
				GrandChildCounts childCounts = null;
				// As for live entities, counts are fetched only at depth 1 and shared by both
				// nested queries.
				if ((depth == 1))
				{
					EntityId id = EntityService.GetEntityId(session, sourceEntity);
					childCounts = base.GetGrandChildCounts(session, id);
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
				if ((sourceEntity.SourceNode != null))
				{
					resultViewData.SourceNodeId = EntityService.GetEntityId(session, sourceEntity.SourceNode);
				}
				
				if ((sourceEntity.CommonGoalNode != null))
				{
					resultViewData.CommonGoalNodeId = EntityService.GetEntityId(session, sourceEntity.CommonGoalNode);
				}
				
				if ((sourceEntity.Instance.StereoType != null))
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
				}
				
				if ((sourceEntity.TargetNode != null))
				{
					resultViewData.TargetNodeId = EntityService.GetEntityId(session, sourceEntity.TargetNode);
				}
				
				// The revision copy matches CopyFromEntity except that no owner id is taken from a
				// diagram.
				if ((sourceEntity.GoalOrRelationship != null))
				{
					resultViewData.GoalOrRelationship = ViewDataServiceFactory.QueryViewData<GoalOrRelationshipViewData>(session, sourceEntity.GoalOrRelationship, newdepth, filter, childCounts);
				}
				
				if ((sourceEntity.TopmostGoalOrSharedPart != null))
				{
					resultViewData.TopmostGoalOrSharedPart = ViewDataServiceFactory.QueryViewData<GoalOrSharedPartViewData>(session, sourceEntity.TopmostGoalOrSharedPart, newdepth, filter, childCounts);
				}
				
			}
			
		}
	}
}
