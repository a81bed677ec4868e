/*
 * Serves process state machine operations to the framework through ExecuteCommand, which maps an
 * operation id string to one of the public methods sharing the same session, context entity, input
 * view data and filter signature. The methods either query view data about an element's current
 * state and its state machine, or change state, delete a state, or check stereotype assignment,
 * with state transitions handed to ProcessStateMachineInterpreterService or StateHandler.
 * GetStateView builds on GetElementStateView, and most methods return null when the context or
 * input does not fit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterServer;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.ContextServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaViewData;


namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineServices
{
    public class ProcessStateMachineService : IModelService
    {
        public ViewData TriggerStateChange(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Only the first input view data is passed on, and it is null when the sequence is
            // empty.
            return ProcessStateMachineInterpreterService.TriggerStateChange(session, contextEntity, inputViewDatas.FirstOrDefault());
        }

        public ViewData QueryEventsBrowser(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData transitionRow = null;
            // Any context other than a transition type gives a null result.
            if (contextEntity is ITransitionType)
            {
                ITransitionType transition = contextEntity as ITransitionType;
                transitionRow = ViewDataServiceFactory.QueryViewData<SelectProcessEventDialogData>(session, transition.StateMachine);
            }

            return transitionRow;
        }

        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData resultViewData =null;
            // The ids are compared exactly, so a difference in case ends in the unknown-operation
            // exception.
            if (operationId == "TriggerStateChange")
                resultViewData = this.TriggerStateChange(session, contextEntity, inputViewDatas, filter);
            else if (operationId == "QueryEventsBrowser")
                resultViewData = this.QueryEventsBrowser(session, contextEntity, inputViewDatas, filter);
            else if (operationId == "QueryBrowserForContextStereoTypes")
                resultViewData = this.QueryBrowserForContextStereoTypes(session, contextEntity, inputViewDatas, filter);
            else if (operationId == "DeleteState")
                resultViewData = this.DeleteState(session, contextEntity, inputViewDatas, filter);
            else if (operationId == "CheckStereotypeInUse")
                resultViewData = this.CheckStereotypeInUse(session, contextEntity, inputViewDatas, filter);
            else if (operationId == "GetElementStateView")
                resultViewData = this.GetElementStateView(session, contextEntity, inputViewDatas, filter);
            else if (operationId == "FindStateAndTriggerStateChange")
                resultViewData = this.FindStateAndTriggerStateChange(session, contextEntity, inputViewDatas, filter);
            else if (operationId == "GetStateView")
                resultViewData = this.GetStateView(session, contextEntity, inputViewDatas, filter);
            else if (operationId == "ChangeState")
                resultViewData = this.ChangeState(session, contextEntity, inputViewDatas, filter);
            else if (operationId == "GetElementStateWithStateMachineView")
                resultViewData = this.GetElementStateWithStateMachineView(session, contextEntity, inputViewDatas, filter);
            else
                throw new Exception(string.Format("Unknown operation id: {0}", operationId));

            return resultViewData;
        }

        public ViewData QueryBrowserForContextStereoTypes(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // The contextEntity and inputs are ignored, and the dialog data is queried for the
            // session's current context element.
            return ViewDataServiceFactory.QueryViewData<SelectStereoTypesDialogData>(session, session.GetContext(), 2);
        }

        public ViewData DeleteState(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData resultViewData = null;
            IState state = null;
            // Both a state and a diagram state node are accepted, and any other context leaves
            // everything unchanged.
            if (contextEntity is IState)
            {
                state = contextEntity as IState;
            }
            else if (contextEntity is ProcessStateMachineStateNode)
            {
                state = (contextEntity as ProcessStateMachineStateNode).State;
            }

            if (state != null)
            {
                var sess = session.GetNHibernateSession();
                // Every element whose current state is the one being deleted is first reset to the
                // initial state for its own context, so no element still points at the removed
                // state.
                string hql = "from IElement e where e.CurrentState.id = :stateId";
                foreach (var element in sess.CreateQuery(hql).SetParameter("stateId", state.Id).List<IElement>())
                {
                    element.CurrentState = element.GetInitialState(session, element.GetElementContext(session));
                }

                // The delete comes after the reassignment loop so that the query can still match
                // elements on this state's id.
                session.Delete(state);
            }

            // The result is null on every path.
            return resultViewData;
        }

        public ViewData CheckStereotypeInUse(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Exactly one input view data is required, and it carries the stereotype's entity id.
            if (inputViewDatas.Count() != 1)
                throw new ArgumentException("inputViewDatas");

            ResultViewData viewData = new ResultViewData();
            IStereoType stereoType = EntityService.QueryEntity<IStereoType>(session, inputViewDatas.First().EntityId);
            // An id that does not resolve to a stereotype counts as not in use.
            if (stereoType == null)
            {
                viewData.BooleanResult = false;
            }
            else
            {
                IElement element = session.GetContext();
                // The stereotype is in use when a state machine is assigned to it for the
                // session's current context element.
                IStateMachine stateMachine = IStateMachineExtension.GetAssignedStateMachineForContext(session, stereoType, element, false);
                viewData.BooleanResult = (stateMachine != null);
            }

            return viewData;
        }

        public ViewData GetStateView(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var elementStateViewData = GetElementStateView(session, contextEntity, inputViewDatas, filter) as CurrentElementStateViewData;

            // A null result comes back when the element state cannot be read or the element has no
            // current state.
            if (elementStateViewData == null ||
                elementStateViewData.CurrentStateId == null)
            {
                return null;
            }

            var state = EntityService.QueryEntity<IState>(session, elementStateViewData.CurrentStateId);

            var result = ViewDataServiceFactory.QueryViewData<StateViewData>(session, state);

            return result;
        }

        public ViewData GetElementStateView(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Each guard below returns null: no element or dependency target was located, it has
            // no entity id, or that id lacks change-state access.
            var contextElementOrDependencyTarget = LocateElementsServices.GetContextElementOrDependencyTarget(session, contextEntity, inputViewDatas);

            if (contextElementOrDependencyTarget == null)
                return null;

            var contextElementOrDependencyTargetEntityId = EntityService.GetEntityId(session, contextElementOrDependencyTarget);

            if (contextElementOrDependencyTargetEntityId == null)
                return null;

            if (!contextElementOrDependencyTargetEntityId.HasChangeStateAccessKind())
                return null;

            var targetElementStateRow = ViewDataServiceFactory.QueryViewData<CurrentElementStateViewData>(session, contextElementOrDependencyTarget);
            return targetElementStateRow;
        }

        public ViewData FindStateAndTriggerStateChange(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            IElement contextElement = null;
            // Both a plain element and a domain entity wrapper around an element are accepted.
            if (contextEntity is IElement)
            {
                contextElement = (IElement)contextEntity;
            }
            else if (contextEntity is IDomainEntityWrapper)
            {
                contextElement = ((IDomainEntityWrapper)contextEntity).GetInstance() as IElement;
            }

            if (contextElement == null)
            {
                return null;
            }

            var targetStateInfo = inputViewDatas.OfType<FindStateViewData>().FirstOrDefault();
            if (targetStateInfo == null)
            {
                return null;
            }

            // The target is searched only among the states of the machine that owns the element's
            // current state.
            var stateMachine = contextElement.CurrentState.StateMachine;

            IState targetState = null;
            // A non-zero StateId is used first, then StateName, then EventName. With StateId 0 and
            // an empty StateName but an EventName set, the change is deferred to that event.
            if (targetStateInfo.StateId != 0)
            {
                targetState = stateMachine.States.OfType<IState>().FirstOrDefault(s => s.Id == targetStateInfo.StateId);
            }
            else if (!string.IsNullOrEmpty(targetStateInfo.StateName))
            {
                targetState = stateMachine.States.OfType<IState>().FirstOrDefault(s => s.Name == targetStateInfo.StateName);
            }
            else if (!string.IsNullOrEmpty(targetStateInfo.EventName))
            {
                // The event-driven change runs just before the session operation completes, and
                // the method returns right away without checking that the event applies.
                session.BeforeOperationCompletedEvent += (RiaSession sender, EventArgs args) =>
                {
                    StateHandler.ChangeState(session, contextElement, targetStateInfo.EventName);
                };
                return null;
            }

            // This is also reached when no id, name or event is given, and it is reported as an
            // entity version conflict quoting both the id and the name.
            if (targetState == null)
            {
                throw new MultiUserException(Ixtevo.RiaFramework.RiaServiceInterface.MultiUserExceptionKind.EntityVersionConflict, string.Format("State with id '{0}' or name '{1}' not found.", targetStateInfo.StateId, targetStateInfo.StateName));
            }

            // Asking for the state the element is already in changes nothing.
            if (targetState.Id != contextElement.CurrentState.Id)
            {
                // Call ChangeState service
                ProcessStateMachineInterpreterService.ChangeState(session, contextElement, targetState);
            }

            return null;
        }

        public ViewData ChangeState(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Unlike FindStateAndTriggerStateChange, wrappers are not unwrapped here, and any
            // non-element context throws.
            IElement contextElement = contextEntity as IElement;
            if (contextElement == null)
            {
                throw new ArgumentException("contextElement is not IElement");
            }
            if (inputViewDatas == null || inputViewDatas.Count() != 1)
                throw new ArgumentException("inputViewDatas");

            // The single input carries the target state's entity id, and the interpreter's view
            // data becomes the result.
            var state = EntityService.QueryEntity<IState>(session, inputViewDatas.First().EntityId);
            return ProcessStateMachineInterpreterService.ChangeState(session, contextElement, state);
        }

        public ViewData GetElementStateWithStateMachineView(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var contextElementOrDependencyTarget = LocateElementsServices.GetContextElementOrDependencyTarget(session, contextEntity, inputViewDatas);

            if (contextElementOrDependencyTarget == null)
                return null;

            var contextElementOrDependencyTargetEntityId = EntityService.GetEntityId(session, contextElementOrDependencyTarget);

            if (contextElementOrDependencyTargetEntityId == null)
                return null;

            if (!contextElementOrDependencyTargetEntityId.HasChangeStateAccessKind())
                return null;

            RiaContextService.GetElementContext<object>(session, EntityService.GetEntityId(session, contextElementOrDependencyTarget), ContextSearchOption.AcceptParentDefault);

            // The same three guards as GetElementStateView apply, but this query returns view data
            // that also describes the state machine.
            var targetElementStateRow = ViewDataServiceFactory.QueryViewData<CurrentElementStateWithStateMachineViewData>(session, contextElementOrDependencyTarget);
            return targetElementStateRow;
        }
    }

}
