/*
 * Moves a process element between the states of its state machine, either by firing an event on
 * its current state or by walking to a requested target state. The event path collects the current
 * state's outgoing transitions plus any-state transitions matching an event id or name, and takes
 * the first one whose guard passes. The target path resolves the target state and then finds the
 * shortest chain of event-bearing transitions level by level, keeping it as a stack. It runs the
 * chain in the caller's session or commits each step in its own snapshot inner session. Every
 * executed transition runs exit actions, the transition's own actions, the state switch, entry
 * actions and transition actions, then queues an auto revision and a change notification. An
 * element with no current state first receives its initial state.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.MailNotificationService;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterServer
{
    /// <summary>
    /// Holds no state of its own: every method works only on the passed session, element and
    /// transition objects, so calls share data only through the session.
    /// </summary>
    public static class ProcessStateMachineInterpreterService
    {
        /// <summary>
        /// Triggers state change using the given session. Gets the element from the eventInfo.EntityId
        /// </summary>
        public static ViewData TriggerStateChange(RiaSession session, object contextEntity, ViewData inputViewData)
        {
            // Defaults to committing each step of a multi-step change in its own inner session.
            return TriggerStateChange(session, contextEntity, inputViewData, true);
        }

        /// <summary>
        /// Triggers state change using the given session. Gets the element from the eventInfo.EntityId
        /// </summary>
        public static ViewData TriggerStateChange(RiaSession session, object contextEntity, ViewData inputViewData, bool useInnerSessionsForMultipleTransitions)
        {
            // Event-style input goes to the event overload, and the caller gets null whether or
            // not a transition fired.
            var processStateInfo = inputViewData as ChangeProcessStateInfoData;
            if (processStateInfo != null)
            {
                TriggerStateChange(session, contextEntity, processStateInfo);
                return null;
            }

            // When the context is a wrapper, its inner instance replaces any direct IElement cast,
            // so a wrapper that is also an IElement is unwrapped.
            var element = contextEntity as IElement;
            var entityWrapper = contextEntity as IDomainEntityWrapper;
            if (entityWrapper != null)
                element = entityWrapper.GetInstance() as IElement;

            if (element == null)
                throw new Exception("Context is not an element.");

            // Input that is not a StateViewData, or that names no target state, leaves the element
            // unchanged and returns null.
            var input = inputViewData as StateViewData;
            if (input == null || input.EntityId == null)
                return null;

            // Only activities whose kind is ActivityKind.Activity may have their state changed
            // directly.
            if (element is Activity && ((Activity)element).ActivityKind != ActivityKind.Activity)
                throw new Exception("_MESSAGE_|ProcessStateMachineComponent_Exceptions_NoTriggerChangeStateAtActivityReference");

            // The target state is loaded by id. A null result means it no longer exists, which is
            // reported as a multi-user deletion conflict rather than a plain error.
            var targetState = EntityService.QueryEntity<IState>(session, input.EntityId);

            if (targetState == null)
                throw new MultiUserException(MultiUserExceptionKind.EntityDeleted, "State not found.");

            return ChangeState(session, element, targetState, useInnerSessionsForMultipleTransitions);
        }

        /// <summary>
        /// Triggers state change using the given session. Gets the element from the eventInfo.EntityId
        /// </summary>
        public static void TriggerStateChange(RiaSession session, object contextEntity, ChangeProcessStateInfoData eventInfo)
        {
            // A null event leaves everything untouched, including the initial-state setup below.
            if (eventInfo == null)
                return;

            // The version check applies only when the context is a direct IElement and the caller
            // asked for it. Wrapped or id-loaded elements are not compared.
            if (contextEntity is IElement && eventInfo != null && eventInfo.LocalVersionCheck &&
                ((IElement)contextEntity).Version != eventInfo.Version)
                throw new Exception("_MESSAGE_|MultiUserException_EntityVersionConflict");

            // The element comes from the context object or, when the context is null, from
            // eventInfo.EntityId.
            var element = GetElement(session, contextEntity, eventInfo);

            if (element == null)
                return;

            // A live element without a state first gets its initial state, with entry actions and
            // a save. If its context cannot be resolved, CurrentState stays null and the event
            // below is skipped.
            if (element.CurrentState == null && !element.IsEntityDeleted && element.TryGetElementContext(session, session.GetContextOrDefault(), out IElement context))
            {
                element.CurrentState = element.GetInitialState(session, context);
                SetStateChangedRevisionPointDesciptionFallBack(session, element);
                ActionHandler.ExecuteActions(session, element, null, InvokeType.EntryStateAction);
                session.SaveOrUpdate(element);
            }

            if (element.CurrentState != null && eventInfo != null)
            {
                // A lookup by event id throws when no guard passes. A lookup by event name passes
                // false, so a non-matching or blocked name-based event ends silently.
                if (eventInfo.EventId != null)
                {
                    TriggerStateChange(session, element, true,
                        trans => trans.EventType != null && trans.EventType.Id.ToString() == eventInfo.EventId.Id);
                }
                else if (eventInfo.EventName != null && !string.IsNullOrEmpty(eventInfo.EventName))
                {
                    TriggerStateChange(session, element, false,
                        trans => trans.EventType != null && trans.EventType.Name == eventInfo.EventName);
                }
            }
        }

        /// <summary>
        /// Triggers outgoing transitions of current state according to transition predecate.
        /// </summary>
        private static void TriggerStateChange(RiaSession session, IElement element, bool throwException, Func<ITransitionType, bool> predicate)
        {
            // Candidates are the current state's outgoing transitions followed by every any-state
            // transition of the whole state machine. List order decides which passing transition
            // wins.
            var transitions = element.CurrentState.OutgoingTransitions.ToList();
            transitions.AddRange(element.CurrentState.StateMachine.Transitions.Where(
                    t => t.SourceState.IsAnyState()).ToList());

            var possibleTransitions = transitions.Where(predicate).ToList();

            // Only the first transition whose guard passes is executed; the rest are never
            // evaluated.
            foreach (var transition in possibleTransitions)
            {
                if (GuardHandler.Evaluate(session, element, transition))
                {
                    ActionHandler.ExecuteActions(session, element, transition, InvokeType.ExitStateAction);
                    ActionHandler.ExecuteActions(session, element, transition);
                    ChangeState(session, element, transition);
                    return;
                }
                else if (throwException && possibleTransitions.Count == 1)
                {
                    throw new Exception(GuardHandler.ErrorMessage);
                }
            }
            if (throwException && possibleTransitions.Count > 1)
            {
                throw new Exception("_MESSAGE_|ProcessStateMachineService_Exception_AllGuardsFailed");
            }
        }

        /// <summary>
        /// Triggers state change transition using the given session.
        /// </summary>
        private static void ChangeState(RiaSession session, IElement element, ITransitionType transition)
        {
            // The target must be a real state or an any-state pseudo state; anything else cannot
            // become CurrentState.
            if (!(transition.TargetState is IState) && !transition.TargetState.IsAnyState())
                throw new ArgumentException("TargetState of transition must be of type IState or rekursive AnyState.");

            // An any-state target keeps the current state, so the entry actions below run again
            // for the same state. Unlike ExecuteTransition, this path leaves the save to the
            // session.
            element.CurrentState = transition.TargetState.IsAnyState() ? element.CurrentState : transition.TargetState as IState;
            SetStateChangedRevisionPointDesciptionFallBack(session, element);

            ActionHandler.ExecuteActions(session, element, transition, InvokeType.EntryStateAction);
            ActionHandler.ExecuteActions(session, element, transition, InvokeType.TransitionAction);
            CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, element);
            MailNotificationCreator.NotifyObservingUsers(session, element, ReasonForSendingNotification.ElementChanged);
        }

        private static void SetStateChangedRevisionPointDesciptionFallBack(RiaSession session, IElement element)
        {
            // Passes null as the description, leaving the text of the state-change revision point
            // to CreateRevisionService.
            CreateRevisionService.SetStateChangedRevisionPointDesciptionFallBack(session, element, null);
        }

        /// <summary>
        /// Gets element by EntityId or ContextEntity.
        /// </summary>
        private static IElement GetElement(RiaSession session, object contextEntity, ChangeProcessStateInfoData eventInfo)
        {
            // The id is consulted only when no context object is given. Unlike the StateViewData
            // overload, a direct IElement is preferred here over unwrapping.
            if (contextEntity == null && eventInfo.EntityId != null)
                contextEntity = EntityService.QueryEntity(session, eventInfo.EntityId);

            var element = contextEntity as IElement;
            if (element != null)
                return element;

            var wrapper = contextEntity as IDomainEntityWrapper;
            if (wrapper != null)
                return wrapper.GetInstance() as IElement;

            return null;
        }

        /// <summary>
        /// Moves the element to targetState along the shortest path of event transitions.
        /// BooleanResult is false only when a chain step failed after the element had already left
        /// its starting state. Every other failure throws.
        /// </summary>
        public static ResultViewData ChangeState(RiaSession outerSession, IElement element, IState targetState, bool useInnerSessionsForMultipleTransitions = true)
        {
            // A deleted element cannot change state and is reported as a multi-user conflict.
            if (element.IsEntityDeleted) throw new MultiUserException(MultiUserExceptionKind.EntityDeleted);

            // This redundant AccessKindCheck is necessary for the operation 'Baton', because this
            // operation starts a transaction that is the only transaction for the flow soap call.
            // That means, the following queries that query 'elementAccessKind' are vulnerable
            // to an isolation level of read uncommitted, thus delivering an 'elementAccessKind'
            // of AccessKind.Null, because processes with isolation level 'read uncommitted' can
            // still process Null locks (by convention).
            var elementId = EntityService.GetEntityId(outerSession, element);
            // NotDefined access skips the check. Any other access kind must include the
            // ChangeState flag.
            if (elementId != null && elementId.ElementAccessKind != AccessKind.NotDefined && !elementId.ElementAccessKind.HasFlag(AccessKind.ChangeState))
                throw new InsufficientAccessRightsException(AccessKind.ChangeState, elementId.ElementAccessKind);

            if (element.CurrentState == null)
            {
                // The initial state is set and committed in its own snapshot transaction before
                // the path search. The outer element is not reloaded and stays stale, so the search
                // below computes the initial state again and even a single transition goes through
                // the chain, which loads the element anew in each inner session.
                using (var innerSession = new RiaSession(outerSession))
                {
                    innerSession.BeginTransaction(IsolationLevel.Snapshot);
                    try
                    {
                        // The element is reloaded by id so the inner session works on its own
                        // copy.
                        var elementInInnerSession = EntityService.QueryEntity<IElement>(innerSession, elementId);
                        elementInInnerSession.CurrentState = elementInInnerSession.GetInitialState(innerSession, elementInInnerSession.GetElementContext(innerSession, innerSession.GetContext()));
                        SetStateChangedRevisionPointDesciptionFallBack(innerSession, elementInInnerSession);
                        ActionHandler.ExecuteActions(innerSession, elementInInnerSession, null, InvokeType.EntryStateAction);
                        innerSession.SaveOrUpdate(elementInInnerSession);
                        CreateRevisionService.CreateAutoRevisionOnTransactionCommit(innerSession, elementInInnerSession);
                        MailNotificationCreator.NotifyObservingUsers(innerSession, elementInInnerSession, ReasonForSendingNotification.ElementChanged);
                        innerSession.Flush();
                        innerSession.Commit();
                        // After the commit, the ids of modified entities and the server messages
                        // are copied to the outer session, so the caller still sees what the inner
                        // transaction did.
                        outerSession.AddModifiedEntities(EntityService.GetModifiedEntityIds(innerSession).ToArray());
                        outerSession.AddServerMessages(innerSession.ServerMessages);
                    }
                    catch
                    {
                        // Messages are forwarded even on failure; the inner transaction is then
                        // rolled back and the exception rethrown to the caller.
                        outerSession.AddServerMessages(innerSession.ServerMessages);
                        innerSession.Rollback();
                        throw;
                    }
                }
            }

            // Because the outer element is still stale after the inner commit, the initial state
            // is computed again here to serve as the path's start.
            var originalState = element.CurrentState ?? element.GetInitialState(outerSession, element.GetElementContext(outerSession, outerSession.GetContext()));
            // An empty stack covers several cases: a null state, a target in another state
            // machine, no path, or a target equal to the current state. Each of them ends in the
            // not-reachable exception.
            var transitions = GetTransitionStackToSetTargetState(originalState, targetState);
            if (!transitions.Any())
            {
                throw new Exception("_MESSAGE_|ProcessStateMachineService_Exception_StateNotReachable");
            }
            // A single transition runs directly in the outer session, with no inner session,
            // unless the initial state was just committed by an inner session.
            if (transitions.Count == 1 && element.CurrentState != null)
            {
                // The single transition is popped and executed in the caller's transaction, so
                // nothing is committed separately.
                ExecuteTransition(outerSession, element, transitions.Pop());
                return new ResultViewData { BooleanResult = true };
            }
            return ExecuteTransitionChain(outerSession, element, originalState, transitions, useInnerSessionsForMultipleTransitions);
        }

        /// <summary>
        /// Gets a stack of transition of all transitions that needs to be executed to set targetState. The transition on the top needs to be executed first.
        /// </summary>
        private static Stack<ITransitionType> GetTransitionStackToSetTargetState(IState originalState, IState targetState)
        {
            // The stack is filled backwards from the target, so the first transition to run ends
            // up on top.
            var stack = new Stack<ITransitionType>();

            if (originalState == null || targetState == null || originalState == targetState)
                return stack;

            if (originalState.StateMachine != targetState.StateMachine)
                return stack;

            var possibleTransitionsByLevel = new Dictionary<int, List<ITransitionType>>();
            // Level 1 holds transitions leaving originalState, level 2 those leaving their
            // targets, and so on.
            GetPossibleTransitionsByLevel(originalState, targetState, 1, originalState, possibleTransitionsByLevel);

            var relevantTransitions = possibleTransitionsByLevel.Where(kvp => kvp.Value.Any(t => t.TargetState == targetState)).ToList();

            if (!relevantTransitions.Any())
                return stack;

            // Despite the name, this takes the lowest level that reaches the target, which gives
            // the fewest steps.
            var maxRelevantLevel = relevantTransitions.Min(kvp => kvp.Key);

            IState currentState = targetState;
            // The walk goes one level down per step, looking for a transition into the state found
            // one step later. For example, with A→B at level 1 and B→C at level 2 and target C:
            // B→C is pushed, then A→B, leaving A→B on top. A source that is not an IState sets
            // currentState to null and ends the walk early.
            for (; currentState != null && maxRelevantLevel > 0; maxRelevantLevel--)
            {
                // When several transitions at a level enter the same state, the lowest target
                // Position and then the lowest source Position decide. This keeps the chosen path
                // deterministic.
                var transition = possibleTransitionsByLevel[maxRelevantLevel].OrderBy(GetTargetStatePosition).ThenBy(GetSourceStatePosition).FirstOrDefault(t => t.TargetState == currentState);
                // Raised when a level has no transition into the state the walk expects at that
                // step.
                if (transition == null)
                    throw new Exception("No transition found.");
                stack.Push(transition);
                currentState = transition.SourceState as IState;
            }

            return stack;
        }

        /// <summary>
        /// Gets all possible transitions that lead to the target state via the outgoing transitions of the current state.
        /// </summary>
        private static void GetPossibleTransitionsByLevel(IState originalState, IState targetState, int level, IState currentState, Dictionary<int, List<ITransitionType>> possibleTransitionsByLevel)
        {
            // A transition target that is not an IState arrives here as null and ends that branch.
            if (currentState == null)
                return;

            IList<ITransitionType> outGoingTransitions = new List<ITransitionType>();

            //does not work with older composite states
            foreach (var transition in currentState.StateMachine.States.OfType<PseudoState>().Where(se => se.IsAnyState()).SelectMany(s => s.OutgoingTransitions))
            {
                // Only transitions with an event type count, so eventless transitions never become
                // part of a path.
                if (transition.EventType != null)
                    outGoingTransitions.Add(transition);
            }

            foreach (var normalTransition in currentState.OutgoingTransitions)
            {
                if (normalTransition.EventType != null)
                    outGoingTransitions.Add(normalTransition);
            }

            var relevantTransitions = new List<ITransitionType>();

            foreach (var transition in outGoingTransitions)
            {
                // Self-loops, transitions back to the start and targets that are not real states
                // would not move the element forward, so they are dropped.
                if (transition.SourceState == transition.TargetState || transition.TargetState == originalState || !(transition.TargetState is IState))
                    continue;

                // Transitions with the ProgrammableTransitionType stereotype are never used for
                // automatic paths.
                if (transition.StereoType.Name == "ProgrammableTransitionType")
                    continue;

                // A target already reached at a lower level is skipped, which keeps each state at
                // its smallest depth found so far and stops loops back into known states.
                // Duplicates at the same level are still added.
                if (possibleTransitionsByLevel.Where(kvp => kvp.Key < level)
                    .Any(kvp => kvp.Value.Any(t => t.TargetState == transition.TargetState)))
                    continue;

                List<ITransitionType> list;
                if (!possibleTransitionsByLevel.TryGetValue(level, out list))
                {
                    list = new List<ITransitionType>();
                    possibleTransitionsByLevel.Add(level, list);
                }
                list.Add(transition);
                relevantTransitions.Add(transition);
            }

            // Once this branch reaches the target, it stops; deeper levels are not explored from
            // here.
            if (relevantTransitions.Any(t => t.TargetState == targetState))
                return;

            // Branches are explored depth-first in ascending target Position, so lower-positioned
            // states fill deeper levels first.
            foreach (var transition in relevantTransitions.OrderBy(GetTargetStatePosition))
                GetPossibleTransitionsByLevel(originalState, targetState, level + 1, transition.TargetState as IState, possibleTransitionsByLevel);
        }

        /// <summary>
        /// A source that is not an IState sorts after every real state.
        /// </summary>
        private static long GetSourceStatePosition(ITransitionType transition)
        {
            var state = transition.SourceState as IState;
            return state != null ? state.Position : long.MaxValue;
        }

        /// <summary>
        /// A target that is not an IState sorts after every real state.
        /// </summary>
        private static long GetTargetStatePosition(ITransitionType transition)
        {
            var state = transition.TargetState as IState;
            return state != null ? state.Position : long.MaxValue;
        }

        /// <summary>
        /// Use onnly by operation 'Baton'. Only applicable if useInnerSessions==true, create a new session for each transition and use it to execute transition.
        /// </summary>
        private static ResultViewData ExecuteTransitionChain(RiaSession outerSession, IElement element, IState originalState, Stack<ITransitionType> transitions, bool useInnerSessions)
        {
            // The starting state's id tells a failure on the first step, which is rethrown, apart
            // from a failure after some steps have already committed.
            var currentStateOfElmInOuterSessionId = originalState.Id;
            var resultViewData = new ResultViewData { BooleanResult = true };
            while (transitions.Count > 0)
            {
                // Pops from the top, so transitions run in path order from the start towards the
                // target.
                var trans = transitions.Pop();
                if (useInnerSessions)
                {
                    using (var innerSession = new RiaSession(outerSession))
                    {
                        // Ids are taken from the outer objects so the element and transition can
                        // be reloaded inside the fresh inner session.
                        var elementId = EntityService.GetEntityId(outerSession, element);
                        innerSession.BeginTransaction(IsolationLevel.Snapshot);
                        try
                        {
                            var transitionId = EntityService.GetEntityId(outerSession, trans);
                            var elementInInnerSession = EntityService.QueryEntity<IElement>(innerSession, elementId);
                            var transitionInInnerSession = EntityService.QueryEntity<ITransitionType>(innerSession, transitionId);
                            try
                            {
                                // Each successful step is committed at once. A later failure
                                // therefore does not undo the states already reached.
                                ExecuteTransition(innerSession, elementInInnerSession, transitionInInnerSession);
                                innerSession.Flush();
                                innerSession.Commit();
                                outerSession.AddModifiedEntities(EntityService.GetModifiedEntityIds(innerSession).ToArray());
                                outerSession.AddServerMessages(innerSession.ServerMessages);
                            }
                            // Only catch exception rasied in ExecuteTransition, links, gq crea, gq event rel, ... in CO may cause an other REBR exception!
                            catch (Exception e)
                            {
                                // Operation 'Baton' cannot handle links like 'outgoing_transitions-src', there
                                // it might happen that after a transition is executed, that the 'currentState'
                                // of the element 'elementInInnerSession' isn't changed, but still equal to the
                                // 'currentState' BEFORE the start of the operation execution! That is in contrary
                                // to other links which are sufficiently pipelined within Operation 'Baton'.
                                if (elementInInnerSession.CurrentState.Id == currentStateOfElmInOuterSessionId)
                                {
                                    // i.e. we expect required links for Baton between 'State' and 'Transition' to exist
                                    // even at user level (than wa 'programmable' transition cannot be served, that are
                                    // all other, if proper preconditions for 'Baton' are fulfilled)
                                    throw;
                                }
                                // A later failure, such as B→C after A→B committed, leaves the
                                // element in B. The failure is reported through the result, only
                                // the failed step is rolled back, and the chain stops.
                                resultViewData.BooleanResult = false;
                                resultViewData.StringResult = e.Message;
                                outerSession.AddServerMessages(innerSession.ServerMessages);
                                innerSession.Rollback();
                                break;
                            }
                        }
                        catch
                        {
                            // Reached for reload errors and for the rethrown first-step failure.
                            // Messages are forwarded, the step rolls back and the exception
                            // propagates.
                            outerSession.AddServerMessages(innerSession.ServerMessages);
                            innerSession.Rollback();
                            throw;
                        }
                    }
                }
                else
                {
                    // Without inner sessions all steps share the caller's transaction, and any
                    // failure propagates as an exception with no partial result.
                    ExecuteTransition(outerSession, element, trans);
                }
            }
            return resultViewData;
        }

        private static void ExecuteTransition(RiaSession session, IElement element, ITransitionType transition)
        {
            // A transition is accepted when the element sits on its source, when its source is an
            // any-state, or when the element is already on its target.
            if (element.CurrentState != transition.SourceState && !transition.SourceState.IsAnyState() && element.CurrentState != transition.TargetState)
            {
                throw new Exception("Could not change state. CurrentState does not equal source state of transition.");
            }
            if (GuardHandler.Evaluate(session, element, transition))
            {
                // Exit actions run before the state switch and entry actions after it. Transition
                // actions run last, after the element already holds the new state.
                ActionHandler.ExecuteActions(session, element, transition, InvokeType.ExitStateAction);
                ActionHandler.ExecuteActions(session, element, transition);
                element.CurrentState = transition.TargetState as IState;
                SetStateChangedRevisionPointDesciptionFallBack(session, element);

                ActionHandler.ExecuteActions(session, element, transition, InvokeType.EntryStateAction);
                ActionHandler.ExecuteActions(session, element, transition, InvokeType.TransitionAction);
                // Unlike the event path, this path saves the element explicitly before queuing the
                // revision and notification.
                session.SaveOrUpdate(element);
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, element);
                MailNotificationCreator.NotifyObservingUsers(session, element, ReasonForSendingNotification.ElementChanged);
                return;
            }
            // The failed guard's message is read before alternative transitions are evaluated, so
            // the thrown text belongs to the chosen transition.
            var message = GuardHandler.ErrorMessage;
            // As a fallback, any other outgoing transition of the current state that ends in the
            // same target may be used. The first one whose guard passes is executed with the same
            // sequence of steps.
            foreach (var trans in element.CurrentState.OutgoingTransitions.Where(t => t != transition && t.TargetState == transition.TargetState).ToList())
            {
                if (GuardHandler.Evaluate(session, element, trans))
                {
                    ActionHandler.ExecuteActions(session, element, trans, InvokeType.ExitStateAction);
                    ActionHandler.ExecuteActions(session, element, trans);

                    element.CurrentState = trans.TargetState as IState;
                    SetStateChangedRevisionPointDesciptionFallBack(session, element);

                    ActionHandler.ExecuteActions(session, element, trans, InvokeType.EntryStateAction);
                    ActionHandler.ExecuteActions(session, element, trans, InvokeType.TransitionAction);
                    session.SaveOrUpdate(element);
                    CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, element);
                    MailNotificationCreator.NotifyObservingUsers(session, element, ReasonForSendingNotification.ElementChanged);
                    return;
                }
            }
            // When no alternative passes either, the original guard's message is thrown.
            throw new Exception(message);
        }
    }
}
