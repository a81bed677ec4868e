using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterCommon.Configuration;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterServer
{
    /// <summary>
    /// Base class for all state machines actions
    /// </summary>
    public abstract class BaseAction : IAction
    {
        /// <summary>
        /// Creates a view data from this state machine action implementation.
        /// </summary>
        /// <remarks>Here go traits like initialized configuration type.</remarks>
        /// <param name="session"></param>
        /// <returns></returns>
        public abstract ViewData GetAction(RiaSession session, IStateMachine stateMachine);

        /// <summary>
        /// Execute action.
        /// </summary>
        /// <param name="session"></param>
        /// <param name="contextElement"></param>
        /// <param name="transition"></param>
        /// <param name="actionEntity"></param>
        /// <param name="actionConfiguration"></param>
        /// <param name="invokeType"></param> 
        public abstract void ExecuteAction(RiaSession session, IElement contextElement, ITransitionType transition, IStateMachineAction actionEntity, ConfigurationType actionConfiguration, InvokeType invokeType);

        /// <summary>
        /// The action short name. Defaults to the implementation type short name.
        /// </summary>
        /// <remarks>A good implementation will return the internal implementation type name and a localized action name defined in an implementation language resource file.</remarks>
        public virtual string Name
        {
            get
            {
                // Uses the runtime type's short name, so subclasses get their own name without
                // overriding.
                return GetType().Name;
            }
        }

        /// <summary>
        /// Invoke types the action can be executed as.
        /// </summary>
        public virtual IEnumerable<InvokeType> SupportedInvokeTypes
        {
            get
            {
                // By default every InvokeType value is supported; override to restrict.
                return Enum.GetValues(typeof(InvokeType)).OfType<InvokeType>();
            }
        }

        /// <summary>
        /// Control the invoke of the action implementation by event, since the BeforeOperationCompleted event is fired before .Save() call internally.
        /// </summary>
        public virtual bool DispatchToOnBeforeOperationCompletedEventIfEntryOrStateAction { get { return false; } }

        /// <summary>
        /// Evaluate if the action is valid for the state machine's trigger type (TransitionTrigger).
        /// </summary>
        /// <remarks>Usually actions delivered in plugins return more values as the built in static list. For that reason they have to validate by themselves as defined here.</remarks>
        /// <param name="session"></param>
        /// <param name="stateMachine"></param>
        /// <param name="contextStereoTypes"></param>
        /// <returns></returns>
        public virtual bool IsValid(RiaSession session, IStateMachine stateMachine, IEnumerable<IStereoType> contextStereoTypes)
        {
            // The session-aware overload delegates to the older overload, so overriding either one
            // changes validity.
            return IsValid(stateMachine, contextStereoTypes);
        }

        /// <summary>
        /// Evaluate deprecated if the action is valid for the state machine's trigger type (TransitionTrigger).
        /// </summary>
        /// <remarks>Deprecated: Usually actions delivered in plugins return more values as the built in static list. For that reason they have to validate by themselves as defined here.</remarks>
        /// <param name="stateMachine"></param>
        /// <param name="contextStereoTypes"></param>
        /// <returns></returns>
        public virtual bool IsValid(IStateMachine stateMachine, IEnumerable<IStereoType> contextStereoTypes)
        {
            // By default an action is only offered for state machines whose element context is a
            // Project.
            return stateMachine.GetElementContext() is Project;
        }

        /// <summary>
        /// Hook method to save data to state machine action entity AttributeData. Call IStateMachineAction.SavePart to save it manually.
        /// </summary>
        /// <param name="session"></param>
        /// <param name="stateMachineAction"></param>
        public virtual void OnSaveAction(RiaSession session, IStateMachineAction stateMachineAction)
        {
        }

        /// <summary>
        /// Hook method to load data from state machine state entity AttributeData. If the entity is not loaded yet, call IStateMachineAction.LoadPart for loading the state data.
        /// </summary>
        /// <param name="session"></param>
        /// <param name="resultViewData"></param>
        /// <param name="stateMachineAction"></param>
        public virtual void OnLoadAction(RiaSession session, ProcessActionViewData resultViewData, IStateMachineAction stateMachineAction)
        {
        }
    }
}
