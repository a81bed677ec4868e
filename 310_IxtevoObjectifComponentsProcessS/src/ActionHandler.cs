/*
 * Runs the configured actions of a transition or of an element's current state. Each stored action
 * entity is resolved to a fresh IAction through ActionFactory by its full type name, its XML
 * configuration is deserialized, and the action is executed. Current-state actions may instead be
 * deferred by subscribing them to the session's BeforeOperationCompleted event, so they run when
 * the session raises it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterCommon.Configuration;
using log4net;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterServer
{
    /// <summary>
    /// Handles state machine actions.
    /// </summary>
    public static class ActionHandler
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(ActionHandler));

        /// <summary>
        /// Execute all transition's actions.
        /// </summary>
        /// <param name="session"></param>
        /// <param name="transition"></param>
        public static void ExecuteActions(RiaSession session, IElement element, ITransitionType transition)
        {
            foreach (var stateMachineActionEntity in transition.Actions)
            {
                // Entries whose type name is not registered, or whose type has no parameterless
                // constructor, give null and are skipped without notice; each call builds a new
                // action instance.
                var action = ActionFactory.QueryAction(stateMachineActionEntity.FullTypeName);
                if (action != null)
                {
                    ConfigurationType actionConfiguration = ConfigurationType.DeserializeFromXml(stateMachineActionEntity.XmlConfiguration);
                    // Transition actions run at once, in the order of transition.Actions, each
                    // with the invoke type stored on its own entity rather than one chosen by the
                    // caller.
                    action.ExecuteAction(session, element, transition, stateMachineActionEntity, actionConfiguration, stateMachineActionEntity.InvokeType);
                }
            }
        }

        /// <summary>
        /// Execute the current state's actions of the given invoke type.
        /// </summary>
        /// <param name="session"></param>
        /// <param name="transition"></param>
        public static void ExecuteActions(RiaSession session, IElement element, ITransitionType transition, InvokeType invokeType)
        {
            // An element with no current state has no state actions, so nothing is executed.
            if (element.CurrentState == null)
            {
                return;
            }

            ExecuteActions(session, element, element.CurrentState.Actions.Where(a => a.InvokeType == invokeType), transition, invokeType);
        }

        private static void ExecuteActions(RiaSession session, IElement element, IEnumerable<IStateMachineAction> actions, ITransitionType transition, InvokeType invokeType)
        {
            foreach (var actionEntity in actions)
            {
                var action = ActionFactory.QueryAction(actionEntity.FullTypeName);
                if (action != null)
                {
                    // The configuration is deserialized here, before any deferral, so a deferred
                    // handler reuses this object.
                    ConfigurationType actionConfiguration = ConfigurationType.DeserializeFromXml(actionEntity.XmlConfiguration);

                    // Was the BeforeOperationCompleted event alraedy fired in this session or should be fired (EntryActions) or should be fired spontaneously?
                    if (session.BeforeOperationCompletedInvoked || invokeType == InvokeType.EntryStateAction || invokeType == InvokeType.TransitionAction || !action.DispatchToOnBeforeOperationCompletedEventIfEntryOrStateAction)
                    {
                        // Runs immediately when the event has already fired in this session, for
                        // the entry-state and transition invoke types, or when the action does not
                        // ask to be dispatched. Example: any other invoke type, an action whose
                        // DispatchToOnBeforeOperationCompletedEventIfEntryOrStateAction is true,
                        // and BeforeOperationCompletedInvoked false take the else branch instead.
                        action.ExecuteAction(session, element, transition, actionEntity, actionConfiguration, invokeType);
                    }
                    else
                    {
                        // execute action on BeforeOperationCompleted event
                        session.BeforeOperationCompletedEvent += (sender, args) =>
                            {
                                // Each subscription captures this iteration's action, entity and
                                // configuration, so every deferred handler runs its own action
                                // once the session raises the event.
                                action.ExecuteAction(session, element, transition, actionEntity, actionConfiguration, invokeType);
                            };
                    }
                }
            }
        }

        private static void TryExecuteAction(RiaSession session, IAction action, IElement contextElement, ITransitionType transition, IStateMachineAction actionEntity, ConfigurationType actionConfiguration, InvokeType invokeType)
        {
            try
            {
                action.ExecuteAction(session, contextElement, transition, actionEntity, actionConfiguration, invokeType);
            }
            catch (Exception ex)
            {
                _logger.Error("Execute Action failed.", ex);
            }
        }
    }
}
