/*
 * Maps a transition link between diagram nodes across its persisted entity, its stored revisions
 * and the client view data, following the same pattern as the state node service but with edge
 * geometry in place of box layout. Reads copy label placement, waypoints and join kind, turn the
 * source and target endpoints into entity ids, and fetch the transition type's view data one level
 * shallower through ViewDataServiceFactory. Writes copy the geometry back, resolve both endpoints
 * again from their ids, insert or update the transition type, and save the link. New links are
 * attached to a diagram or a parent element and get the global stereotype for the link type.
 */
using System;
using System.Collections.Generic;

using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappersRevisions;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDataServices
{
	public class ProcessStateMachineTransitionLinkViewDataService : EntityAndRevisionViewDataServiceBase<ProcessStateMachineTransitionLinkViewData, ProcessStateMachineTransitionLink, ProcessStateMachineTransitionLinkRevision>
	{
		protected override void CopyFromEntity(RiaSession session, ProcessStateMachineTransitionLinkViewData resultViewData, object parentEntity, ProcessStateMachineTransitionLink sourceEntity,
			Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// The same clamp applies: depth 2 gives 1 for the transition type, while depths 0 and
			// 1 give 0.
			int newDepth			= Math.Max(0, depth -1);
			object viewDataParent	= parentEntity;
			if (sourceEntity != null)
			{
                // Grandchild counts are fetched only at depth 1 and passed to the transition type
                // query; otherwise null goes on.
                GrandChildCounts grandChildCounts = null;
                if (depth == 1)
                {
                    EntityId id = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, id);
                }

				resultViewData.IsEdgeLabelVisible			= sourceEntity.Instance.IsEdgeLabelVisible;
				resultViewData.WaypointsAsString			= sourceEntity.Instance.WaypointsAsString;
				resultViewData.EdgeLabelX					= sourceEntity.Instance.EdgeLabelX;
				resultViewData.EdgeLabelY					= sourceEntity.Instance.EdgeLabelY;
				resultViewData.EdgeLabelAnchor				= sourceEntity.Instance.EdgeLabelAnchor;
				resultViewData.CurrentEdgeJoinKind			= sourceEntity.Instance.CurrentEdgeJoinKind;

				// Endpoints travel as entity ids, not as nested view data, and a missing endpoint
				// leaves the matching id field as the view data already had it.
				if (sourceEntity.Instance.Target != null)
				{
					resultViewData.TargetNodeId = EntityService.GetEntityId(session, sourceEntity.Instance.Target);
				}

				if (sourceEntity.Instance.Source != null)
				{
					resultViewData.SourceNodeId = EntityService.GetEntityId(session, sourceEntity.Instance.Source);
				}

				if (sourceEntity.TransitionType != null)
				{
					resultViewData.TransitionType = ViewDataServiceFactory.QueryViewData<ProcessStateMachineTransitionLinkSemanticViewData>(session, sourceEntity.TransitionType, newDepth, filter, grandChildCounts);
				}
				// Only a diagram owner fills OwnerEntityId, so a link created under a plain
				// element gets none from this branch.
				if (sourceEntity.StateMachineDiagram != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.StateMachineDiagram);
				}
			}
			else
			{
				// With no source entity this builds blank view data for a new link: the owner
				// comes from the parent and the transition type is initialised against that
				// parent, while the endpoint ids stay unset here.
				if (parentEntity != null)
				{
					resultViewData.OwnerEntityId				= EntityService.GetEntityId(session, parentEntity);
				}
				resultViewData.TransitionType				= ViewDataServiceFactory.InitViewData<ProcessStateMachineTransitionLinkSemanticViewData>(session, viewDataParent, newDepth, filter);
			}
		}

		protected override void CopyToEntity(RiaSession session, ProcessStateMachineTransitionLink targetEntity, ProcessStateMachineTransitionLinkViewData sourceViewData)
		{
			targetEntity.Instance.IsEdgeLabelVisible		= sourceViewData.IsEdgeLabelVisible;
			targetEntity.Instance.WaypointsAsString			= sourceViewData.WaypointsAsString;
			targetEntity.Instance.EdgeLabelX				= sourceViewData.EdgeLabelX;
			targetEntity.Instance.EdgeLabelY				= sourceViewData.EdgeLabelY;
			targetEntity.Instance.EdgeLabelAnchor			= sourceViewData.EdgeLabelAnchor;
			targetEntity.Instance.CurrentEdgeJoinKind		= sourceViewData.CurrentEdgeJoinKind;

            // Both endpoints are looked up from their ids on every write, whether or not they
            // changed, so the client's SourceNodeId and TargetNodeId decide the link's ends each
            // time.
            targetEntity.Instance.Source = EntityService.QueryEntity<IDiagramElement>(session, sourceViewData.SourceNodeId);
            targetEntity.Instance.Target = EntityService.QueryEntity<IDiagramElement>(session, sourceViewData.TargetNodeId);

            // A null transition type on the client detaches it from the link.
            if (sourceViewData.TransitionType == null)
			{
				targetEntity.TransitionType = null;
			}
			else
			{
				if (sourceViewData.TransitionType.IsTransient)
				{
					// The insert comes first because the new transition type has an entity id only
					// afterwards; the link is then pointed at the stored entity by that id.
					var entityId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.TransitionType);
					targetEntity.TransitionType = EntityService.QueryEntity<ITransitionType>(session, entityId);
				}
				else
				{
					// A persisted type is queried again only when its id differs from the one the
					// link holds, and in either case UpdateViewData writes the client's edits to
					// it.
					if (targetEntity.TransitionType == null || sourceViewData.TransitionType.EntityId != EntityService.GetEntityId(session, targetEntity.TransitionType))
					{
						targetEntity.TransitionType = EntityService.QueryEntity<ITransitionType>(session, sourceViewData.TransitionType.EntityId);
					}

					ViewDataServiceFactory.UpdateViewData(session, sourceViewData.TransitionType);
				}
			}
			// The save comes after the endpoints and the type are resolved, so the link is stored
			// with all of them.
			session.SaveOrUpdate(targetEntity);
		}

        protected override ProcessStateMachineTransitionLink CreateEntity(RiaSession session, object parentEntity, ProcessStateMachineTransitionLinkViewData sourceViewData)
        {
            // The parent must be one the two-argument overload accepts; otherwise entity is null
            // and setting Name throws. Links start with an empty name, where state nodes get a
            // fixed one.
            var entity = CreateEntity(session, parentEntity);
            entity.Name = string.Empty;

            // Try to set created TransitionLink's semantics to the latest StateMachineTransitionLink Definion
            entity.StereoType = SessionExtension.GetGlobalStereoTypeByType(session, typeof(ProcessStateMachineTransitionLink));

            return entity;
        }

        /// <summary>
        /// The parent may be a diagram, a plain element, or a wrapper, which is unwrapped and
        /// passed back through this method. Any other parent gives null, and a null parent throws at
        /// the GetType call.
        /// </summary>
        protected override ProcessStateMachineTransitionLink CreateEntity(RiaSession session, object parentEntity)
        {
			ProcessStateMachineTransitionLink entity = null;
			// The diagram test comes before the IElement test, so a parent that matches both
			// becomes the link's diagram.
			if (parentEntity is ProcessStateMachineDiagram)
			{
				ProcessStateMachineDiagram diagram = (ProcessStateMachineDiagram)parentEntity;
				entity = new ProcessStateMachineTransitionLink(session);
				entity.StateMachineDiagram = diagram;
			}
			else if (parentEntity is IElement)
			{
				IElement iparentEntity = (IElement)parentEntity;
				entity = new ProcessStateMachineTransitionLink(session);
				entity.Instance.Parent = iparentEntity;
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return entity;
		}

		protected override void CopyFromEntityRevision(RiaSession session, ProcessStateMachineTransitionLinkViewData resultViewData, object parentEntity, 
			ProcessStateMachineTransitionLinkRevision sourceEntity, int depth, IEnumerable<Filter> filter)
		{
			int newDepth			= Math.Max(0, depth -1);
			// Revision reads have no null branch and never set OwnerEntityId, so a null revision
			// returns the view data unchanged.
			if (sourceEntity != null)
			{
                GrandChildCounts grandChildCounts = null;
                if (depth == 1)
                {
                    EntityId id = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, id);
                }

				resultViewData.IsEdgeLabelVisible			= sourceEntity.Instance.IsEdgeLabelVisible;
				resultViewData.WaypointsAsString			= sourceEntity.Instance.WaypointsAsString;
				resultViewData.EdgeLabelX					= sourceEntity.Instance.EdgeLabelX;
				resultViewData.EdgeLabelY					= sourceEntity.Instance.EdgeLabelY;
				resultViewData.EdgeLabelAnchor				= sourceEntity.Instance.EdgeLabelAnchor;
				resultViewData.CurrentEdgeJoinKind			= sourceEntity.Instance.CurrentEdgeJoinKind;

				// Endpoint ids are read from the revision's instance in the same way as for the
				// live link.
				if (sourceEntity.Instance.Target != null)
				{
					resultViewData.TargetNodeId = EntityService.GetEntityId(session, sourceEntity.Instance.Target);
				}

				if (sourceEntity.Instance.Source != null)
				{
					resultViewData.SourceNodeId = EntityService.GetEntityId(session, sourceEntity.Instance.Source);
				}

				if (sourceEntity.TransitionType != null)
				{
					resultViewData.TransitionType = ViewDataServiceFactory.QueryViewData<ProcessStateMachineTransitionLinkSemanticViewData>(session, sourceEntity.TransitionType, newDepth, filter, grandChildCounts);
				}
			}
		}
	}
}
