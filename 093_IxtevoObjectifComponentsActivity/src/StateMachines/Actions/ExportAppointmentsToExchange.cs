/*
 * State machine action that exports an activity's appointments to Exchange through
 * ActivityExchangeService. It is offered only on state machines whose context element is a Project
 * and whose context stereotypes include Activity or one of its sub-stereotypes. The action
 * declares no parameters, and a failed export is logged instead of being thrown.
 */
using log4net;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterCommon.Configuration;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterServer;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;

using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using System.Linq;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.StateMachines.Actions
{

    /// <summary>
    ///     Exports the appointments of an activity to Exchange.
    /// </summary>
    public class ExportAppointmentsToExchange : BaseAction
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(ExportAppointmentsToExchange));

        #region BaseAction Overrides

        /// <summary>
        /// This name also serves as the Id of the configuration data returned by GetAction.
        /// </summary>
        public override string Name => "ExportAppointmentsToExchangeAction";

        public override bool IsValid(IStateMachine stateMachine, IEnumerable<IStereoType> contextStereoTypes)
        {
            // Must be applied on Project level.
            if (!(stateMachine.GetElementContext() is Project))
            {
                return false;
            }

            // The stereotype check accepts Activity itself and any stereotype derived from it.
            return contextStereoTypes.Any(s => s.IsStereotypeOrSubStereotypeOf("Activity"));
        }

        public override ViewData GetAction(RiaSession session, IStateMachine stateMachine)
        {
            // The configuration exposes empty static and input parameter lists, and AllowMultiple
            // false permits only one such action per configuration.
            return new ProcessConfigurationTypeData
            {
                Id = Name,
                FullTypeName = this.GetType().FullName,
                AllowMultiple = false,

                StaticParameterList = new ViewDataCollection<StaticParameterListData>(),
                InputParameter = new ViewDataCollection<InputParameterData>()
            };
        }

        public override void ExecuteAction(RiaSession session, IElement contextElement, ITransitionType transition,
                IStateMachineAction actionEntity, ConfigurationType actionConfiguration, InvokeType invokeType)
        {
            var activity = contextElement as Activity;

            // Context elements that are not activities are ignored without any error.
            if (activity == null)
            {
                return;
            }

            // Any exception from the export is logged with its message and stack and then
            // swallowed, so it never reaches the state machine interpreter that invoked the
            // action.
            try
            {
                ActivityExchangeService.ExportAppointmentsToExchange(session, activity);
            }
            catch (Exception e)
            {
                _logger.Error(e.Message, e);
            }
        }

        #endregion
    }
}
