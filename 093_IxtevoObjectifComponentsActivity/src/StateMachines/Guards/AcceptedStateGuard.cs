/*
 * Provides a configurable state-machine guard that passes or fails depending on whether the
 * element behind an ActivityPort is in one of the port's accepted states. IsValid decides whether
 * the guard is offered at all. GetGuard describes the guard with one Operation parameter that can
 * be In or NotIn. Evaluate applies the chosen operation to a concrete port. The constants tie the
 * parameter ids and values used by GetGuard to those read by Evaluate, so they must stay in step.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterCommon.Configuration;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterServer;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.StateMachines.Guards
{
    /// <summary>
    /// This Guard is a Normal Guard checking whether the current state of the element of the selected contextElement (the accepted activity port) is one of its accepted states.
    /// </summary>
    public class AcceptedStateGuard : IGuard
    {
        /// <summary>
        /// Each operation string serves as both the display name and the value of a parameter
        /// choice. Evaluate compares only against this In constant.
        /// </summary>
        private const string PARAMETERVALUE_OPERATION_IN = "AcceptedStateGuard_Operation_In";
        private const string PARAMETERVALUE_OPERATION_NOTIN = "AcceptedStateGuard_Operation_NotIn";
        private const string PARAMETER_OPERATION = "Operation";

        public string Name
        {
            get
            {
                return "AcceptedStateGuard";
            }
        }

        /// <summary>
        /// The guard is offered only when the state machine's context element is a Project and at
        /// least one context stereotype is, or derives from, "ActivityPort". An empty stereotype
        /// list gives false.
        /// </summary>
        public bool IsValid(RiaSession session, IStateMachine stateMachine, IEnumerable<IStereoType> contextStereoTypes)
        {
            var element = stateMachine.GetElementContext();
            if (!(element is Project))
            {
                return false;
            }

            return contextStereoTypes.Any(s => s.IsStereotypeOrSubStereotypeOf("ActivityPort"));
        }

        public ViewData GetGuard(RiaSession session, IStateMachine stateMachine, IEnumerable<IStereoType> contextStereoTypes)
        {
            // AllowMultiple is false, and the static parameter list ends up holding just the
            // Operation parameter built below.
            var guard = new ProcessConfigurationTypeData
            {
                Id = Name,
                FullTypeName = GetType().FullName,
                AllowMultiple = false,
                StaticParameterList = new ViewDataCollection<StaticParameterListData>()
            }; 
            var operation = new StaticParameterListData
            {
                Id = PARAMETER_OPERATION,
                StaticParameterListValues = new ViewDataCollection<ParameterListValueData>()
            };
            operation.StaticParameterListValues.Add(new ParameterListValueData
            {
                DisplayName = PARAMETERVALUE_OPERATION_IN, 
                Value = PARAMETERVALUE_OPERATION_IN
            });
            operation.StaticParameterListValues.Add(new ParameterListValueData
            {
                DisplayName = PARAMETERVALUE_OPERATION_NOTIN,
                Value = PARAMETERVALUE_OPERATION_NOTIN
            });
            guard.StaticParameterList.Add(operation);
            return guard;
        }

        public bool Evaluate(RiaSession session, IElement contextElement, ConfigurationType guardConfiguration)
        {
            // Elements that are not ports, and configurations without an Operation parameter, both
            // fail the guard.
            if (!(contextElement is ActivityPort port))
            {
                return false;
            }

            var paramOperation = guardConfiguration.Parameter.FirstOrDefault(p => p.Id == PARAMETER_OPERATION);
            if (paramOperation == null)
            {
                return false;
            }

            bool IsInState()
            {
                var states = port.AcceptedActivityPortStates.Select(s => s.StateElement);
                // A port with no accepted states counts as being in state. Because that check
                // comes first, port.Element is not read in that case.
                return port.AcceptedActivityPortStates.Count == 0 || states.Contains(port.Element.CurrentState);
            }

            // Compares two booleans. In with the element in an accepted state gives true, NotIn
            // with the element outside them gives true, and the mixed cases give false. Any value
            // other than the In constant acts like NotIn, so a port with no accepted states always
            // fails NotIn.
            return ((string) paramOperation.Value == PARAMETERVALUE_OPERATION_IN) == IsInState();

        }

        public string ErrorMessage
        {
            get
            {
                return "_MESSAGE_|AcceptedStateGuard_ErrorMessage";
            }
        }
    }
}
