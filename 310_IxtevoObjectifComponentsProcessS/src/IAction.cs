using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterCommon.Configuration;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterServer
{
    /// <summary>
    /// Contract for a pluggable step that the server configures, validates, saves, loads and runs
    /// on state entry, state exit or within a transition. One implementation serves every state
    /// machine, so per-machine settings arrive through the session, the state machine and the
    /// configuration passed to each call rather than living on the instance.
    /// </summary>
    public interface IAction
    {
        //Name of the action
        string Name { get; }
        ///InvokeType of Actions within Transitions
        IEnumerable<InvokeType> SupportedInvokeTypes { get; }

        //Determines, if an Action is executed on leaving or entering a State or wihtin a Transition, wheter it should been treated as 
        //part of the Entry-, State- or Exitinteraction revolving around the Action or as an external event, like a dispatching change.
        //True: This Action should be treated as part of the Entry-, State- or Exitinteraction revolving around the Action.
        //False: This should be treated as an external event
        bool DispatchToOnBeforeOperationCompletedEventIfEntryOrStateAction { get; }

        /// <summary>
        /// if the action has no ActionConfiguration(no ActionView) it is Always Valid.
        /// 
        /// Validates if the Action ViewData could be configured and will open without errors
        /// 
        /// It checks that the ViewData exisits.
        /// then it checks if the ViewData has a enabled Element with the Key "ActionConfiguration"
        /// then it checks that the ViewData is configurable(e.g.: EA-Extension)
        /// then it checks that the ViewData is configurable(e.g.: has no data available)
        /// </summary>
        /// <returns>True if the ActionViewData is configurable and has no error found</returns>
        bool IsValid(RiaSession session, IStateMachine stateMachine, IEnumerable<IStereoType> contextStereoTypes);

        /// <summary>
        /// This method is called to obtain a non null ViewData for the confiugration of the Action
        /// </summary>
        ViewData GetAction(RiaSession session, IStateMachine stateMachine);

        /// <summary>
        /// This method is called to execute the Action
        /// </summary>
        void ExecuteAction(RiaSession session, IElement contextElement, ITransitionType transition, IStateMachineAction actionEntity, ConfigurationType actionConfiguration, InvokeType invokeType);

        /// <summary>
        /// This method is called when the Action is saved
        /// </summary>
        void OnSaveAction(RiaSession session, IStateMachineAction stateMachineAction);

        /// <summary>
        /// This method is called when the Action is loaded
        /// </summary>
        void OnLoadAction(RiaSession session, ProcessActionViewData resultViewData, IStateMachineAction stateMachineAction);
    }
}
