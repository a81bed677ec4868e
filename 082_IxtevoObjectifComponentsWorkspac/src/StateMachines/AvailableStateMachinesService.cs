/*
 * Builds the "available state machines" list for one project or organization and stores it on a
 * ProjectViewData. Four raw SQL queries run through the NHibernate session behind the RiaSession.
 * The first finds the state machines below the context element's hierarchical owner id. The other
 * three load stereotype behaviours, states and transitions, filtered by those state machine ids.
 * GetAvailableStateMachines groups the rows into instance fields, and CreateViewDatas then reads
 * those fields to build one view data per state machine with its behaviours, states and each
 * state's outgoing transitions. Every element id goes through CreateElementEntityId, which asks
 * the RiaSession for an access kind using the context id and context kind set at construction.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.AccessScope;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
using log4net;
using NHibernate;
using NHibernate.Transform;
using NHibernate.Type;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDataServices.StateMachines
{
	#region AvailableStateMachinesService
	/// <summary>
	/// Built for one context element; the grouped result fields are per instance and are filled
	/// only by InitializeAvailableStateMachines, so the view-data builders must not run before it.
	/// </summary>
	internal class AvailableStateMachinesService
	{
		private static readonly ILog _logger = LogManager.GetLogger(typeof(AvailableStateMachinesService));

		/// <summary>
		/// Full CLR type names used as the entity type part of every EntityId this class creates.
		/// </summary>
		private static readonly string EventTypeFullTypeName = typeof(IEventType).FullName;
		private static readonly string StereoTypeFullTypeName = typeof(IStereoType).FullName;
		private static readonly string BehaviourFullTypeName = typeof(StereoTypeBehaviour).FullName;
		private static readonly string ElementFullTypeName = typeof(IElement).FullName;
		private static readonly string PackageTypeFullName = typeof(IPackage).FullName;
		private static readonly string StateMachineTypeFullName = typeof(IStateMachine).FullName;
		private static readonly string StateTypeFullName = typeof(IState).FullName;
		private static readonly string PseudoStateTypeFullName = typeof(PseudoState).FullName;
		private static readonly string TransitionTypeFullName = typeof(ITransitionType).FullName;
		private static readonly string OrganizationTypeFullName = typeof(Organization).FullName;
		private static readonly string ProjectTypeFullName = typeof(Project).FullName;

		private readonly RiaSession _session;
		private readonly ISession _nhibernateSession;

		/// <summary>
		/// Its HierarchicalOwnerId is the prefix that selects the state machines, and its Id
		/// becomes the context id of every EntityId.
		/// </summary>
		private readonly IElement _contextProjectOrOrganization;

		/// <summary>
		/// Static initializers run in textual order, so each column list must stay declared above
		/// its query string; InitXxxQuery reads the list, which would still be null if the order
		/// were swapped.
		/// </summary>
		private static readonly IList<string> _stateMachineQueryColumns = InitStateMachineQueryColumns();
		/// <summary>
		/// AliasToBean fills the target class by matching each SQL column alias to a property of
		/// the same name, so every alias in the column lists must exist as a property on the
		/// matching row class.
		/// </summary>
		private static readonly IResultTransformer _stateMachineQueryTransformer = Transformers.AliasToBean(typeof(StateMachineObject));
		private static readonly string _stateMachineQuery = InitStateMachineQuery();

		private static readonly IList<string> _stereoTypeBehaviourQueryColumns = InitStereoTypeBehaviourQueryColumns();
		private static readonly IResultTransformer _stereoTypeBehaviourQueryTransformer = Transformers.AliasToBean(typeof(StereoTypeBehaviourObject));
		private static readonly string _stereoTypeBehaviourQuery = InitStereoTypeBehaviourQuery();

		private static readonly IList<string> _stateQueryColumns = InitStateQueryColumns();
		private static readonly IResultTransformer _stateQueryTransformer = Transformers.AliasToBean(typeof(StateObject));
		private static readonly string _stateQuery = InitStateQuery();

		private static readonly IList<string> _transitionQueryColumns = InitTransitionQueryColumns();
		private static readonly IResultTransformer _transitionQueryTransformer = Transformers.AliasToBean(typeof(TransitionObject));
		private static readonly string _transitionQuery = InitTransitionQuery();

		/// <summary>
		/// Filled in GetAvailableStateMachines from the query rows, then looked up by
		/// CreateViewDatas and the methods it calls.
		/// </summary>
		private IDictionary<long, StateMachineObject> _stateMachineIdToObject;
		private List<IGrouping<long, StereoTypeBehaviourObject>> _behaviorsByStateMachine;
		private List<IGrouping<long, StateObject>> _statesByStateMachine;
		private List<IGrouping<long, TransitionObject>> _transitionsBySourceState;
		/// <summary>
		/// Transitions whose source element has no IState row, keyed by the owning state machine;
		/// they are offered from every state of that machine.
		/// </summary>
		private List<IGrouping<long, TransitionObject>> _anyStateTransitionsByStateMachine;

		/// <summary>
		/// Passed into every EntityId and into each access-kind lookup on the session.
		/// </summary>
		private long _contextId;
		private ContextKind _contextKind;

		public AvailableStateMachinesService(RiaSession session, Project contextProject)
			: this(session, contextProject, ContextKind.Project)
		{
		}

		public AvailableStateMachinesService(RiaSession session, Organization contextOrganization)
			: this(session, contextOrganization, ContextKind.Organization)
		{
		}

		/// <summary>
		/// Both public constructors end here; they differ only in the ContextKind stamped onto
		/// every created EntityId.
		/// </summary>
		private AvailableStateMachinesService(RiaSession session, IElement contextProjectOrOrganization, ContextKind contextKind)
		{
			_session = session;
			// Every query in this class runs on this NHibernate session.
			_nhibernateSession = _session.GetNHibernateSession();
			_contextProjectOrOrganization = contextProjectOrOrganization;
			_contextId = _contextProjectOrOrganization.Id;
			_contextKind = contextKind;
		}

		/// <summary>
		/// Aliases must match StateMachineObject properties; "sme" is the state machine's element
		/// row and "smo" the element row of its owner.
		/// </summary>
		private static IList<string> InitStateMachineQueryColumns()
		{
			List<string> list = new List<string>
			{
				// StateMachine
				"sme.[IElementID] AS [StateMachineId]",
				"sme.[Version] AS [StateMachineVersion]",
				"sme.[StereoTypeID] AS [StateMachineStereoTypeId]",
				"sme.[CurrentStateID] AS [StateMachineCurrentStateId]",
				"sme.[HierarchicalOwnerId] AS [StateMachineHierarchicalOwnerId]",
				"sme.[Name] AS [StateMachineName]",
				// StateMachine owner
				"smo.[IElementID] AS [StateMachineOwnerId]",
				"smo.[Version] AS [StateMachineOwnerVersion]",
				"smo.[StereoTypeID] AS [StateMachineOwnerStereoTypeId]",
				"smo.[CurrentStateID] AS [StateMachineOwnerCurrentStateId]",
				"smo.[HierarchicalOwnerId] AS [StateMachineOwnerHierarchicalOwnerId]",
				// StateMachine default event type
				"et.[IEventTypeID] AS [StateMachineDefaultEventId]",
				"et.[Version] AS [StateMachineDefaultEventVersion]",
				// StateMachine properties
				"sm.[AllowTriggeringMultipleStateTransitionsAtOnce] AS [AllowTriggeringMultipleStateTransitionsAtOnce]"
			};

			return list;
		}

		private static string InitStateMachineQuery()
		{
			StringBuilder query = new StringBuilder();

			query.AppendLine("SELECT " + String.Join(", ", _stateMachineQueryColumns));
			query.AppendLine("FROM IStateMachine sm");

			// LIKE '' + :p + '_%' keeps elements whose HierarchicalOwnerID starts with the
			// parameter value and has at least one more character, because _ matches exactly one
			// character; an owner id equal to the value itself does not match.
			query.AppendLine("JOIN IElement sme ON sme.IElementID = sm.IStateMachineID AND sme.HierarchicalOwnerID LIKE '' + :ownerHierarchicalId + '_%'");
			query.AppendLine("JOIN IElement smo ON smo.IElementID = sme.OwnerID");
			// LEFT JOIN keeps state machines that have no default event type; their event columns
			// come back null, which CreateViewDatas checks before building the default event id.
			query.AppendLine("LEFT JOIN IEventType et ON sme.IElementID = et.StateMachineWhereIAmDefaultEventID");

			return query.ToString();
		}

		private static IList<string> InitStateQueryColumns()
		{
			List<string> list = new List<string>
			{
				// State
				"ste.[IElementID] AS [StateId]",
				"ste.[Version] AS [StateVersion]",
				"ste.[StereoTypeID] AS [StateStereoTypeId]",
				"ste.[CurrentStateID] AS [StateCurrentStateId]",
				"ste.[HierarchicalOwnerId] AS [StateHierarchicalOwnerId]",
				"ste.[Name] AS [StateName]",
				"ste.[OwnerID] AS [StateOwnerId]",
				// State properties
				"st.[Icon] AS [StateIcon]",
				"st.[Position] AS [StatePosition]"
			};

			return list;
		}

		/// <summary>
		/// The query deliberately ends in "WHERE "; GetStates appends the ste.OwnerID IN filter, so
		/// states are matched to machines by their element owner.
		/// </summary>
		private static string InitStateQuery()
		{
			StringBuilder query = new StringBuilder();

			query.AppendLine("SELECT " + String.Join(", ", _stateQueryColumns));
			query.AppendLine("FROM IState st");

			query.AppendLine("JOIN IElement ste ON st.IStateID = ste.IElementID");
			query.AppendLine("WHERE ");

			return query.ToString();
		}

		private static IList<string> InitStereoTypeBehaviourQueryColumns()
		{
			List<string> list = new List<string>
			{
				// Stereotype behaviour
				"sb.[StereoTypeBehaviourID] AS [BehaviourId]",
				"sb.[Version] AS [BehaviourVersion]",
				"sb.[StateMachineID] AS [BehaviourStateMachineId]",
				// StereoType
				"st.[IStereoTypeID] AS [BehaviourStereoTypeId]",
				"st.[Version] AS [BehaviourStereoTypeVersion]",
				"st.[HierarchicalSuperStereotypeId] AS [BehaviourStereoTypeHierarchicalId]",
				"st.[Name] AS [BehaviourStereoTypeName]",
				// Organization parent
				"o.[IElementID] AS [BehaviourOrganizationId]",
				"o.[Version] AS [BehaviourOrganizationVersion]",
				"o.[StereoTypeID] AS [BehaviourOrganizationStereoTypeId]",
				"o.[CurrentStateID] AS [BehaviourOrganizationCurrentStateId]",
				"o.[HierarchicalOwnerId] AS [BehaviourOrganizationHierarchicalOwnerId]",
				// Project parent
				"pr.[IElementID] AS [BehaviourProjectId]",
				"pr.[Version] AS [BehaviourProjectVersion]",
				"pr.[StereoTypeID] AS [BehaviourProjectStereoTypeId]",
				"pr.[CurrentStateID] AS [BehaviourProjectCurrentStateId]",
				"pr.[HierarchicalOwnerId] AS [BehaviourProjectHierarchicalOwnerId]",
			};

			return list;
		}

		/// <summary>
		/// Ends in "WHERE " for the sb.StateMachineID filter appended by GetStereoTypeBehaviours;
		/// the two LEFT JOINs leave the organization or project columns null when the stereotype
		/// has no parent of that kind.
		/// </summary>
		private static string InitStereoTypeBehaviourQuery()
		{
			StringBuilder query = new StringBuilder();

			query.AppendLine("SELECT " + String.Join(", ", _stereoTypeBehaviourQueryColumns));
			query.AppendLine("FROM StereoTypeBehaviour sb");

			query.AppendLine("JOIN IStereotype st ON st.IStereoTypeID = sb.StereoTypeID");

			query.AppendLine("LEFT JOIN IElement o ON o.IElementID = st.ParentAsOrganizationID");
			query.AppendLine("LEFT JOIN IElement pr ON pr.IElementID = st.ParentAsProjectID");

			query.AppendLine("WHERE ");

			return query.ToString();
		}

		private static IList<string> InitTransitionQueryColumns()
		{
			List<string> columns = new List<string>
			{
				// Transition type
				"tte.[IElementID] AS [TransitionId]",
				"tte.[Version] AS [TransitionVersion]",
				"tte.[StereoTypeID] AS [TransitionStereoTypeId]",
				"tte.[CurrentStateID] AS [TransitionCurrentStateId]",
				"tte.[HierarchicalOwnerId] AS [TransitionHierarchicalOwnerId]",
				"tte.[Name] AS [TransitionName]",
				"tte.[OwnerID] AS [TransitionOwnerId]",
				// Client state
				"cl_e.[IElementID] AS [TransitionSourceStateElementId]",
				"cl.[IStateID] AS [TransitionSourceStateId]",
				// Event type
				"et.[IEventTypeID] AS [TransitionEventTypeId]",
				"et.[Version] AS [TransitionEventTypeVersion]",
				"et.[Name] AS [TransitionEventTypeName]",
				"et.[StateMachineID] AS [TransitionEventTypeStateMachineId]",
				// Server state
				"srv_e.[IElementID] AS [TransitionTargetStateElementId]",
				"srv_e.[Version] AS [TransitionTargetStateVersion]",
				"srv_e.[StereoTypeID] AS [TransitionTargetStateStereoTypeId]",
				"srv_e.[CurrentStateID] AS [TransitionTargetStateCurrentStateId]",
				"srv_e.[HierarchicalOwnerId] AS [TransitionTargetStateHierarchicalOwnerId]",
				"srv_e.[Name] AS [TransitionTargetStateName]",
				// Server state
				"srv.[Icon] AS [TransitionTargetStateIcon]",
				"srv.[Position] AS [TransitionTargetStatePosition]",
				"srv.[IStateID] AS [TransitionTargetStateId]",
				// Server state stereotype
				"srv_st.[Name] AS [TransitionTargetStateStereoTypeName]"
			};

			return columns;
		}

		/// <summary>
		/// A transition type is also a depends relationship: its client element is the source and
		/// its server element is the target; the query ends in "AND " so the tte.OwnerID filter can
		/// be appended.
		/// </summary>
		private static string InitTransitionQuery()
		{
			StringBuilder query = new StringBuilder();

			query.AppendLine("SELECT " + String.Join(", ", _transitionQueryColumns));
			query.AppendLine("FROM ITransitionType tt");

			query.AppendLine("JOIN IDependsRelationship ttdr ON ttdr.IDependsRelationshipID = tt.ITransitionTypeID");
			query.AppendLine("JOIN IElement tte ON tt.ITransitionTypeID = tte.IElementID");
			// Transition types whose stereotype is named ProgrammableTransitionType are excluded
			// here, before any grouping.
			query.AppendLine("JOIN IStereoType tte_st ON tte_st.IStereoTypeID = tte.StereoTypeID AND tte_st.Name <> 'ProgrammableTransitionType'");
			query.AppendLine("JOIN IEventType et ON et.IEventTypeID = tt.EventTypeID");

			query.AppendLine("JOIN IElement cl_e ON cl_e.IElementID = ttdr.ClientElementID");
			query.AppendLine("JOIN IStereoType cl_st ON cl_st.IStereoTypeID = cl_e.StereoTypeID");
			// LEFT JOIN so a source element with no IState row still returns with a null source
			// state id; GetAvailableStateMachines uses that null to treat the row as an any-state
			// transition.
			query.AppendLine("LEFT JOIN IState cl ON cl_e.IElementID = cl.IStateID");

			query.AppendLine("JOIN IElement srv_e ON srv_e.IElementID = ttdr.ServerElementID");
			query.AppendLine("JOIN IStereoType srv_st ON srv_st.IStereoTypeID = srv_e.StereoTypeID");
			query.AppendLine("LEFT JOIN IState srv ON srv_e.IElementID = srv.IStateID");

			query.AppendLine("WHERE ");
			// Three shapes are accepted: AnyState source to a real state, state to state, and
			// AnyState to AnyState; any other combination is dropped.
			query.AppendLine("(");
			query.AppendLine("(cl_st.Name = 'AnyState' AND srv.IStateID IS NOT NULL) OR");
			query.AppendLine("(cl.IStateID IS NOT NULL AND srv.IStateID IS NOT NULL) OR");
			query.AppendLine("(cl_st.Name = 'AnyState' AND srv_st.Name = 'AnyState')");
			query.AppendLine(") AND ");

			return query.ToString();
		}

		/// <summary>
		/// Entry point: runs every query, then replaces AvailableStateMachines on the given view
		/// data.
		/// </summary>
		public void InitializeAvailableStateMachines(ProjectViewData projectViewData)
		{
			projectViewData.AvailableStateMachines = GetAvailableStateMachines();
		}

		/// <summary>
		/// Runs the queries, groups the rows, then builds the view datas, logging each phase.
		/// </summary>
		private ViewDataCollection<AvailableStateMachineViewData> GetAvailableStateMachines()
		{
			List<AvailableStateMachineViewData> viewDatas = new List<AvailableStateMachineViewData>();

			_logger.Debug("Executing queries...");
			IList<StateMachineObject> stateMachines = GetContextStateMachines();
			// With no state machines the id filter would turn into an empty " ()" clause, so the
			// other three queries are skipped and an empty collection is returned.
			if (stateMachines.Count == 0)
			{
				_logger.Debug("Executing queries finished");
				return new ViewDataCollection<AvailableStateMachineViewData>(viewDatas);
			}
			// Ids become strings because GetQueryWithFilterExpression inlines them into SQL text.
			List<string> stateMachineIds = stateMachines.Select(sm => sm.StateMachineId.ToString()).ToList();
			// Each query gets its own copy because GetQueryWithFilterExpression removes the ids
			// from the list it receives.
			IList<StereoTypeBehaviourObject> stereoTypeBehaviours = GetStereoTypeBehaviours(stateMachineIds.ToList());
			IList<StateObject> states = GetStates(stateMachineIds.ToList());
			IList<TransitionObject> transitions = GetTransitions(stateMachineIds.ToList());
			_logger.Debug("Executing queries finished");

			_logger.Debug("Grouping query results...");
			// ToDictionary throws on a repeated StateMachineId, so the state machine query must
			// yield one row per machine.
			_stateMachineIdToObject = stateMachines.ToDictionary(i => i.StateMachineId, i => i);
			_behaviorsByStateMachine = stereoTypeBehaviours.GroupBy(i => i.BehaviourStateMachineId).ToList();
			// States group by their element OwnerID, which the state query limited to the loaded
			// state machine ids.
			_statesByStateMachine = states.GroupBy(i => i.StateOwnerId).ToList();
			// Only transitions with a source state id are kept here, keyed by that state; the rest
			// go to the any-state grouping by the owning state machine.
			_transitionsBySourceState = transitions.Where(t => t.TransitionSourceStateId != null).GroupBy(i => i.TransitionSourceStateId.Value).ToList();
			_anyStateTransitionsByStateMachine = transitions.Where(t => t.TransitionSourceStateId == null).GroupBy(i => i.TransitionOwnerId).ToList();
			_logger.Debug("Grouping query result finished");

			_logger.Debug("Creating view datas...");
			CreateViewDatas(viewDatas);
			_logger.Debug("Creating view datas finished");

			return new ViewDataCollection<AvailableStateMachineViewData>(viewDatas);
		}

		/// <summary>
		/// Adds one view data per loaded state machine, in dictionary enumeration order.
		/// </summary>
		private void CreateViewDatas(List<AvailableStateMachineViewData> viewDatas)
		{
			foreach (StateMachineObject stateMachine in _stateMachineIdToObject.Values)
			{
				AvailableStateMachineViewData stateMachineViewData = new AvailableStateMachineViewData
				{
					EntityId = CreateElementEntityId(StateMachineTypeFullName, stateMachine.StateMachineId, stateMachine.StateMachineVersion, stateMachine.StateMachineStereoTypeId, stateMachine.StateMachineCurrentStateId, stateMachine.StateMachineHierarchicalOwnerId),
					Name = stateMachine.StateMachineName,
					AllowTriggeringMultipleStateTransitionsAtOnce = stateMachine.AllowTriggeringMultipleStateTransitionsAtOnce,
					OwnerEntityId = CreateElementEntityId(PackageTypeFullName, stateMachine.StateMachineOwnerId, stateMachine.StateMachineOwnerVersion, stateMachine.StateMachineOwnerStereoTypeId, stateMachine.StateMachineOwnerCurrentStateId, stateMachine.StateMachineOwnerHierarchicalOwnerId),
					StereoTypeBehaviours = new ViewDataCollection<StereoTypeBehaviourViewData>(),
					States = new ViewDataCollection<StateViewData>()
				};

				// Stays null for a machine with no default event and is then handed to each of its
				// states unchanged.
				EntityId defaultEventTypeId = null;
				if (stateMachine.StateMachineDefaultEventId.HasValue)
				{
					// The version comes from the same joined event row as the id, so it is read
					// with .Value once the id is present.
					defaultEventTypeId = new EntityId(EventTypeFullTypeName, stateMachine.StateMachineDefaultEventId.Value.ToString(), stateMachine.StateMachineDefaultEventVersion.Value);
				}

				// Linear scan over the groups; null when the machine owns no any-state
				// transitions.
				var anyStateTransitions = _anyStateTransitionsByStateMachine.FirstOrDefault(i => i.Key == stateMachine.StateMachineId);

				InitStateMachineChildren(stateMachineViewData, stateMachine, defaultEventTypeId, anyStateTransitions);

				viewDatas.Add(stateMachineViewData);
			}
		}

		/// <summary>
		/// Behaviours are added first; the early return on missing states below still keeps them.
		/// </summary>
		private void InitStateMachineChildren(AvailableStateMachineViewData availableStateMachineViewData, StateMachineObject stateMachine, EntityId defaultEventTypeId, IGrouping<long, TransitionObject> anyStateTransitions)
		{
			var behaviors = _behaviorsByStateMachine.FirstOrDefault(b => b.Key == stateMachine.StateMachineId);
			if (behaviors != null)
			{
				foreach (var behavior in behaviors)
				{
					StereoTypeBehaviourViewData behaviourViewData = new StereoTypeBehaviourViewData
					{
						EntityId = new EntityId(BehaviourFullTypeName, behavior.BehaviourId.ToString(), behavior.BehaviourVersion),
						OwnerEntityId = availableStateMachineViewData.EntityId,
						StereoType = new BehaviourContextStereoTypeViewData
						{
							EntityId = new EntityId(StereoTypeFullTypeName, behavior.BehaviourStereoTypeId.ToString(), behavior.BehaviourStereoTypeVersion),
							Name = behavior.BehaviourStereoTypeName,
							HierarchicalSuperStereotypeId = behavior.BehaviourStereoTypeHierarchicalId,
							OwnerEntityId = GetStereoTypeParent(behavior)
						}
					};

					availableStateMachineViewData.StereoTypeBehaviours.Add(behaviourViewData);
				}
			}

			// A state machine with no states gets an empty States collection.
			var states = _statesByStateMachine.FirstOrDefault(b => b.Key == stateMachine.StateMachineId);
			if (states == null)
				return;

			foreach (StateObject state in states)
			{
				InitStateMachineStates(availableStateMachineViewData, state, defaultEventTypeId, anyStateTransitions);
			}
		}

		/// <summary>
		/// Adds the state's view data, then works out its outgoing transitions: state-specific ones
		/// first, then the machine's any-state ones, keeping at most one transition per event type.
		/// </summary>
		private void InitStateMachineStates(AvailableStateMachineViewData availableStateMachineViewData, StateObject state, EntityId defaultEventTypeId, IGrouping<long, TransitionObject> anyStateTransitions)
		{
			StateViewData stateViewData = new StateViewData
			{
				EntityId = CreateElementEntityId(StateTypeFullName, state.StateId, state.StateVersion, state.StateStereoTypeId, state.StateCurrentStateId, state.StateHierarchicalOwnerId),
				StateMachineId = availableStateMachineViewData.EntityId,
				OwnerEntityId = availableStateMachineViewData.EntityId,
				Name = state.StateName,
				Icon = state.StateIcon,
				Position = state.StatePosition,
				DefaultEventTypeId = defaultEventTypeId,
				OutgoingTransitions = new ViewDataCollection<TransitionTypeViewData>()
			};

			availableStateMachineViewData.States.Add(stateViewData);

			var transitions = _transitionsBySourceState.FirstOrDefault(t => t.Key == state.StateId);

			var outgoingTransitions = new List<TransitionObject>();
			// Among the state's own transitions with the same event, all but the highest
			// TransitionId are removed, because each check only looks at those still in the list;
			// for ids 3, 5 and 7 on one event, 3 goes because 5 remains, 5 goes because 7 remains,
			// and 7 is kept.
			if (transitions != null)
			{
				outgoingTransitions.AddRange(transitions);

				var list = outgoingTransitions.OrderBy(t => t.TransitionId).ToList();
				foreach (var transition in list)
				{
					var transitionWithSameEvent = outgoingTransitions.Any(trans => trans.TransitionId != transition.TransitionId && trans.TransitionEventTypeId == transition.TransitionEventTypeId);
					if (transitionWithSameEvent)
					{
						//remove transition with same event
						outgoingTransitions.Remove(transition);
					}
				}
			}

			// Any-state transitions are checked against everything still listed, so a
			// state-specific transition with the same event always wins; among any-state
			// transitions alone, the highest id is kept, as above.
			if (anyStateTransitions != null)
			{
				outgoingTransitions.AddRange(anyStateTransitions);

				foreach (var transition in anyStateTransitions.OrderBy(t => t.TransitionId).ToList())
				{
					var transitionWithSameEvent = outgoingTransitions.Any(trans => trans.TransitionId != transition.TransitionId && trans.TransitionEventTypeId == transition.TransitionEventTypeId);
					if (transitionWithSameEvent)
					{
						//remove any state transition with same event
						outgoingTransitions.Remove(transition);
					}

					// An any-state transition whose target is this very state is dropped; Remove
					// on an already removed item just returns false.
					if (transition.TransitionTargetStateId == state.StateId)
					{
						//avoid loop
						outgoingTransitions.Remove(transition);
					}
				}
			}

			foreach (TransitionObject transition in outgoingTransitions)
			{
				EntityId eventTypeStateMachineEntityId = null;
				// GetTransitions has already dropped rows without an event-type state machine, so
				// on this path the value is present.
				if (transition.TransitionEventTypeStateMachineId.HasValue)
				{
					StateMachineObject eventTypeStateMachine;
					// The event's state machine must be among the machines loaded for this
					// context; otherwise the whole build fails with this exception.
					if (!_stateMachineIdToObject.TryGetValue(transition.TransitionEventTypeStateMachineId.Value, out eventTypeStateMachine) || eventTypeStateMachine == null)
					{
						throw new Exception("Could not load state machine");
					}

					eventTypeStateMachineEntityId = CreateElementEntityId(StateMachineTypeFullName, eventTypeStateMachine.StateMachineId, eventTypeStateMachine.StateMachineVersion, eventTypeStateMachine.StateMachineStereoTypeId, eventTypeStateMachine.StateMachineCurrentStateId, eventTypeStateMachine.StateMachineHierarchicalOwnerId);
				}

				// TargetStateId uses the target element id, which exists even for AnyState targets
				// that have no IState row.
				TransitionTypeViewData transitionViewData = new TransitionTypeViewData
				{
					EntityId = CreateElementEntityId(TransitionTypeFullName, transition.TransitionId, transition.TransitionVersion, transition.TransitionStereoTypeId, transition.TransitionCurrentStateId, transition.TransitionHierarchicalOwnerId),
					OwnerEntityId = availableStateMachineViewData.EntityId,
					EventTypeId = new EntityId(EventTypeFullTypeName, transition.TransitionEventTypeId.ToString(), transition.TransitionEventTypeVersion),
					EventTypeName = transition.TransitionEventTypeName,
					StateMachineId = eventTypeStateMachineEntityId,
					TargetStateId = CreateElementEntityId(StateTypeFullName, transition.TransitionTargetStateElementId, transition.TransitionTargetStateVersion, transition.TransitionTargetStateStereoTypeId, transition.TransitionTargetStateCurrentStateId, transition.TransitionTargetStateHierarchicalOwnerId),
					TargetStateName = transition.TransitionTargetStateName,
					TargetStateIcon = (transition.TransitionTargetStateStereoTypeName == "AnyState") ? state.StateIcon : transition.TransitionTargetStateIcon,
					TargetStatePosition = (transition.TransitionTargetStatePosition == null) ? Int32.MaxValue : transition.TransitionTargetStatePosition.Value,
					IsTargetAnyState = (transition.TransitionTargetStateStereoTypeName == "AnyState")
				};

				stateViewData.OutgoingTransitions.Add(transitionViewData);
			}
		}

		/// <summary>
		/// Returns null when the stereotype has neither parent; when both ids are set, the project
		/// is used.
		/// </summary>
		private EntityId GetStereoTypeParent(StereoTypeBehaviourObject behaviour)
		{
			if (behaviour.BehaviourOrganizationId == null && behaviour.BehaviourProjectId == null)
			{
				return null;
			}

			bool isProject = behaviour.BehaviourProjectId != null;

			string entityTypeId = (isProject) ? ProjectTypeFullName : OrganizationTypeFullName;
			var id = (isProject) ? behaviour.BehaviourProjectId.Value : behaviour.BehaviourOrganizationId.Value;
			// The .Value reads rely on the project or organization columns being filled from the
			// same joined element row as the chosen id.
			var version = (isProject) ? behaviour.BehaviourProjectVersion.Value : behaviour.BehaviourOrganizationVersion.Value;
			var stereoTypeId = (isProject) ? behaviour.BehaviourProjectStereoTypeId.Value : behaviour.BehaviourOrganizationStereoTypeId.Value;
			long? currentStateId = (isProject) ? behaviour.BehaviourProjectCurrentStateId : behaviour.BehaviourOrganizationCurrentStateId;
			string hierarchicalOwnerId = (isProject) ? behaviour.BehaviourProjectHierarchicalOwnerId : behaviour.BehaviourOrganizationHierarchicalOwnerId;

			return CreateElementEntityId(entityTypeId, id, version, stereoTypeId, currentStateId, hierarchicalOwnerId);
		}

		/// <summary>
		/// Binds the context element's HierarchicalOwnerId to the LIKE prefix in the state machine
		/// query.
		/// </summary>
		private IList<StateMachineObject> GetContextStateMachines()
		{
			_logger.Debug(" -> executing state machine query...");
			IList<StateMachineObject> result = _nhibernateSession.CreateSQLQuery(_stateMachineQuery)
			   .SetResultTransformer(_stateMachineQueryTransformer)
			   .SetParameter("ownerHierarchicalId", _contextProjectOrOrganization.HierarchicalOwnerId)
			   .List<StateMachineObject>();
			_logger.Debug(" -> executing state machine query finished");
			return result;
		}

		private IList<StereoTypeBehaviourObject> GetStereoTypeBehaviours(List<string> stateMachineIds)
		{
			_logger.Debug(" -> executing stereotype behaviour query...");
			// The filter is on the behaviour's own StateMachineID column.
			string query = GetQueryWithFilterExpression(_stereoTypeBehaviourQuery, "sb", "StateMachineID", stateMachineIds);
			IList<StereoTypeBehaviourObject> result = _nhibernateSession.CreateSQLQuery(query)
			   .SetResultTransformer(_stereoTypeBehaviourQueryTransformer)
			   .List<StereoTypeBehaviourObject>();
			_logger.Debug(" -> executing stereotype behaviour finished");
			return result;
		}

		private IList<StateObject> GetStates(List<string> stateMachineIds)
		{
			_logger.Debug(" -> executing state query...");
			string query = GetQueryWithFilterExpression(_stateQuery, "ste", "OwnerID", stateMachineIds);
			IList<StateObject> result = _nhibernateSession.CreateSQLQuery(query)
			   .SetResultTransformer(_stateQueryTransformer)
			   .List<StateObject>();
			_logger.Debug(" -> executing state query finished");
			return result;
		}

		private IList<TransitionObject> GetTransitions(List<string> stateMachineIds)
		{
			_logger.Debug(" -> executing transition query...");
			// Transitions are matched to machines by their element OwnerID, which becomes
			// TransitionOwnerId and keys the any-state grouping.
			string query = GetQueryWithFilterExpression(_transitionQuery, "tte", "OwnerID", stateMachineIds);
			IList<TransitionObject> results = _nhibernateSession.CreateSQLQuery(query)
			   .SetResultTransformer(_transitionQueryTransformer)
			   .List<TransitionObject>();
			_logger.Debug(" -> executing transition query finished");

			//filter out generic state machine events and transitions without a state machine...
			return results.Where(i => i.TransitionEventTypeStateMachineId != null && !GenericStateMachineEvents.GenericStaticEvents.Contains(i.TransitionEventTypeName)).ToList();
		}

		/// <summary>
		/// Appends "(alias.key IN (...) OR ...)" to a query that ends in WHERE or AND, splitting
		/// the ids into IN lists of at most 1000; 2500 ids give lists of 1000, 1000 and 500, and
		/// the list passed in is empty afterwards.
		/// </summary>
		private string GetQueryWithFilterExpression(string query, string alias, string parentKey, List<string> stateMachineIds)
		{
			const int partitionSize = 1000;

			List<string> filterExpressions = new List<string>();
			string expression = alias + "." + parentKey + " IN ({0})";
			while (stateMachineIds.Count > 0)
			{
				int takeCount = Math.Min(partitionSize, stateMachineIds.Count);
				filterExpressions.Add(string.Format(expression, string.Join(", ", stateMachineIds.GetRange(0, takeCount))));
				stateMachineIds.RemoveRange(0, takeCount);
			}

			// The outer parentheses keep the OR chain together when the query ends in "AND ", as
			// the transition query does.
			return query + " (" + string.Join(" OR ", filterExpressions) + ")";
		}

		/// <summary>
		/// Converts the numeric ids to strings; a null current state id stays null.
		/// </summary>
		private EntityId CreateElementEntityId(string entityTypeId, long id, long version, long stereoTypeId, long? currentStateId, string hierarchicalOwnerId)
		{
			string currentStateIdString = currentStateId.HasValue ? currentStateId.Value.ToString() : null;

			return CreateElementEntityId(entityTypeId, id.ToString(), version, stereoTypeId.ToString(), currentStateIdString, hierarchicalOwnerId);
		}

		/// <summary>
		/// Every element EntityId carries the element base type name and the context id, and each
		/// one costs a separate access-kind lookup on the session.
		/// </summary>
		private EntityId CreateElementEntityId(string entityTypeId, string id, long version, string stereoTypeId, string currentStateId, string hierarchicalOwnerId)
		{

			return new EntityId(entityTypeId, ElementFullTypeName, id, version, stereoTypeId, currentStateId, _contextId)
			{
				ElementAccessKind = _session.GetElementAccessKind(_contextId, hierarchicalOwnerId, entityTypeId, stereoTypeId, currentStateId),
				ContextKind = _contextKind
			};
		}
	}
	#endregion
}
