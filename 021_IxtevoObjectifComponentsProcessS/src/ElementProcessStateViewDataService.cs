/*
 * Maps an element's process state to view data and back. Reading resolves the current state,
 * falling back to the state machine's initial state, then exposes that state's outgoing
 * transitions through ViewDataServiceFactory. Writing first repairs the element's current state
 * and then optionally fires a state-change event through StateHandler before saving. Revisions are
 * read through a separate path that returns an empty transition collection.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterServer;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDataServices
{
	public class ElementProcessStateViewDataService : EntityAndRevisionViewDataServiceBase<ElementProcessStateViewData, IElement, IElementRevision>
	{
		protected override void CopyFromEntity(RiaSession session, ElementProcessStateViewData resultViewData, object parentEntity, IElement sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			int newDepth = Math.Max(0, depth - 1);

			IEnumerable<ITransitionType> outgoingTransitions = new List<ITransitionType>();
			if (sourceEntity != null)
			{
				IState currentState = sourceEntity.CurrentState;
				// A missing current state is not stored here; the initial state of the element's
				// context is only used to fill the view data.
				if (sourceEntity.CurrentState == null)
				{
					currentState = sourceEntity.GetInitialState(session, sourceEntity.GetElementContext(session));
				}

				if (currentState != null)
				{
					// The state id and name stay unset when neither a current nor an initial state
					// exists, and the transitions then stay the empty list.
					resultViewData.CurrentStateId = EntityService.GetEntityId(session, currentState);
					resultViewData.CurrentStateName = currentState.Name;
					outgoingTransitions = currentState.OutgoingTransitions;
				}
			}

			if (sourceEntity != null)
			{
				// Grandchild counts are computed only for top-level queries at depth 1.
				if (depth == 1)
				{
					EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
					GetGrandChildCounts(session, entityId);
				}

				if (sourceEntity.Owner != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
				}
			}
			else if (parentEntity != null)
			{
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}

			// The transitions are queried with the unchanged depth and filter, so nested
			// transition view data see the same depth as this call.
			resultViewData.OutgoingTransitions = ViewDataServiceFactory.QueryViewDataCollection<ProcessTransitionTypeViewData>(session, outgoingTransitions, depth, filter);
		}

		protected override void CopyToEntity(RiaSession session, IElement targetEntity, ElementProcessStateViewData sourceViewData)
		{
			// The element's state is normalised before any event is raised, so ChangeState always
			// starts from a state the context allows when one can be found.
			if (targetEntity.CurrentState == null)
			{
				targetEntity.CurrentState = targetEntity.GetInitialState(session, targetEntity.GetElementContext(session));
			}
			else
			{
				IStateMachine statemachine = targetEntity.GetContextStateMachine(session, targetEntity.GetElementContext(session));
				
				if(statemachine != null)
				{
					// A current state that the context's state machine does not contain is reset
					// to the initial state. If no state machine is found, the state is left as it
					// is.
					if (!statemachine.States.Contains(targetEntity.CurrentState))
					{
						targetEntity.CurrentState = targetEntity.GetInitialState(session, targetEntity.GetElementContext(session));
					}
				}
			}

			// A null RaiseEventId only saves the element; otherwise the event id is handed to
			// StateHandler to move it to a new state.
			if (sourceViewData.RaiseEventId != null)
			{
				StateHandler.ChangeState(session, targetEntity, sourceViewData.RaiseEventId);
			}

			session.SaveOrUpdate(targetEntity);
		}

		/// <summary>
		/// Only IElement parents get a new owned child element; a domain wrapper is unwrapped and
		/// retried recursively.
		/// </summary>
		protected override IElement CreateEntity(RiaSession session, object parentEntity)
		{
			IElement e = null;
			if (parentEntity is IElement)
			{
				IElement ieParentEntity = parentEntity as IElement;
				e = new IElement();
				ieParentEntity.AddItemToOwnedElements(e);
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				e = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}

			// Null comes back for any other parent type.
			return e;
		}

		protected override void CopyFromEntityRevision(RiaSession session, ElementProcessStateViewData resultViewData, object parentEntity, IElementRevision sourceEntity, int depth, IEnumerable<Filter> filter)
		{
			int newDepth = Math.Max(0, depth - 1);

			// The list is never filled, so revision view data always carry an empty transition
			// collection.
			IEnumerable<ITransitionTypeRevision> outgoingTransitions = new List<ITransitionTypeRevision>();
			if (sourceEntity != null && depth == 1)
			{
				EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
				GetGrandChildCounts(session, entityId);
			}

			resultViewData.OutgoingTransitions = ViewDataServiceFactory.QueryViewDataCollection<ProcessTransitionTypeViewData>(session, outgoingTransitions, depth, filter);
		}
	}
}
