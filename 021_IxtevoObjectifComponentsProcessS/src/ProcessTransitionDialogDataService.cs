/*
 * Converts a transition type entity to and from the transition dialog view data, in both
 * directions. CopyFromEntity reads the event first, then loads the current user's dialog settings,
 * the note, the state machine and owner ids, and nested element and transition configuration view
 * data, and finally the event view data one level shallower. CopyToEntity first settles which
 * event the transition points to, then writes settings, state machine, note and the nested view
 * data back before saving. CreateEntity attaches a new transition to a state machine or element,
 * unwrapping entity wrappers first.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDataServices
{
	/// <summary>
	/// Viewdata service for ProcessTransitionDialogData and its derivates.
	/// </summary>
	public  class ProcessTransitionDialogDataService
		: EntityViewDataServiceBase<ProcessTransitionDialogData, Ixtevo.Objectif.Components.EntityComponent.Entities.ITransitionType>
	{
		/// <summary>
		/// Populates the view data from restored entity.
		/// </summary>
		/// <param name="session">User session.</param>
		/// <param name="resultViewData">View data which will be returned to the client.</param>
		/// <param name="parentEntity">The parent entity of source entity.</param>
		/// <param name="sourceEntity">Source data of view data population.</param>
		/// <param name="entityType">Given entity type.</param>
		/// <param name="depth">Number of additional recursion in entity/viewdata hierarchy.</param>
		/// <param name="filter">Additional filtering parameters.</param>
		protected override void CopyFromEntity(RiaSession session, ProcessTransitionDialogData resultViewData, object parentEntity, Ixtevo.Objectif.Components.EntityComponent.Entities.ITransitionType sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// The event view data is loaded one level shallower, clamped at zero: depth 3 gives 2,
			// and depth 0 gives 0 rather than -1.
			int deeperDepth = Math.Max(0, depth - 1);
			Ixtevo.Objectif.Components.EntityComponent.Entities.IEventType event_entity = null;

			{
				// The event is read up front so that the final block can use it however the middle
				// block branches.
				event_entity = sourceEntity != null ? sourceEntity.EventType : null; }

			{

				DatabaseUser currentUser = session.GetDatabaseUser();
				resultViewData.DialogSettings = SettingsServices.GetDialogSettings(session, currentUser, resultViewData.GetType());
			}

			{
				
				if (sourceEntity != null)
				{
	  			if (depth == 1) {
					EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
					
					GetGrandChildCounts(session, entityId);
				}
					resultViewData.Note = sourceEntity.Note;
					if (sourceEntity.StateMachine != null)
					{
						resultViewData.StateMachineId = EntityService.GetEntityId(session, sourceEntity.StateMachine);
					}

					// The element and configuration views are queried on the same transition at
					// the full depth; only the event view is made shallower.
					resultViewData.Element = ViewDataServiceFactory.QueryViewData<Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ElementViewData>(session, sourceEntity, entityType, depth, filter);
					resultViewData.TransitionConfiguration = ViewDataServiceFactory.QueryViewData<ProcessTransitionConfigurationData>(session, sourceEntity, entityType, depth, filter);
					if (sourceEntity.Owner != null)
					{
						resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
					}
				}
				else
				{
					// With no source entity, the view describes a transition that does not exist
					// yet, so ownership comes from the parent.
					if (parentEntity != null)
					{
						resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
					}

					// With no source, the nested views are initialized from the parent instead of
					// being queried from an entity.
					resultViewData.Element = ViewDataServiceFactory.InitViewData<Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ElementViewData>(session, parentEntity, entityType, depth, filter);
					resultViewData.TransitionConfiguration = ViewDataServiceFactory.InitViewData<ProcessTransitionConfigurationData>(session, parentEntity, entityType, depth, filter);
				}
			}



			{
				if (event_entity != null)
				{
					resultViewData.Event = ViewDataServiceFactory.QueryViewData<ProcessEventViewData>(session, event_entity, deeperDepth, filter);
				}
			}

		}

		/// <summary>
		/// Populates the entity form given view data.
		/// </summary>
		/// <param name="session">User session.</param>
		/// <param name="targetEntity">Target entity.</param>
		/// <param name="sourceViewData">Source view data.</param>
		protected override void CopyToEntity(RiaSession session, Ixtevo.Objectif.Components.EntityComponent.Entities.ITransitionType targetEntity, ProcessTransitionDialogData sourceViewData)
		{
			// The old event is removed only when the client cleared it, it has no stereotype, and
			// this is the only transition of the state machine using it. If two transitions share
			// the event, the count is 2 and it is kept.
			if (sourceViewData.Event == null && targetEntity.EventType != null && targetEntity.EventType.StereoType == null &&
				targetEntity.StateMachine.Transitions.Count(t => t.EventType == targetEntity.EventType) == 1)
			{
				targetEntity.EventType.Remove();
			}

			// This link is cleared even when the event entity was kept because other transitions
			// still use it.
			if (sourceViewData.Event == null)
			{
				targetEntity.EventType = null;
			}
			else if (string.IsNullOrEmpty(sourceViewData.Event.Id))
			{
				// A transition being created may have no state machine yet, so it falls back to
				// the id sent in the view data.
				IStateMachine stateMachine = targetEntity.StateMachine ?? EntityService.QueryEntity<IStateMachine>(session, sourceViewData.StateMachineId);
				// Names are matched within that state machine, so a typed name reuses an existing
				// event instead of creating a duplicate. With several matches, the first one wins.
				Ixtevo.Objectif.Components.EntityComponent.Entities.IEventType existingEvent = stateMachine != null ? stateMachine.Events.FirstOrDefault(e => e.Name == sourceViewData.Event.Name) : null;
				if (existingEvent != null)
				{
					targetEntity.EventType = existingEvent;
				}
				else
				{
					// The new event is inserted through its own view data service, and the entity
					// is then loaded back by the returned id.
					EntityId eventEntityId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.Event);
					targetEntity.EventType = EntityService.QueryEntity<IEventType>(session, eventEntityId);
				}
			}
			else
			{
				// The link is replaced only when the client picked a different event. Either way,
				// the event's own fields are updated next.
				if (targetEntity.EventType == null || sourceViewData.Event.EntityId != EntityService.GetEntityId(session, targetEntity.EventType))
				{
					targetEntity.EventType = EntityService.QueryEntity<IEventType>(session, sourceViewData.Event.EntityId);
				}
				
				ViewDataServiceFactory.UpdateViewData(session, sourceViewData.Event);
			}

			SettingsServices.UpdateDialogSettings(session, sourceViewData.DialogSettings, sourceViewData.GetType());
			// The state machine is overwritten from the view data only after the event handling
			// above, which reads the previous value.
			targetEntity.StateMachine = EntityService.QueryEntity<IStateMachine>(session, sourceViewData.StateMachineId);
			targetEntity.Note = sourceViewData.Note;

			if (sourceViewData.Element != null)
			{
				// Nested view data writes into the same transition entity, not into a separate
				// one.
				ViewDataServiceFactory.UpdateViewData(session, targetEntity, sourceViewData.Element);
			}

			if (sourceViewData.TransitionConfiguration != null)
			{
				ViewDataServiceFactory.UpdateViewData(session, targetEntity, sourceViewData.TransitionConfiguration);
			}

			session.SaveOrUpdate(targetEntity);
		}

		/// <summary>
		/// Create instances for the entity.
		/// </summary>
		/// <param name="session">User session.</param>
		/// <param name="parentEntity">Parent of the created entity</param>
		/// <returns>Created instance.</returns>


		protected override Ixtevo.Objectif.Components.EntityComponent.Entities.ITransitionType CreateEntity(RiaSession session, object parentEntity, ProcessTransitionDialogData sourceViewData)
		{
			// Creation is delegated to the parent-based overload, and the new transition starts
			// with an empty name.
			Ixtevo.Objectif.Components.EntityComponent.Entities.ITransitionType result = CreateEntity(session, parentEntity);
			result.Name = string.Empty;

			return result;
		}

		protected override Ixtevo.Objectif.Components.EntityComponent.Entities.ITransitionType CreateEntity(RiaSession session, object parentEntity)
		{
			Ixtevo.Objectif.Components.EntityComponent.Entities.ITransitionType result = null;
			// A state machine parent is checked first; any other element becomes the generic
			// parent.
			if (parentEntity is Ixtevo.Objectif.Components.EntityComponent.Entities.IStateMachine)
			{
				Ixtevo.Objectif.Components.EntityComponent.Entities.IStateMachine parentStateMachine = (Ixtevo.Objectif.Components.EntityComponent.Entities.IStateMachine)parentEntity;

				result = new Ixtevo.Objectif.Components.EntityComponent.Entities.ITransitionType();
				result.StateMachine = parentStateMachine;
			}
			else if (parentEntity is Ixtevo.Objectif.Components.EntityComponent.Entities.IElement)
			{
				Ixtevo.Objectif.Components.EntityComponent.Entities.IElement parentElement = (Ixtevo.Objectif.Components.EntityComponent.Entities.IElement)parentEntity;

				result = new Ixtevo.Objectif.Components.EntityComponent.Entities.ITransitionType();
				result.Parent = parentElement;
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				// Wrappers are unwrapped and creation is retried on the wrapped instance, so the
				// checks above also apply through a wrapper.
				result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}

			return result;
		}
	}
}
