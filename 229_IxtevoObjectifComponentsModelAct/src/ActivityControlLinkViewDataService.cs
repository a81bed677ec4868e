/*
 * Converts activity control links, live or as revisions, into view data for the client and writes
 * edited view data back. Both read methods copy the layout values held on Instance and turn
 * referenced nodes and the stereotype into ids. They also fetch the linked flow as nested view
 * data one depth level lower. Only the live-entity read fills the owner and a blank nested flow
 * when there is no entity. CopyToEntity goes the other way: it resolves node ids back to elements,
 * then inserts, switches or updates the nested flow before saving. The CreateEntity overloads
 * build a link under its parent and give it the control link stereotype.
 */
#pragma warning disable 1591

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDataServices
{
	using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
	using Ixtevo.Objectif.Components.EntityComponent.Entities;
	using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
	using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers;
	using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions;
	using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;
	using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
	using Ixtevo.RiaFramework.RiaFilter;
	using Ixtevo.RiaFramework.RiaServices;
	using Ixtevo.RiaFramework.RiaViewData;
	using System;
	using System.Collections.Generic;
	using System.Linq;
	
	/// <summary>
	///  Service class for transfer of ActivityControlLinkViewData and ActivityControlLink/ActivityControlLinkRevision entities.	
	/// </summary>
	public class ActivityControlLinkViewDataService : EntityAndRevisionViewDataServiceBase<ActivityControlLinkViewData, ActivityControlLink, ActivityControlLinkRevision>
	{
		protected override void CopyFromEntity(RiaSession session, ActivityControlLinkViewData resultViewData, Object parentEntity, ActivityControlLink sourceEntity, Type entityType, Int32 depth, IEnumerable<Filter> filter)
		{
			// The nested flow is read one level shallower than this link, clamped at zero: depth 2
			// gives 1, while depth 1 and depth 0 both give 0.
			var next = Math.Max(0, depth - 1);
			var parent = parentEntity;
			if (sourceEntity != null && sourceEntity.ActivityFlow != null)
			{
				// Calculation of IsEdgeLabelVisible:
				var flow = sourceEntity.ActivityFlow;
				var element = flow.SourceModelActivityElement;
				// The edge label is shown when the flow has a non-empty guard, or when its source
				// element has more than one outgoing control flow. For example, no guard with two
				// outgoing control flows gives true, and no guard with one gives false. Without a
				// flow this value is not assigned here.
				resultViewData.IsEdgeLabelVisible = !string.IsNullOrEmpty(flow.Guard) || element.OutgoingModelActivityFlow.Count(f => f.Kind == ActivityFlowKind.ControlFlow) > 1;
			}
			if (sourceEntity != null)
			{
				var grandchildCounts = default(GrandChildCounts);
				// Grandchild counts are computed only when depth is exactly 1. At every other
				// depth the default value is passed on to the nested flow query.
				if (depth == 1)
				{	var ownerId = EntityService.GetEntityId(session, sourceEntity);
					grandchildCounts = GetGrandChildCounts(session, ownerId);
				}
		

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

				// When Target or Source is null, the matching id is not assigned and the view data
				// keeps whatever value it already had.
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
		
			
				if (sourceEntity.ActivityFlow != null)
				{	// need to check for null, could be undefined due to query
					// The flow is queried with the reduced depth and the grandchild counts
					// gathered above.
					resultViewData.ActivityFlow = ViewDataServiceFactory.QueryViewData<ActivityControlLinkSingleSemanticViewData>(session, sourceEntity.ActivityFlow, next, filter, grandchildCounts); 
				}

	

				if (sourceEntity.ActivityDiagram != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ActivityDiagram);
				}
	
			}
			else
			{
				// With no entity, the owner comes from the parent if there is one, and
				// ActivityFlow gets freshly initialised view data built against that parent. A new
				// link therefore reaches the client already holding a flow.
				if (parentEntity != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
				resultViewData.ActivityFlow = ViewDataServiceFactory.InitViewData<ActivityControlLinkSingleSemanticViewData>(session, parent, next, filter);
			}
		}

		protected override void CopyToEntity(RiaSession session, ActivityControlLink targetEntity, ActivityControlLinkViewData sourceViewData)
		{
		
	

		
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
		

		    // Both node ids are resolved back to diagram elements without a check, so whatever id
		    // the view data carries is handed straight to QueryEntity.
		    targetEntity.Instance.Target = EntityService.QueryEntity<IDiagramElement>(session, sourceViewData.TargetNodeId);
			
		    targetEntity.Instance.Source = EntityService.QueryEntity<IDiagramElement>(session, sourceViewData.SourceNodeId);
			
			
			// The nested flow is handled in three cases. Null clears the link's flow. A transient
			// flow is inserted first and the link is pointed at the newly created entity. An
			// existing flow is re-bound only when its id differs from the link's current flow, and
			// is then updated.
			if (sourceViewData.ActivityFlow == null)
				targetEntity.ActivityFlow = null;
			else if (sourceViewData.ActivityFlow.IsTransient)
			{
				EntityId activityFlow_id = ViewDataServiceFactory.InsertViewData(session, sourceViewData.ActivityFlow);
				targetEntity.ActivityFlow = EntityService.QueryEntity<ModelActivityFlow>(session, activityFlow_id);
			}
			else
			{
				if (targetEntity.ActivityFlow == null || sourceViewData.ActivityFlow.EntityId != EntityService.GetEntityId(session, targetEntity.ActivityFlow))
					targetEntity.ActivityFlow = EntityService.QueryEntity<ModelActivityFlow>(session, sourceViewData.ActivityFlow.EntityId);
				// The update runs even when the flow reference did not change, so edits made to
				// the flow's own fields are stored too.
				ViewDataServiceFactory.UpdateViewData(session, sourceViewData.ActivityFlow);
			}
		
		
		
		
		

		
			// The link is saved only after every field and the flow reference have been assigned.
			session.SaveOrUpdate(targetEntity);

			
		}

		protected override ActivityControlLink CreateEntity(RiaSession session, Object parentEntity, ActivityControlLinkViewData sourceViewData)
		{
			// Creation is delegated to the parent-based overload, and the new link starts with an
			// empty name and the global control link stereotype.
			var link = this.CreateEntity(session, parentEntity);
			link.Name = string.Empty;			
			link.StereoType = session.GetGlobalStereoTypeByName(Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityCommon.STEREOTYPE.ACTIVITY_CONTROL_LINK);
			return link;

		}

		/// <summary>
		/// Parent types are tested in order and the first match wins. An ActivityDiagram becomes
		/// the link's diagram, and an IElement becomes Instance.Parent. A domain wrapper is
		/// unwrapped and the method recurses on its instance, and any other parent type leaves the
		/// result null.
		/// </summary>
		protected override ActivityControlLink CreateEntity(RiaSession session, Object parentEntity)
		{
			var resultEntity = default(ActivityControlLink);
			if (parentEntity is ActivityDiagram)
			{
				var activityDiagram = (ActivityDiagram)parentEntity;
				resultEntity = new ActivityControlLink(session);
				resultEntity.ActivityDiagram = activityDiagram;
			}

			else if (parentEntity is IElement)
			{
				var owner = (IElement)parentEntity;
				resultEntity = new ActivityControlLink(session);
				resultEntity.Instance.Parent = owner;
			}

			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				resultEntity = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}

			return resultEntity;

		}

		/// <summary>
		/// Mirrors CopyFromEntity for revisions, but has no branch for a null revision, so in that
		/// case the view data is left untouched.
		/// </summary>
		protected override void CopyFromEntityRevision(RiaSession session, ActivityControlLinkViewData resultViewData, Object parentEntity, ActivityControlLinkRevision sourceEntity, Int32 depth, IEnumerable<Filter> filter)
		{
			var next = Math.Max(0, depth - 1);
			if (sourceEntity != null && sourceEntity.ActivityFlow != null)
			{
				// Calculation of IsEdgeLabelVisible:
				var flow = sourceEntity.ActivityFlow;
				var element = flow.SourceModelActivityElement;
				resultViewData.IsEdgeLabelVisible = !string.IsNullOrEmpty(flow.Guard) || element.OutgoingModelActivityFlow.Count(f => f.Kind == ActivityFlowKind.ControlFlow) > 1;
			}
			if (sourceEntity != null)
			{
				var grandchildCounts = default(GrandChildCounts);
				if (depth == 1)
				{	var ownerId = EntityService.GetEntityId(session, sourceEntity);
					grandchildCounts = GetGrandChildCounts(session, ownerId);
				}
		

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
		
			
				if (sourceEntity.ActivityFlow != null)
				{	// need to check for null, could be undefined due to query
					resultViewData.ActivityFlow = ViewDataServiceFactory.QueryViewData<ActivityControlLinkSingleSemanticViewData>(session, sourceEntity.ActivityFlow, next, filter, grandchildCounts); 
				}

	

	
			}
		}
	}
}

#pragma warning restore 1591
