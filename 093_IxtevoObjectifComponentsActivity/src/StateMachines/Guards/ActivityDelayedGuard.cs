/*
 * Passes or blocks a transition on an activity by comparing that activity's scheduled delay with a
 * configured threshold. The delay is taken as is or expressed as a percentage of the activity's
 * length in working days. IsValid offers the guard only for Project-context machines with an
 * Activity stereotype. GetGuard describes the three parameters (operator, unit and a numeric
 * Delay), and Evaluate reads them back by the same ids. The delay comes from a per-activity
 * dictionary cached in the session under a fixed key, or from a new ProjectDelayScheduler when the
 * session has none. Missing parameters make the guard fail, but bad values, unknown choices and
 * exceptions make it pass.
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
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Schedulers;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterCommon.Configuration;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.StateMachines.Guards
{
    public class ActivityDelayedGuard : IGuard
    {
        /// <summary>
        /// Evaluate finds the configured values by these ids; the unit constants double as display
        /// names and stored values.
        /// </summary>
        internal const string PARAMETER_DELAY = "Delay";
        internal const string PARAMETER_DELAY_UNIT = "DelayUnit";
        internal const string PARAMETER_OPERATION = "Operation";
        internal const string PARAMETERVALUE_DELAY_UNIT_DAYS = "ActivityDelayedGuard_DelayUnit_Days";
        internal const string PARAMETERVALUE_DELAY_UNIT_PERCENTAGE = "ActivityDelayedGuard_DelayUnit_Percentage";

        /// <summary>
        /// The runtime type name, also used as the guard's Id in GetGuard.
        /// </summary>
        public virtual string Name
        {
            get { return GetType().Name; }
        }

        /// <summary>
        /// The Project check uses the state machine's context; the stereotype check accepts
        /// Activity or any sub-stereotype.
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
                StaticParameterList = new ViewDataCollection<StaticParameterListData>(),
                InputParameter = new ViewDataCollection<InputParameterData>()
            };


            // Add static parameter operation
            var parameterListOperation = new StaticParameterListData()
            {
                Id = PARAMETER_OPERATION,
                StaticParameterListValues = new ViewDataCollection<ParameterListValueData>()
            };
            // These five symbols are exactly the cases matched by the switches in Evaluate; any
            // other stored value falls through to the final return true.
            parameterListOperation.StaticParameterListValues.Add(new ParameterListValueData() { DisplayName ="=", Value = "=" });
            parameterListOperation.StaticParameterListValues.Add(new ParameterListValueData() { DisplayName = ">", Value = ">" });
            parameterListOperation.StaticParameterListValues.Add(new ParameterListValueData() { DisplayName =">=", Value = ">=" });
            parameterListOperation.StaticParameterListValues.Add(new ParameterListValueData() { DisplayName = "<", Value = "<" });
            parameterListOperation.StaticParameterListValues.Add(new ParameterListValueData() { DisplayName = "<=", Value = "<=" });
            guardData.StaticParameterList.Add(parameterListOperation);

            var parameterListDelayUnit = new StaticParameterListData()
            {
                Id = PARAMETER_DELAY_UNIT,
                StaticParameterListValues = new ViewDataCollection<ParameterListValueData>()
            };
            // Days compares the scheduler value directly; Percentage scales it against the
            // activity's length first.
            parameterListDelayUnit.StaticParameterListValues.Add(new ParameterListValueData() { DisplayName = PARAMETERVALUE_DELAY_UNIT_DAYS, Value = PARAMETERVALUE_DELAY_UNIT_DAYS });
            parameterListDelayUnit.StaticParameterListValues.Add(new ParameterListValueData() { DisplayName = PARAMETERVALUE_DELAY_UNIT_PERCENTAGE, Value = PARAMETERVALUE_DELAY_UNIT_PERCENTAGE });
            guardData.StaticParameterList.Add(parameterListDelayUnit);

            // Add input parameter
            var inputParameterData = new InputParameterData()
            {
                Type = InputParameterType.Number,
                Id = PARAMETER_DELAY,
                Value = 0
            };

            guardData.InputParameter.Add(inputParameterData);

            return guardData;
        }

        public bool Evaluate(RiaSession session, IElement contextElement, ConfigurationType guardConfiguration)
        {
            // Stop if context element is not an activity
            var activity = contextElement as Activity;
            if (activity == null)
                return false;

            // Try get delay parameter
            var parameterDelay = guardConfiguration.Parameter.FirstOrDefault(p => p.Id == PARAMETER_DELAY);
            // Missing parameters fail the guard, unlike bad values later, which let it pass.
            if (parameterDelay == null)
                return false;

            // Try get delay unit parameter
            var parameterDelayUnit = guardConfiguration.Parameter.FirstOrDefault(p => p.Id == PARAMETER_DELAY_UNIT);
            if (parameterDelayUnit == null)
                return false;


            // Try get operation parameter
            var parameterOperator = guardConfiguration.Parameter.FirstOrDefault(p => p.Id == PARAMETER_OPERATION);
            if (parameterOperator == null)
                return false;

            // Any exception from parsing, the delay lookup or the percentage arithmetic is caught,
            // and execution reaches the final return true.
            try
            {
                // The value is turned into text and parsed as an int; a non-integer such as "2.5"
                // makes the guard pass, and a null value throws and is caught, with the same
                // result.
                if (!int.TryParse(parameterDelay.Value.ToString(),out var delayValue))
                    return true;


                var parameterOperatorValue = (string)parameterOperator.Value;
                var parameterDelayUnitValue = (string)parameterDelayUnit.Value;

                int activityDelay = 0;
                // The session may already hold the delays by activity id; an activity missing from
                // that dictionary gets the default delay of 0.
                if (session.TryGetExtendedSessionData("ProjectDelayScheduler.DelayByActivityId", out Dictionary<long, int> scheduledDelaysByActivityId))
                {
                    scheduledDelaysByActivityId.TryGetValue(activity.Id, out activityDelay);
                }
                else
                {
                    // Without cached data, the delays for the whole project are computed here on
                    // every evaluation, and the result is used only for this call.
                    var scheduler = new ProjectDelayScheduler(session, activity.Project);

                    scheduledDelaysByActivityId = scheduler.GetDelayedActivities();

                    scheduledDelaysByActivityId.TryGetValue(activity.Id, out activityDelay);
                }
                // Unit values are matched exactly; an unrecognized unit skips both branches and
                // the guard passes.
                if (parameterDelayUnitValue == PARAMETERVALUE_DELAY_UNIT_DAYS)
                {
                    switch (parameterOperatorValue)
                    {
                        case "=":
                            return activityDelay == delayValue;
                        case "<":
                            return activityDelay < delayValue;
                        case "<=":
                            return activityDelay <= delayValue;
                        case ">":
                            return activityDelay > delayValue;
                        case ">=":
                            return activityDelay >= delayValue;
                    }
                }
                else if (parameterDelayUnitValue == PARAMETERVALUE_DELAY_UNIT_PERCENTAGE)
                {
                    // Example: Duration 40 with DefaultWorkingTimePerDay 8 gives 5 days, so a
                    // delay of 2 becomes 2 * 100 / 5 = 40, which the cast truncates toward zero.
                    var delayPercentage = (int)(activityDelay * 100 / (activity.Duration / activity.Project.DefaultWorkingTimePerDay));
                    switch (parameterOperatorValue)
                    {
                        case "=":
                            return delayPercentage == delayValue;
                        case "<":
                            return delayPercentage < delayValue;
                        case "<=":
                            return delayPercentage <= delayValue;
                        case ">":
                            return delayPercentage > delayValue;
                        case ">=":
                            return delayPercentage >= delayValue;
                    }
                }
            }
            catch (Exception)
            {
            }

            // Reached for an unparsable delay, an unknown unit or operator, or a caught exception,
            // so in all these cases the guard passes.
            return true;
        }
        /// <summary>
        /// A prefixed resource key for the delay constraint, returned when the guard rejects a
        /// transition.
        /// </summary>
        public virtual string ErrorMessage
        {
            get { return "_MESSAGE_|ActivityComponent_Exceptions_ActivityDelayedGuard_DelayContraintNotComplied"; }
        }
    }
}
