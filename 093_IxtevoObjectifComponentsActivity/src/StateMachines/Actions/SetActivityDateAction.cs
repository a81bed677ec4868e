/*
 * Defines a state-machine action that records the actual start or finish of an Activity when a
 * transition fires. GetAction publishes two choice lists, one for which date to touch and one for
 * how to update it, and the action may be attached several times. ExecuteAction reads both choices
 * back from the configuration and passes them to SetActualActivityStartDate or
 * SetActualActivityEndDate. Those methods either compute today at the project's default
 * working-day start or end time and hand it to a new ProjectPlanService, or only set the IsStarted
 * or IsFinished flag and leave the dates unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterCommon.Configuration;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterServer;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.StateMachines.Actions
{
    public class SetActivityDateAction : BaseAction
    {
        /// <summary>
        /// Each parameter value string serves as both the stored Value and the DisplayName of its
        /// choice, so renaming one changes what saved configurations must contain for ExecuteAction
        /// to match it.
        /// </summary>
        private const string PARAMETER_ACTIVITYDATETYPE = "DateType";
        private const string PARAMETERVALUE_ACTIVITYDATETYPE_START = "SetActivityDateAction_DateType_Start";
        private const string PARAMETERVALUE_ACTIVITYDATETYPE_FINISH = "SetActivityDateAction_DateType_Finish";

        private const string PARAMETER_DATEUPDATETYPE = "DateUpdateType";
        private const string PARAMETERVALUE_DATEUPDATETYPE_NOCHANGE = "SetActivityDateAction_DateUpdateType_NoChange";
        private const string PARAMETERVALUE_DATEUPDATETYPE_SETTOCURRENTDATE = "SetActivityDateAction_DateUpdateType_SetToCurrentDate";
        private const string PARAMETERVALUE_DATEUPDATETYPE_SETTOCURRENTDATE_IFPLANNEDDATEISINFUTURE = "SetActivityDateAction_DateUpdateType_SetToCurrentDateIfPlannedDateIsInFuture";

        public override string Name => "SetActivityDateAction";

        public override bool IsValid(IStateMachine stateMachine, IEnumerable<IStereoType> contextStereoTypes)
        {
            if (!(stateMachine.GetElementContext() is Project))
            {
                return false;
            }

            // An empty stereotype set gives false; at least one stereotype must be Activity or
            // derive from it.
            return contextStereoTypes.Any(s => s.IsStereotypeOrSubStereotypeOf("Activity"));
        }

        public override ViewData GetAction(RiaSession session, IStateMachine stateMachine)
        {
            ProcessConfigurationTypeData data = new ProcessConfigurationTypeData
            {
                Id = Name,
                FullTypeName = GetType().FullName,
                AllowMultiple = true,
                StaticParameterList = new ViewDataCollection<StaticParameterListData>()
            };

            // ActivityDateType
            StaticParameterListData activityDateTypeParam = new StaticParameterListData
            {
                Id = PARAMETER_ACTIVITYDATETYPE,
                StaticParameterListValues = new ViewDataCollection<ParameterListValueData>()
            };
            activityDateTypeParam.StaticParameterListValues.Add(new ParameterListValueData{DisplayName = PARAMETERVALUE_ACTIVITYDATETYPE_START, Value = PARAMETERVALUE_ACTIVITYDATETYPE_START});
            activityDateTypeParam.StaticParameterListValues.Add(new ParameterListValueData{DisplayName = PARAMETERVALUE_ACTIVITYDATETYPE_FINISH, Value = PARAMETERVALUE_ACTIVITYDATETYPE_FINISH});
            data.StaticParameterList.Add(activityDateTypeParam);

            // DateUpdateType
            StaticParameterListData dateUpdateTypeParam = new StaticParameterListData
            {
                Id = PARAMETER_DATEUPDATETYPE,
                StaticParameterListValues = new ViewDataCollection<ParameterListValueData>()
            };
            dateUpdateTypeParam.StaticParameterListValues.Add(new ParameterListValueData { DisplayName = PARAMETERVALUE_DATEUPDATETYPE_NOCHANGE, Value = PARAMETERVALUE_DATEUPDATETYPE_NOCHANGE });
            dateUpdateTypeParam.StaticParameterListValues.Add(new ParameterListValueData { DisplayName = PARAMETERVALUE_DATEUPDATETYPE_SETTOCURRENTDATE, Value = PARAMETERVALUE_DATEUPDATETYPE_SETTOCURRENTDATE });
            dateUpdateTypeParam.StaticParameterListValues.Add(new ParameterListValueData { DisplayName = PARAMETERVALUE_DATEUPDATETYPE_SETTOCURRENTDATE_IFPLANNEDDATEISINFUTURE, Value = PARAMETERVALUE_DATEUPDATETYPE_SETTOCURRENTDATE_IFPLANNEDDATEISINFUTURE });
            data.StaticParameterList.Add(dateUpdateTypeParam);

            return data;
        }

        public override void ExecuteAction(RiaSession session, IElement contextElement, ITransitionType transition, IStateMachineAction actionEntity, ConfigurationType actionConfiguration, InvokeType invokeType)
        {
            // Nothing happens unless the context is an Activity and both parameters are present; a
            // DateType value matching neither constant falls through the switch and does nothing.
            if (!(contextElement is Activity contextActivity)) return;

            Parameter actionParam = actionConfiguration.Parameter.FirstOrDefault(p => p.Id == PARAMETER_ACTIVITYDATETYPE);
            Parameter dateUpdateParam = actionConfiguration.Parameter.FirstOrDefault(p => p.Id == PARAMETER_DATEUPDATETYPE);
            if (actionParam == null || dateUpdateParam == null) return;

            switch ((string)actionParam.Value)
            {
                case PARAMETERVALUE_ACTIVITYDATETYPE_START:
                    SetActualActivityStartDate(session, contextActivity, (string)dateUpdateParam.Value);
                    break;
                case PARAMETERVALUE_ACTIVITYDATETYPE_FINISH:
                    SetActualActivityEndDate(session, contextActivity, (string)dateUpdateParam.Value);
                    break;
            }
        }

        private void SetActualActivityStartDate(RiaSession session, Activity contextActivity, string dateUpdateType)
        {
            // An activity that is already started is left untouched, so firing the action again
            // keeps the first recorded start.
            if (contextActivity.IsStarted)
            {
                return;
            }

            DateTime today = DateTime.Now.Date;

            DateTime startTime;
            // Example: with a default working-day start of 08:00, SetToCurrentDate gives today at
            // 08:00 whatever the planned start.
            if (dateUpdateType == PARAMETERVALUE_DATEUPDATETYPE_SETTOCURRENTDATE)
            {
                startTime = DateTime.Now.Date.Add(contextActivity.Project.DefaultWorkingDayStartTime.TimeOfDay);
            }
            else if (dateUpdateType == PARAMETERVALUE_DATEUPDATETYPE_SETTOCURRENTDATE_IFPLANNEDDATEISINFUTURE)
            {
                // With a planned start of tomorrow, the start is moved to today at the working-day
                // start time; a planned start of today or earlier keeps the planned date and only
                // marks the activity started.
                DateTime plannedStartDate = contextActivity.StartDate;
                if (plannedStartDate.Date > today)
                {
                    startTime = DateTime.Now.Date.Add(contextActivity.Project.DefaultWorkingDayStartTime.TimeOfDay);
                }
                else
                {
                    contextActivity.IsStarted = true;
                    return;
                }
            }
            else
            {
                // NoChange, and any unrecognised update value, only sets IsStarted and keeps the
                // planned start date.
                contextActivity.IsStarted = true;
                return;
            }

            // Only the two date-setting paths reach here, and the new start time is passed to
            // ProjectPlanService instead of being assigned on the activity.
            ProjectPlanService projectPlanService = new ProjectPlanService();
            projectPlanService.SetActualActivityStartDate(session, contextActivity, startTime);
        }

        private void SetActualActivityEndDate(RiaSession session, Activity contextActivity, string dateUpdateType)
        {
            // Finishing requires an activity that has started and is not yet finished; otherwise
            // the call is ignored, so finishing never implies starting.
            if (!contextActivity.IsStarted || contextActivity.IsFinished)
            {
                return;
            }

            // Progress is set to 100 before the update type is examined, so it applies on every
            // remaining path, including NoChange.
            contextActivity.PercentageDone = 100;

            DateTime today = DateTime.Now.Date;

            DateTime endTime;
            if (dateUpdateType == PARAMETERVALUE_DATEUPDATETYPE_SETTOCURRENTDATE)
            {
                endTime = DateTime.Now.Date.Add(contextActivity.Project.DefaultWorkingDayEndTime.TimeOfDay);
            }
            else if (dateUpdateType == PARAMETERVALUE_DATEUPDATETYPE_SETTOCURRENTDATE_IFPLANNEDDATEISINFUTURE)
            {
                DateTime plannedEndDate = contextActivity.EndDate;
                // Example: a planned end of tomorrow and a working-day end of 17:00 give an actual
                // end of today at 17:00; a planned end of today or earlier keeps the date and only
                // sets IsFinished.
                if (plannedEndDate.Date > today)
                {
                    endTime = DateTime.Now.Date.Add(contextActivity.Project.DefaultWorkingDayEndTime.TimeOfDay);
                }
                else
                {
                    contextActivity.IsFinished = true;
                    return;
                }
            }
            else
            {
                contextActivity.IsFinished = true;
                return;
            }

            // Reached only when endTime was built from today's date, which is then handed to
            // ProjectPlanService.SetActualActivityEndDate.
            ProjectPlanService projectPlanService = new ProjectPlanService();
            projectPlanService.SetActualActivityEndDate(session, contextActivity, endTime);
        }
    }
}
