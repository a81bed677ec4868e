/*
 * Fills client view data for state stereotypes, states and transitions from both live entities and
 * their revisions, and creates and updates states from view data. Each service overrides hooks of
 * a generic base class that receive the session, the view data to fill, the parent, the source
 * object, a depth and filters. Child collections are handed back to ViewDataServiceFactory with
 * the same depth. Single children get one level less. Grand-child counts are only queried when
 * depth is exactly 1. StateViewDataService also merges transitions of any-states into a state's
 * own transitions and filters them by event before conversion.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;

using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;
using NHibernate.Criterion;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
	#region ElementStateStereoTypeViewDataService

	/// <summary>
	/// Implementation of IElementStateStereoTypeViewDataService
	/// </summary>
	public class ElementStateStereoTypeViewDataService
		: EntityAndRevisionViewDataServiceBase<ElementStateStereoTypeViewData, Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType, Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision>
	{

		/// <see cref="ViewDataServiceBase{TViewData, TEntity}" />
		protected override void CopyFromEntity(Ixtevo.RiaFramework.RiaServices.RiaSession session, ElementStateStereoTypeViewData resultViewData, object parentEntity, Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// Floored at zero, so depth 2 gives 1 and depth 0 gives 0; here it only feeds the
			// InitialState conversion, while StaticProperties is converted with the unchanged
			// depth.
			int childDepth = Math.Max(0, depth - 1);

			Ixtevo.Objectif.Components.EntityComponent.Entities.IState initialState = null;

			// Stays an empty list without a source entity; otherwise GetItems reads the collection
			// under the property name "StaticProperties" with the current filters applied.
			IEnumerable<Ixtevo.Objectif.Components.EntityComponent.Entities.StaticProperty> staticProperties = new List<Ixtevo.Objectif.Components.EntityComponent.Entities.StaticProperty>();
			if (sourceEntity != null)
			{
				staticProperties = GetItems(session, sourceEntity.StaticProperties, "StaticProperties", filter);
			}
			if (sourceEntity != null)
			{
				resultViewData.HierarchicalSuperStereoTypeId = sourceEntity.HierarchicalSuperStereotypeId;

				// The initial state is looked up through the session's context or its default, and
				// is converted at the end of the method only if one was found.
				initialState = sourceEntity.GetInitialState(session, session.GetContextOrDefault());

				resultViewData.CalculatedPropertiesForAllInstancesActivated = sourceEntity.AreCalculatedPropertiesForAllInstancesActivated();
			}
			if (sourceEntity != null)
			{
				var grandChildCounts = default(GrandChildCounts);

				// Only at depth 1 are grand-child counts loaded by the entity's id; at any other
				// depth the default value reaches the factory.
				if (depth == 1)
				{
					var entityId = session.GetEntityId(sourceEntity);
					grandChildCounts = this.GetGrandChildCounts(session, entityId);
				}

				resultViewData.Name = sourceEntity.Name;
				resultViewData.StaticProperties = ViewDataServiceFactory.QueryViewDataCollection<ElementStaticPropertyViewData>(session, staticProperties, depth, filter, grandChildCounts);

				// An organization parent wins over a project parent; with neither, OwnerEntityId
				// keeps whatever value the view data already had.
				if (sourceEntity.ParentAsOrganization != null)
				{
					resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.ParentAsOrganization);
				}
				else if (sourceEntity.ParentAsProject != null)
				{
					resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.ParentAsProject);
				}
			}
			else if (parentEntity != null)
			{
				// Without a source entity the owner comes from the parent the caller supplied, so
				// view data for a not-yet-existing item still knows its owner.
				resultViewData.OwnerEntityId = session.GetEntityId(parentEntity);
			}

			// Skipped when no initial state exists, leaving InitialState at its default instead of
			// assigning a converted null.
			if (initialState != null)
				resultViewData.InitialState = ViewDataServiceFactory.QueryViewData<StateViewData>(session, initialState, childDepth, filter);
		}

		/// <see cref="ViewDataServiceBase{TViewData, TEntity}" />
		protected override void CopyFromEntityRevision(Ixtevo.RiaFramework.RiaServices.RiaSession session, ElementStateStereoTypeViewData resultViewData, object parentEntity, Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision sourceEntity, int depth, IEnumerable<Filter> filter)
		{
			int childDepth = Math.Max(0, depth - 1);

			Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStateRevision initialState = null;

			IEnumerable<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.StaticPropertyRevision> staticProperties = new List<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.StaticPropertyRevision>();
			if (sourceEntity != null)
			{
				// Same filtering path as the entity overload, but over revision items of the
				// static properties.
				staticProperties = GetItems(session, sourceEntity.StaticProperties, "StaticProperties", filter);
			}
			if (sourceEntity != null)
			{
				// The owning project is tried first and the organization only when there is no
				// project.
				var ownerProject = session.GetProjectOrDefault();
				if (ownerProject != null)
				{
					ownerProject.GetRevisionByRevisionPointId(session, sourceEntity.ContextRevisionPointId);
				}
				else
				{
					var ownerOrganization = session.GetOrganizationOrDefault();
					if (ownerOrganization != null)
					{
						ownerOrganization.GetRevisionByRevisionPointId(session, sourceEntity.ContextRevisionPointId);
					}
				}

				// As in the entity overload, the hierarchical super stereotype id is copied
				// straight from the source.
				resultViewData.HierarchicalSuperStereoTypeId = sourceEntity.HierarchicalSuperStereotypeId;
			}
			if (sourceEntity != null)
			{
				var grandChildCounts = default(GrandChildCounts);

				if (depth == 1)
				{
					var entityId = session.GetEntityId(sourceEntity);
					grandChildCounts = this.GetGrandChildCounts(session, entityId);
				}

				resultViewData.Name = sourceEntity.Name;
				// Static property revisions use the same view data type and depth as live static
				// properties, so the client sees one shape for both.
				resultViewData.StaticProperties = ViewDataServiceFactory.QueryViewDataCollection<ElementStaticPropertyViewData>(session, staticProperties, depth, filter, grandChildCounts);
			}

			if (initialState != null)
				resultViewData.InitialState = ViewDataServiceFactory.QueryViewData<StateViewData>(session, initialState, childDepth, filter);
		}
	}

	#endregion ElementStateStereoTypeViewDataService
	#region StateViewDataService

	/// <summary>
	/// Implementation of IStateViewDataService
	/// </summary>
	public class StateViewDataService
		: EntityAndRevisionViewDataServiceBase<StateViewData, Ixtevo.Objectif.Components.EntityComponent.Entities.IState, Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStateRevision>
	{

		/// <summary>
		/// CopyFromEntity
		/// </summary>
		/// <param name="session"></param>
		/// <param name="resultViewData"></param>
		/// <param name="parentEntity"></param>
		/// <param name="sourceEntity"></param>
		/// <param name="entityType"></param>
		/// <param name="depth"></param>
		/// <param name="filter"></param>
		protected override void CopyFromEntity(Ixtevo.RiaFramework.RiaServices.RiaSession session, StateViewData resultViewData, object parentEntity, Ixtevo.Objectif.Components.EntityComponent.Entities.IState sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			int childDepth = Math.Max(0, depth - 1);

			IEnumerable<Ixtevo.Objectif.Components.EntityComponent.Entities.ITransitionType> outgoingTransitions = new List<Ixtevo.Objectif.Components.EntityComponent.Entities.ITransitionType>();

			if (sourceEntity != null)
			{
				// nameof keeps the property name passed to GetItems in step with the interface
				// member.
				outgoingTransitions = GetItems(session, sourceEntity.OutgoingTransitions, nameof(Ixtevo.Objectif.Components.EntityComponent.Entities.IState.OutgoingTransitions), filter);
			}

			//Fix von 807891, 822746 aber auch 211748
			//Load anystate from own state machine
			var anyStates = sourceEntity == null
				? new List<Ixtevo.Objectif.Components.EntityComponent.Entities.PseudoState>()
				: session.GetNHibernateSession().CreateCriteria<Ixtevo.Objectif.Components.EntityComponent.Entities.PseudoState>()
				.Add(NHibernate.Criterion.Restrictions.Eq("Owner", sourceEntity.StateMachine))
				.List<Ixtevo.Objectif.Components.EntityComponent.Entities.PseudoState>();

			// Get all transitions where the target state isn't an anystate
			var transitions = outgoingTransitions.Where(cur => (!(cur.TargetState is Ixtevo.Objectif.Components.EntityComponent.Entities.PseudoState) && cur.StereoType.Name != "ProgrammableTransitionType")).ToList();

			// Add all transitions of the AnyStates, if they aren't lead to the sourceEntity
			transitions.AddRange(anyStates
				.Where(ps => ps.IsAnyState())
				.SelectMany(ps => ps.OutgoingTransitions.Where(t => t.TargetState != sourceEntity)));

			// Remove transitions without an event of a state machine, with a generic event or with an event used by another transition
			foreach (var transition in transitions.ToList())
			{
				// A transition is dropped when it has no event, its event has no state machine,
				// the event name is one of the generic static events, or another transition still
				// in the list has the same event Id. The loop walks a snapshot but checks the
				// shrinking live list. For example, if A and B both use event 5, A is removed
				// because B shares it, then B no longer finds A and stays. So the last transition
				// of each event group survives.
				if (transition.EventType == null || transition.EventType.StateMachine == null
					|| GenericStateMachineEvents.GenericStaticEvents.Contains(transition.EventType.Name)
					|| transitions.Any(trans => trans != transition && trans.EventType != null && trans.EventType.Id == transition.EventType.Id))
				{
					transitions.Remove(transition);
				}
			}
			// The filtered list replaces the GetItems result. It holds the state's own transitions
			// that do not target a pseudo state and whose stereotype name is not
			// "ProgrammableTransitionType", plus any-state transitions not leading back to this
			// state.
			outgoingTransitions = transitions;

			if (sourceEntity != null)
			{
				var grandChildCounts = default(GrandChildCounts);

				if (depth == 1)
				{
					var entityId = session.GetEntityId(sourceEntity);
					// Same depth-1 rule as in the other services: counts are only fetched for the
					// top-level conversion.
					grandChildCounts = this.GetGrandChildCounts(session, entityId);
				}

				resultViewData.Name = sourceEntity.Name;
				resultViewData.Icon = sourceEntity.Icon;
				resultViewData.Position = sourceEntity.Position;

				if (sourceEntity.StateMachine != null)
				{
					// DefaultEventTypeId is only set when the state machine defines a default
					// event; StateMachineId is set whenever a machine exists.
					if (sourceEntity.StateMachine.DefaultEventType != null)
					{
						resultViewData.DefaultEventTypeId = session.GetEntityId(sourceEntity.StateMachine.DefaultEventType);
					}
					resultViewData.StateMachineId = session.GetEntityId(sourceEntity.StateMachine);
				}

				// The filtered transitions are converted with the unchanged depth, each through
				// TransitionTypeViewDataService.
				resultViewData.OutgoingTransitions = ViewDataServiceFactory.QueryViewDataCollection<TransitionTypeViewData>(session, outgoingTransitions, depth, filter, grandChildCounts);


				if (sourceEntity.Owner != null)
				{
					// Owner is taken from the state itself; the parent argument is only used when
					// there is no source entity.
					resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.Owner);
				}
			}
			else if (parentEntity != null)
			{
				resultViewData.OwnerEntityId = session.GetEntityId(parentEntity);
			}
		}

		/// <summary>
		/// CopyToEntity
		/// </summary>
		/// <param name="session"></param>
		/// <param name="targetEntity"></param>
		/// <param name="sourceViewData"></param>
		protected override void CopyToEntity(Ixtevo.RiaFramework.RiaServices.RiaSession session, Ixtevo.Objectif.Components.EntityComponent.Entities.IState targetEntity, StateViewData sourceViewData)
		{
			// The default event type is stored on the state machine, not the state, so writing it
			// here changes it for every state that refers to the same machine. It is resolved by
			// id through the session.
			if (targetEntity.StateMachine != null)
			{
				targetEntity.StateMachine.DefaultEventType = session.QueryEntity<Ixtevo.Objectif.Components.EntityComponent.Entities.IEventType>(sourceViewData.DefaultEventTypeId);
			}
			// Only Position and the machine's default event are written back; Name and Icon from
			// the view data are ignored.
			targetEntity.Position = sourceViewData.Position;
			session.SaveOrUpdate(targetEntity);
		}

		/// <summary>
		/// CreateEntity
		/// </summary>
		/// <param name="session"></param>
		/// <param name="parentEntity"></param>
		/// <returns></returns>
		protected override Ixtevo.Objectif.Components.EntityComponent.Entities.IState CreateEntity(Ixtevo.RiaFramework.RiaServices.RiaSession session, object parentEntity)
		{
			// Stays null when the parent is neither a state machine, an element nor a wrapper, so
			// callers can receive null. A null parent fails both type tests and then throws on
			// GetType.
			Ixtevo.Objectif.Components.EntityComponent.Entities.IState createdEntity = null;

			// A parent state machine becomes the new state's StateMachine, while a parent element
			// takes the state into its OwnedElements. A wrapper is unwrapped and passed back to
			// this method.
			if (parentEntity is Ixtevo.Objectif.Components.EntityComponent.Entities.IStateMachine)
			{
				Ixtevo.Objectif.Components.EntityComponent.Entities.IStateMachine dparentEntity = (Ixtevo.Objectif.Components.EntityComponent.Entities.IStateMachine)parentEntity;
				createdEntity = new Ixtevo.Objectif.Components.EntityComponent.Entities.IState();
				createdEntity.StateMachine = dparentEntity;
			}
			else if (parentEntity is Ixtevo.Objectif.Components.EntityComponent.Entities.IElement)
			{
				Ixtevo.Objectif.Components.EntityComponent.Entities.IElement owner = (Ixtevo.Objectif.Components.EntityComponent.Entities.IElement)parentEntity;
				createdEntity = new Ixtevo.Objectif.Components.EntityComponent.Entities.IState();
				owner.AddItemToOwnedElements(createdEntity);
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				// The wrapped instance goes through the same checks again, so a wrapper around
				// another wrapper is unwrapped once per call.
				createdEntity = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}

			return createdEntity;
		}

		/// <see cref="ViewDataServiceBase{TViewData, TEntity}" />
		protected override void CopyFromEntityRevision(Ixtevo.RiaFramework.RiaServices.RiaSession session, StateViewData resultViewData, object parentEntity, Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStateRevision sourceEntity, int depth, IEnumerable<Filter> filter)
		{
			int childDepth = Math.Max(0, depth - 1);

			IEnumerable<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ITransitionTypeRevision> outgoingTransitions = new List<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ITransitionTypeRevision>();

			if (sourceEntity != null)
			{
				// Revision transitions are passed on as GetItems returns them, without the
				// any-state merge and event filtering done for live states.
				outgoingTransitions = GetItems(session, sourceEntity.OutgoingTransitions, nameof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStateRevision.OutgoingTransitions), filter);
			}
			if (sourceEntity != null)
			{
				var grandChildCounts = default(GrandChildCounts);

				if (depth == 1)
				{
					var entityId = session.GetEntityId(sourceEntity);
					grandChildCounts = this.GetGrandChildCounts(session, entityId);
				}

				resultViewData.Name = sourceEntity.Name;
				resultViewData.Icon = sourceEntity.Icon;
				// Icon and Position come from the revision, matching the fields the entity
				// overload copies for live states.
				resultViewData.Position = sourceEntity.Position;

				if (sourceEntity.StateMachine != null)
				{
					if (sourceEntity.StateMachine.DefaultEventType != null)
					{
						resultViewData.DefaultEventTypeId = session.GetEntityId(sourceEntity.StateMachine.DefaultEventType);
					}
					resultViewData.StateMachineId = session.GetEntityId(sourceEntity.StateMachine);
				}

				// Converted with the unchanged depth and the counts loaded above, as in the entity
				// overload.
				resultViewData.OutgoingTransitions = ViewDataServiceFactory.QueryViewDataCollection<TransitionTypeViewData>(session, outgoingTransitions, depth, filter, grandChildCounts);
			}
		}
	}

	#endregion StateViewDataService
	#region TransitionTypeViewDataService

	/// <summary>
	/// Implementation of ITransitionTypeViewDataService
	/// </summary>
	public class TransitionTypeViewDataService
		: EntityAndRevisionViewDataServiceBase<TransitionTypeViewData, Ixtevo.Objectif.Components.EntityComponent.Entities.ITransitionType, Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ITransitionTypeRevision>
	{
		// Computed properties which can be used only on the entity side
		// must be copied in the CopyFromEntity method.

		/// <summary>
		/// CopyFromEntity
		/// </summary>
		/// <param name="session"></param>
		/// <param name="resultViewData"></param>
		/// <param name="parentEntity"></param>
		/// <param name="sourceEntity"></param>
		/// <param name="entityType"></param>
		/// <param name="depth"></param>
		/// <param name="filter"></param>
		protected override void CopyFromEntity(Ixtevo.RiaFramework.RiaServices.RiaSession session, TransitionTypeViewData resultViewData, object parentEntity, Ixtevo.Objectif.Components.EntityComponent.Entities.ITransitionType sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			if (sourceEntity != null)
			{
				// A target that is a real state supplies icon and position. A pseudo-state target
				// only sets the any-state flag. Any other target type leaves all three fields
				// untouched.
				if (sourceEntity.TargetState is Ixtevo.Objectif.Components.EntityComponent.Entities.IState targetState)
				{
					resultViewData.TargetStateIcon = targetState.Icon;
					resultViewData.TargetStatePosition = targetState.Position;

					// Set explicitly so view data reused for a state target never keeps a true
					// flag.
					resultViewData.IsTargetAnyState = false;
				}
				else if (sourceEntity.TargetState is Ixtevo.Objectif.Components.EntityComponent.Entities.PseudoState)
				{
					resultViewData.IsTargetAnyState = true;
				}
			}
			if (sourceEntity != null)
			{
				if (sourceEntity.EventType != null)
				{
					// The event's id and name are copied together so the client can show the event
					// without loading it.
					resultViewData.EventTypeId = session.GetEntityId(sourceEntity.EventType);
					resultViewData.EventTypeName = sourceEntity.EventType.Name;

					if (sourceEntity.EventType.StateMachine != null)
					{
						// StateMachineId comes from the event's state machine, not from the
						// transition's owner.
						resultViewData.StateMachineId = session.GetEntityId(sourceEntity.EventType.StateMachine);
					}
				}

				if (sourceEntity.TargetState != null)
				{
					// Target id and name are set for every non-null target, pseudo states
					// included.
					resultViewData.TargetStateId = session.GetEntityId(sourceEntity.TargetState);
					resultViewData.TargetStateName = sourceEntity.TargetState.Name;
				}

				if (sourceEntity.Owner != null)
				{
					// The owner is the transition's own owner; the parent argument only matters
					// when there is no source.
					resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.Owner);
				}
			}
			else if (parentEntity != null)
			{
				resultViewData.OwnerEntityId = session.GetEntityId(parentEntity);
			}
		}

		/// <see cref="ViewDataServiceBase{TViewData, TEntity}" />
		protected override void CopyFromEntityRevision(Ixtevo.RiaFramework.RiaServices.RiaSession session, TransitionTypeViewData resultViewData, object parentEntity, Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ITransitionTypeRevision sourceEntity, int depth, IEnumerable<Filter> filter)
		{
			// For revisions only event and target fields are filled. Target icon, position, the
			// any-state flag and OwnerEntityId keep their defaults.
			if (sourceEntity != null)
			{
				if (sourceEntity.EventType != null)
				{
					resultViewData.EventTypeId = session.GetEntityId(sourceEntity.EventType);
					resultViewData.EventTypeName = sourceEntity.EventType.Name;

					if (sourceEntity.EventType.StateMachine != null)
					{
						// Same rule as the entity overload: the machine id comes from the event's
						// state machine.
						resultViewData.StateMachineId = session.GetEntityId(sourceEntity.EventType.StateMachine);
					}
				}

				if (sourceEntity.TargetState != null)
				{
					resultViewData.TargetStateId = session.GetEntityId(sourceEntity.TargetState);
					// Target name is copied next to its id so the client can label the target
					// state directly.
					resultViewData.TargetStateName = sourceEntity.TargetState.Name;
				}
			}
		}
	}
	#endregion TransitionTypeViewDataService
	#region FindDiagramsInfoViewDataService

	/// <summary>
	/// Implementation of IFindDiagramsInfoViewDataService
	/// </summary>
	public class FindDiagramsInfoViewDataService
		: EntityViewDataServiceBase<FindDiagramsInfoViewData, object>
	{

		/// <see cref="ViewDataServiceBase{TViewData, TEntity}" />
		protected override void CopyFromEntity(Ixtevo.RiaFramework.RiaServices.RiaSession session, FindDiagramsInfoViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
		}
	}
	#endregion FindDiagramsInfoViewDataService
}
