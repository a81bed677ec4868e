/*
 * Decides whether a state-machine transition on an activity may proceed by checking the current
 * states of some of its ports against a configured state name. Subclasses choose which ports count
 * through IsValidPort, and the shared code does the rest. IsValid offers the guard only when the
 * machine's context is a Project and a context stereotype is Activity or derives from it. GetGuard
 * describes the parameters: element count, operation and a state list. Evaluate reads the same
 * parameters back by id and applies them to the filtered ports through CheckState.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterServer;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterCommon.Configuration;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineServices.Common;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.StateMachines.Guards
{
    /// <summary>
    /// Subclasses supply only the port filter; the parameter description, the evaluation and the
    /// error message are shared.
    /// </summary>
    public abstract class AcceptedActivityGuardCommon : IGuard
    {
        /// <summary>
        /// Evaluate finds parameters by these ids, and the value constants serve as both display
        /// name and stored value, so Evaluate compares stored values against them directly.
        /// </summary>
        internal const string PARAMETER_ELEMENTCOUNT = "ElementCount";
        internal const string PARAMETER_OPERATION = "Operation";
        internal const string PARAMETERVALUE_ELEMENTCOUNT_ALL = "AcceptedActivityGuard_ElementCount_All";
        internal const string PARAMETERVALUE_ELEMENTCOUNT_ONE = "AcceptedActivityGuard_ElementCount_One";
        internal const string PARAMETERVALUE_OPERATION_IN = "AcceptedActivityGuard_Operation_In";
        internal const string PARAMETERVALUE_OPERATION_NOTIN = "AcceptedActivityGuard_Operation_NotIn";
        internal const string PARAMETER_STATE = "State";

        /// <summary>
        /// Applied to activity.ActivityPorts in Evaluate; rejected ports are ignored, and if every
        /// port is rejected the guard passes.
        /// </summary>
        protected abstract bool IsValidPort(ActivityPort activityPort);

        /// <summary>
        /// Each subclass gets its own type name here, which GetGuard uses as the guard's Id.
        /// </summary>
        public virtual string Name
        {
            get { return GetType().Name; }
        }

        /// <summary>
        /// The project check uses the state machine's context, not the element being evaluated;
        /// both checks must hold.
        /// </summary>
        public bool IsValid(RiaSession session, IStateMachine stateMachine, IEnumerable<IStereoType> contextStereoTypes)
        {
            // Stop if context is not a project
            if (stateMachine.GetElementContext() as Project == null)
                return false;

            // Return true if any stereotype is a subtype of Activity
            return contextStereoTypes.Any(s => s.IsStereotypeOrSubStereotypeOf("Activity"));
        }

        public ViewData GetGuard(RiaSession session, IStateMachine stateMachine, IEnumerable<IStereoType> contextStereoTypes)
        {
            var guardData = new ProcessConfigurationTypeData
            {
                Id = Name,
                FullTypeName = GetType().FullName,
                AllowMultiple = true,
                StaticParameterList = new ViewDataCollection<StaticParameterListData>()
            };

            // Add static parameter element count
            var staticParameterListElementCount = new StaticParameterListData()
            {
                Id = PARAMETER_ELEMENTCOUNT,
                StaticParameterListValues = new ViewDataCollection<ParameterListValueData>()
            };
            // All requires every filtered port to match, while One requires at least one.
            staticParameterListElementCount.StaticParameterListValues.Add(new ParameterListValueData() { DisplayName = PARAMETERVALUE_ELEMENTCOUNT_ALL, Value = PARAMETERVALUE_ELEMENTCOUNT_ALL });
            staticParameterListElementCount.StaticParameterListValues.Add(new ParameterListValueData() { DisplayName = PARAMETERVALUE_ELEMENTCOUNT_ONE, Value = PARAMETERVALUE_ELEMENTCOUNT_ONE });
            guardData.StaticParameterList.Add(staticParameterListElementCount);

            // Add static parameter operation
            var staticParameterListOperation = new StaticParameterListData()
            {
                Id = PARAMETER_OPERATION,
                StaticParameterListValues = new ViewDataCollection<ParameterListValueData>()
            };
            staticParameterListOperation.StaticParameterListValues.Add(new ParameterListValueData() { DisplayName = PARAMETERVALUE_OPERATION_IN, Value = PARAMETERVALUE_OPERATION_IN });
            staticParameterListOperation.StaticParameterListValues.Add(new ParameterListValueData() { DisplayName = PARAMETERVALUE_OPERATION_NOTIN, Value = PARAMETERVALUE_OPERATION_NOTIN });
            guardData.StaticParameterList.Add(staticParameterListOperation);

            // Add dynamic state parameter
            try
            {
                // If building the state list throws, the exception is dropped and the guard data
                // is returned without it; a configuration with no State parameter then makes
                // Evaluate return false.
                var staticParameterListState = StateMachineParameterDataHelper.GetDistinctAggregatedStateData(session.GetGlobalStereoTypeByType(typeof(ActivityPort)), session, stateMachine.GetElementContext(session));
                guardData.StaticParameterList.Add(staticParameterListState);
            }
            catch (Exception)
            {
            }

            return guardData;
        }

        public bool Evaluate(RiaSession session, IElement contextElement, ConfigurationType guardConfiguration)
        {
            // Stop if context element is not an activity
            var activity = contextElement as Activity;
            if (activity == null)
                return false;

            // Try get element count parameter
            var parameterElementCountValue = guardConfiguration.Parameter.FirstOrDefault(p => p.Id == PARAMETER_ELEMENTCOUNT);
            // Each of the three parameters is required; if any is missing, the guard fails rather
            // than passes.
            if (parameterElementCountValue == null)
                return false;

            // Try get operation parameter
            var parameterOperator = guardConfiguration.Parameter.FirstOrDefault(p => p.Id == PARAMETER_OPERATION);
            if (parameterOperator == null)
                return false;

            // Try get state parameter
            var parameterState = guardConfiguration.Parameter.FirstOrDefault(p => p.Id == PARAMETER_STATE);
            if (parameterState == null)
                return false;
            
            // Action is only valid if the relevant activity ports have the proper state
            var elementCount = (string)parameterElementCountValue.Value;
            var parameterOperatorValue = (string)parameterOperator.Value;
            var stateName = (string)parameterState.Value;

            // Any element count other than All is treated as One, and any operation other than
            // NotIn is treated as In.
            var flagAll = elementCount == PARAMETERVALUE_ELEMENTCOUNT_ALL;
            var negate = parameterOperatorValue == PARAMETERVALUE_OPERATION_NOTIN;

            // Where is deferred, so IsValidPort runs again for Any and then for All or Any below.
            var actualActivityPorts = activity.ActivityPorts.Where(IsValidPort);
            // No relevant ports means nothing can violate the rule, so the guard passes whatever
            // the parameters say.
            if (!actualActivityPorts.Any())
                return true;

            if (flagAll)
            {
                // Example: with All and In for state "Done", ports in "Done" and "Open" give true
                // and false, so the guard fails; with One it would pass.
                return actualActivityPorts.All(port => CheckState(port, stateName, negate));
            }

            return actualActivityPorts.Any(port => CheckState(port, stateName, negate));
        }

        protected bool CheckState(ActivityPort activityPort, string stateName, bool negate)
        {
            // A port without a current state fails under both In and NotIn, because this return
            // skips the negation.
            if (activityPort.CurrentState == null)
                return false;

            // Equality binds tighter than ^, so this is negate XOR (name matches). For example,
            // with NotIn, a port in "Open" checked against "Done" gives true ^ false = true.
            return negate ^ activityPort.CurrentState.Name == stateName;
        }

        public virtual string ErrorMessage
        {
            // A prefixed resource key rather than literal text, returned to callers when the guard
            // rejects a transition.
            get { return "_MESSAGE_|ActivityComponent_Exceptions_ActivityPortStateNotAccepted"; }
        }
    }
}
