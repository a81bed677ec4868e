using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterCommon.Configuration;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterServer
{
    /// <summary>
    /// Contract for a pluggable condition that is configured and validated per state machine and
    /// evaluated against one business element. Evaluate returns only true or false, so the reason
    /// for a false result is read separately from ErrorMessage. That message describes the last
    /// evaluation on this instance, which means it has to be read straight after Evaluate and
    /// before the same instance evaluates another element.
    /// </summary>
    public interface IGuard
    {
        //Name of the guard
        string Name { get; }
        /// <summary>
        /// if the guard has no GuardConfiguration(no GuardView) it is Always Valid.
        /// 
        /// Validates if the guard ViewData could be configured and will open without errors
        /// 
        /// It checks that the ViewData exisits.
        /// then it checks if the ViewData has a enabled Element with the Key "GuardConfiguration"
        /// then it checks that the ViewData is configurable(e.g.: EA-Extension)
        /// then it checks that the ViewData is configurable(e.g.: has no data available)
        /// </summary>
        /// <returns>True if the GuardViewData is configurable and has no error found</returns>
        bool IsValid(RiaSession session, IStateMachine stateMachine, IEnumerable<IStereoType> contextStereoTypes);
        /// <summary>
        /// This method is called to obtain a non null ViewData for the confiugration of the guard
        /// </summary>
        ViewData GetGuard(RiaSession session, IStateMachine stateMachine, IEnumerable<IStereoType> contextStereoTypes);

        /// <summary>
        /// This method is called to execute the guard
        /// </summary>
        bool Evaluate(RiaSession session, IElement contextElement, ConfigurationType guardConfiguration);

        /// <summary>
        /// returns the errormessage of the guard if Evaluate caused an error and returned false, to get more information of the reason of the error
        /// </summary>
        string ErrorMessage { get; }
    }
}
