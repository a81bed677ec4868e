/*
 * Maps a state node of a state machine diagram between its persisted entity, its stored revisions
 * and the view data sent to the client, covering layout (position, size, stacking order) and the
 * attached state element. Reads go through CopyFromEntity or CopyFromEntityRevision, which copy
 * layout directly and hand the state to ViewDataServiceFactory one level shallower. Writes go
 * through CopyToEntity, which also inserts or updates the state's view data before saving the
 * node. New nodes come from the CreateEntity overloads, which attach the node to a diagram or a
 * parent element and give it the global stereotype for the node type.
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
	public class ProcessStateMachineStateNodeViewDataService : EntityAndRevisionViewDataServiceBase<ProcessStateMachineStateNodeViewData, ProcessStateMachineStateNode, ProcessStateMachineStateNodeRevision>
	{
		protected override void CopyFromEntity(RiaSession session, ProcessStateMachineStateNodeViewData resultViewData, object parentEntity, ProcessStateMachineStateNode sourceEntity,
			Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// Child depth never drops below zero: depth 3 gives 2 for the state, while depth 0 and
			// depth 1 both give 0.
			int newDepth			= Math.Max(0, depth -1);
			object viewDataParent	= parentEntity;
			if (sourceEntity != null)
			{
                // Grandchild counts are fetched only when this node is read at depth 1; at any
                // other depth null is passed on to the state query.
                GrandChildCounts grandChildCounts = null;
                if (depth == 1)
                {
                    EntityId id = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, id);
                }

				resultViewData.ZIndex				= sourceEntity.Instance.ZIndex;
				resultViewData.Width				= sourceEntity.Instance.Width;
				resultViewData.X					= sourceEntity.Instance.X;
				resultViewData.Y					= sourceEntity.Instance.Y;
				resultViewData.Height				= sourceEntity.Instance.Height;

				// A node without a state leaves SemanticElement as the view data already had it.
				if (sourceEntity.State != null)
				{
					resultViewData.SemanticElement = ViewDataServiceFactory.QueryViewData<ProcessStateMachineStateNodeSemanticViewData>(session, sourceEntity.State, newDepth, filter, grandChildCounts);
				}
				// Only a diagram owner fills OwnerEntityId here, so a node attached to a plain
				// parent element gets no owner id from this branch.
				if (sourceEntity.StateMachineDiagram != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.StateMachineDiagram);
				}
			}
			else
			{
				// A null source entity means blank view data for a node that does not exist yet:
				// the owner comes from the given parent, and the state view data is initialised
				// against that parent rather than queried.
				if (parentEntity != null)
				{
					resultViewData.OwnerEntityId				= EntityService.GetEntityId(session, parentEntity);
				}
				resultViewData.SemanticElement = ViewDataServiceFactory.InitViewData<ProcessStateMachineStateNodeSemanticViewData>(session, viewDataParent, newDepth, filter);
			}
		}

		protected override void CopyToEntity(RiaSession session, ProcessStateMachineStateNode targetEntity, ProcessStateMachineStateNodeViewData sourceViewData)
		{
			targetEntity.Instance.ZIndex				= sourceViewData.ZIndex;
			targetEntity.Instance.Width					= sourceViewData.Width;
			targetEntity.Instance.X						= sourceViewData.X;
			targetEntity.Instance.Y						= sourceViewData.Y;
			targetEntity.Instance.Height				= sourceViewData.Height;

			// A client that clears SemanticElement detaches the state from the node.
			if (sourceViewData.SemanticElement == null)
			{
				targetEntity.State = null;
			}
			else
			{
				// The transient state is inserted first because its entity id exists only after
				// InsertViewData; the node is then pointed at the stored state by that id.
				if (sourceViewData.SemanticElement.IsTransient)
				{
					var entityId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.SemanticElement);
					targetEntity.State = EntityService.QueryEntity<IState>(session, entityId);
				}
				else
				{
					// The node is re-pointed only when the client chose a different state, and in
					// both cases UpdateViewData then writes the client's edits to the state
					// itself.
					if (targetEntity.State == null || sourceViewData.SemanticElement.EntityId != EntityService.GetEntityId(session, targetEntity.State))
					{
						targetEntity.State = EntityService.QueryEntity<IState>(session, sourceViewData.SemanticElement.EntityId);
					}

					ViewDataServiceFactory.UpdateViewData(session, sourceViewData.SemanticElement);
				}
			}
			// Saving last stores the layout and the state link together.
			session.SaveOrUpdate(targetEntity);
		}

	    protected override ProcessStateMachineStateNode CreateEntity(RiaSession session, object parentEntity, ProcessStateMachineStateNodeViewData sourceViewData)
	    {
	        // Requires a parent that the two-argument overload accepts; for any other parent,
	        // entity is null here and the Name assignment throws.
	        ProcessStateMachineStateNode entity = CreateEntity(session, parentEntity);
	        entity.Name = "StateMachineStateNode";

            // Try to set created StateNode's semantics to the latest StateMachineStateNode Definion
	        entity.StereoType = SessionExtension.GetGlobalStereoTypeByType(session, typeof(ProcessStateMachineStateNode));

	        return entity;
	    }

        /// <summary>
        /// The parent may be a diagram, a plain element, or a wrapper, which is unwrapped and
        /// passed back through this method. Any other parent gives null, and a null parent throws at
        /// the GetType call.
        /// </summary>
        protected override ProcessStateMachineStateNode CreateEntity(RiaSession session, object parentEntity)
        {
			ProcessStateMachineStateNode entity = null;
			// The diagram test runs before the IElement test, so a parent that matches both
			// becomes the node's diagram, not its instance parent.
			if (parentEntity is ProcessStateMachineDiagram)
			{
				ProcessStateMachineDiagram diagram = (ProcessStateMachineDiagram)parentEntity;
				entity = new ProcessStateMachineStateNode(session);
				entity.StateMachineDiagram = diagram;
			}
			else if (parentEntity is IElement)
			{
				IElement iparentEntity = (IElement)parentEntity;
				entity = new ProcessStateMachineStateNode(session);
				entity.Instance.Parent = iparentEntity;
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return entity;
		}

		protected override void CopyFromEntityRevision(RiaSession session, ProcessStateMachineStateNodeViewData resultViewData, object parentEntity, 
			ProcessStateMachineStateNodeRevision sourceEntity, int depth, IEnumerable<Filter> filter)
		{
			int newDepth			= Math.Max(0, depth -1);
			// Unlike CopyFromEntity there is no branch for a null revision, so the view data stays
			// as passed in, and OwnerEntityId is never filled from a revision.
			if (sourceEntity != null)
			{
                GrandChildCounts grandChildCounts = null;
                if (depth == 1)
                {
                    EntityId id = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, id);
                }

				resultViewData.ZIndex				= sourceEntity.Instance.ZIndex;
				resultViewData.Width				= sourceEntity.Instance.Width;
				resultViewData.X					= sourceEntity.Instance.X;
				resultViewData.Y					= sourceEntity.Instance.Y;
				resultViewData.Height				= sourceEntity.Instance.Height;

				if (sourceEntity.State != null)
				{
					resultViewData.SemanticElement = ViewDataServiceFactory.QueryViewData<ProcessStateMachineStateNodeSemanticViewData>(session, sourceEntity.State, newDepth, filter, grandChildCounts);
				}
			}
		}
	}
}
