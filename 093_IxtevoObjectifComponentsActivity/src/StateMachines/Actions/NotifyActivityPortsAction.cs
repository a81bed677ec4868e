/*
 * Defines a state-machine action that sends one configured event to every activity port of the
 * context element, calling StateHandler.ChangeState on each port. It is offered only for state
 * machines whose context is a Project. GetAction describes its configuration, which may be
 * attached only once, with a single parameter list built from the distinct events of the global
 * ActivityPort stereotype. ExecuteAction later reads the chosen event back from the configuration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterCommon.Configuration;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterServer;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineServices.Common;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.StateMachines.Actions
{
    public class NotifyActivityPortsAction : BaseAction
    {
        public override string Name => "NotifyActivityPortsAction";

        /// <summary>
        /// Only the context type is checked here; contextStereoTypes is ignored, so any set of
        /// stereotypes is accepted when the context is a Project.
        /// </summary>
        public override bool IsValid(IStateMachine stateMachine, IEnumerable<IStereoType> contextStereoTypes)
        {
            if (!(stateMachine.GetElementContext() is Project))
            {
                return false;
            }
            return true;
        }

        public override ViewData GetAction(RiaSession session, IStateMachine stateMachine)
        {
            ProcessConfigurationTypeData data = new ProcessConfigurationTypeData
            {
                Id = Name,
                FullTypeName = GetType().FullName,
                AllowMultiple = false,
                StaticParameterList = new ViewDataCollection<StaticParameterListData>()
            };

            // If the stereotype lookup or the event aggregation throws, the exception is swallowed
            // and the descriptor is returned with an empty parameter list.
            try
            {
                IStereoType activityPort = IStereoTypeExtension.GetGlobalStereoTypeByType(session, typeof(ActivityPort));

                IElement element = stateMachine.GetElementContext(session);
                StaticParameterListData eventData =
                  StateMachineParameterDataHelper.GetDistinctAggregatedEventData(session, element, new IStereoType[] { activityPort });
                data.StaticParameterList.Add(eventData);
            }
            catch (Exception)
            {
            }


            return data;
        }

        public override void ExecuteAction(RiaSession session, IElement contextElement, ITransitionType transition, IStateMachineAction actionEntity, ConfigurationType actionConfiguration, InvokeType invokeType)
        {
            // When no "Event" parameter is configured, nothing happens; otherwise its value must
            // be a string, or the cast throws.
            Parameter eventParam = actionConfiguration.Parameter.FirstOrDefault(p => p.Id == "Event");
            if (eventParam == null) return;

            string eventId = (string)eventParam.Value;

            foreach (ActivityPort port in contextElement.ActivityPorts)
            {
                StateHandler.ChangeState(session, port, eventId);
            }
        }
    }
}
