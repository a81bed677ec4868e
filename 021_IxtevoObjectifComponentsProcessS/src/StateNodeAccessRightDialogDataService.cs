/*
 * Handles a state node on a state machine diagram as a dialog whose main content is the
 * access-rights view of the node's state. Reading nests a StateAccessRightDialogData built one
 * level shallower. Writing does one of three things: it clears the node's state, inserts a new
 * state from a transient nested view, or rebinds the node to the referenced state and updates it.
 * It then saves the node. CreateEntity places a new node on a diagram or under an element, and
 * unwraps wrappers first.
 */
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDataServices
{
	public class StateNodeAccessRightDialogDataService : EntityViewDataServiceBase<StateNodeAccessRightDialogData, ProcessStateMachineStateNode>
	{
		protected override void CopyFromEntity(RiaSession session, StateNodeAccessRightDialogData resultViewData, object parentEntity, ProcessStateMachineStateNode sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// The nested state sits one expansion level below the node, clamped at zero: depth 3
			// gives 2, depth 1 gives 0, and depth 0 stays 0.
			int newDepth = Math.Max(0, depth - 1);

			object elementToCopy = parentEntity;

			if (sourceEntity != null)
			{
                GrandChildCounts extraGrandChildCounts = null;

                if (depth == 1)
                {
                    EntityId parentEntityId = EntityService.GetEntityId(session, sourceEntity);
                    extraGrandChildCounts = GetGrandChildCounts(session, parentEntityId);
                }

                if (sourceEntity.State != null)
                {
                    // At depth 1 the nested view is built at depth 0 and receives the node's
                    // grandchild counts; at other depths the counts are null.
                    resultViewData.SemanticElement = ViewDataServiceFactory.QueryViewData<StateAccessRightDialogData>(session, sourceEntity.State, newDepth, filter, extraGrandChildCounts);
                }

                if (sourceEntity.StateMachineDiagram != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.StateMachineDiagram);
                }
            }
			else
			{
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }

                // Without a node, the nested view is initialised from the parent object instead of
                // from a state.
                resultViewData.SemanticElement = ViewDataServiceFactory.InitViewData<StateAccessRightDialogData>(session, elementToCopy, newDepth, filter);
            }
		}

		protected override void CopyToEntity(RiaSession session, ProcessStateMachineStateNode targetEntity, StateNodeAccessRightDialogData sourceViewData)
		{
            if (sourceViewData.SemanticElement == null)
            {
                targetEntity.State = null;
            }
			else if (sourceViewData.SemanticElement.IsTransient)
			{
				// A transient nested view stands for a new state: it is inserted first, and the
				// node then points to the state loaded by the returned id.
				EntityId entityId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.SemanticElement);
				targetEntity.State = EntityService.QueryEntity<IState>(session, entityId);
			}
			else
			{
				// The state is queried again only when the node has none or the nested view refers
				// to a different entity; the nested view's edits are applied in either case.
				if (targetEntity.State == null || sourceViewData.SemanticElement.EntityId != EntityService.GetEntityId(session, targetEntity.State))
				{
                    targetEntity.State = EntityService.QueryEntity<IState>(session, sourceViewData.SemanticElement.EntityId);
                }

                ViewDataServiceFactory.UpdateViewData(session, sourceViewData.SemanticElement);
            }

            session.SaveOrUpdate(targetEntity);
        }

		/// <summary>
		/// Creates the domain object that should be the target of CopyToEntity, given the session and the owner of the domain object to create, .
		/// </summary>
		/// <param name="session">The session to use when creating the entity.</param>
		/// <param name="parentEntity">The owner of the created entity.</param>
		/// <returns>The new domain object created.</returns>
		protected override ProcessStateMachineStateNode CreateEntity(RiaSession session, object parentEntity)
		{
			ProcessStateMachineStateNode stateNode = null;

			if (parentEntity is ProcessStateMachineDiagram)
			{
				ProcessStateMachineDiagram instance = (ProcessStateMachineDiagram)parentEntity;
				stateNode = new ProcessStateMachineStateNode(session);
				stateNode.StateMachineDiagram = instance;
			}
			else if (parentEntity is IElement)
			{
				IElement instance = (IElement)parentEntity;
				stateNode = new ProcessStateMachineStateNode(session);
				// Under a plain element, that element becomes the parent of the node's wrapped
				// instance.
				stateNode.Instance.Parent = instance;
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				stateNode = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}

			return stateNode;
		}
	}
}
