/*
 * Re-raises a configured event on the context element itself, supporting only the EventAndState
 * invoke type. GetAction offers the distinct events aggregated over the state machine's context
 * element and behaviour stereotypes. Any exception while gathering them is swallowed, so the
 * configuration data is still returned, only without that list. ExecuteAction passes through a
 * series of early returns: the invoke type, the presence of the "Event" parameter, consistency
 * between the element's state and the transition, deletion, and a self-transition check. Only
 * after all of them does it call StateHandler.ChangeState.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterCommon.Configuration;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterServer;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineServices.Guards;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineServices.Common;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineServices.Actions
{
    public class RecursiveRenotifyAction : BaseAction
    {
        public override IEnumerable<InvokeType> SupportedInvokeTypes
        {
            get
            {
                yield return InvokeType.EventAndState;
            }
        }

        public override ViewData GetAction(RiaSession session, IStateMachine stateMachine)
        {
            ProcessConfigurationTypeData processData = new ProcessConfigurationTypeData()
            {
                Id = Name,
                FullTypeName = GetType().FullName,
                AllowMultiple = true,
                StaticParameterList = new ViewDataCollection<StaticParameterListData>(),
                SupportedInvokeTypes = SupportedInvokeTypes.ToList()
            };
            
            // A failure while gathering event data leaves StaticParameterList empty instead of
            // failing the whole call.
            try
            {
                var contextElement = stateMachine.GetElementContext(session);
                // Events are aggregated across the stereotypes of every behaviour of the state
                // machine.
                var stereoTypes = stateMachine.StereoTypeBehaviours.Select(behaviour => behaviour.StereoType).ToArray();
                var eventData = StateMachineParameterDataHelper.GetDistinctAggregatedEventData(session, contextElement, stereoTypes);
                processData.StaticParameterList.Add(eventData);
            }
            catch (Exception)
            {
            }

            return processData;
        }

        public override void ExecuteAction(RiaSession session, IElement contextElement, ITransitionType transition,
            IStateMachineAction actionEntity, ConfigurationType actionConfiguration, InvokeType invokeType)
        {
            // SupportedInvokeTypes yields only EventAndState, so every other invoke type returns
            // here.
            if (!SupportedInvokeTypes.Contains(invokeType)) return;

            // Without an "Event" parameter there is no event name, and the action does nothing.
            var eventParameter = actionConfiguration.Parameter.FirstOrDefault(p => p.Id == "Event");
            if (eventParameter == null) return;

            // With no transition, the state-consistency checks are skipped entirely.
            if (transition != null)
            {
                if (invokeType == InvokeType.ExitStateAction || invokeType == InvokeType.EventAndState)
                {
                    // transition target state must equal contextelement state,
                    // this may have changed as the result of method before that invoked this method,
                    // for example DefaultTransitionAction.
                    if (contextElement.CurrentState != null && contextElement.CurrentState != transition.TargetState)
                        return;
                }

                if (invokeType == InvokeType.EntryStateAction)
                {
                    // transition source state must equal contextelement state
                    if (contextElement.CurrentState != null && contextElement.CurrentState != transition.SourceState)
                        return;
                }
            }

            // The parameter value must be a string or null, or this cast throws.
            string eventName = (string)eventParameter.Value;

            // A deleted element is never re-notified.
            if (contextElement.IsEntityDeleted)
            {
                return;
            }

            // do not raise the event when it would trigger a self transition from the current state.
            if (contextElement.CurrentState != null)
            {
                // If any outgoing transition of the current state on this event loops back to the
                // same state, nothing is raised, even when other transitions on the same event
                // lead elsewhere. For example, a state Open with an Open-to-Open transition on
                // "Refresh" blocks "Refresh".
                if (contextElement.CurrentState.OutgoingTransitions.Where(trans => trans.EventType != null
                                                                                         && trans.EventType.Name == eventName).ToList().Any(t => t.TargetState == t.SourceState))
                {
                    return;
                }
            }

            // Only here does the event actually reach the element, through the shared state
            // handler.
            StateHandler.ChangeState(session, contextElement, eventName);
        }

        public override bool IsValid(IStateMachine stateMachine, IEnumerable<IStereoType> contextStereoTypes)
        {
            return true;
        }
    }
}
