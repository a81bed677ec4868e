/*
 * Turns one activity resource's planned working times into one view data row per calendar day of
 * the activity. The public method gets these rows from a dictionary keyed by short date string. To
 * build it, the project, project-user and user calendars are loaded through CalendarDataReader
 * with the constructor's session, and ActivityResourceWorkingTimeCalculator turns them into one
 * tick count per day. The activity's days are then walked and each is paired with the next value.
 * Each row starts with zero actual time, takes its working-day flag from the value's sign, and
 * stores the planned time in whole hours.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.UtilsComponent.Conversion;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Calculators;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityQueryServices
{
    internal class ActivityResourceWorkingTimesService
    {
        private RiaSession _session;

        public ActivityResourceWorkingTimesService(RiaSession session)
        {
            _session = session;
        }

        public ViewDataCollection<ActivityViewDatas.ActivityResourceWorkingTimePerDayViewData> CreateActivityTimeRecViewDataForResource(ActivityResourceData activityResourceData)
        {
            return new ViewDataCollection<ActivityViewDatas.ActivityResourceWorkingTimePerDayViewData>(CreateWorkingTimesPerDayFromResourceTimes(activityResourceData).Values.ToList());
        }

        private Dictionary<string, ActivityViewDatas.ActivityResourceWorkingTimePerDayViewData> CreateWorkingTimesPerDayFromResourceTimes(ActivityResourceData activityResourceData)
        {
            Dictionary<string, ActivityViewDatas.ActivityResourceWorkingTimePerDayViewData> activityWorkingTimePerDayViewDatas =
                new Dictionary<string, ActivityViewDatas.ActivityResourceWorkingTimePerDayViewData>();

            var plannedWorkingTimes = CalculatePlannedWorkingTimes(activityResourceData);

            int index = 0;
            // Walks whole days from start to end inclusive, comparing only date parts, so a start
            // of Monday 14:00 and an end of Wednesday 09:00 gives three passes; the loop variable
            // keeps the start's time of day, which becomes each row's Date.
            for (DateTime date = activityResourceData.ActivityStartDate; date.Date <= activityResourceData.ActivityEndDate.Date; date = date.AddDays(1d))
            {
                // Stops when the calculator returned fewer values than there are days, so those
                // trailing days get no row; values beyond the end date are ignored.
                if (index >= plannedWorkingTimes.Length)
                {
                    break;
                }
                SetPlannedWorkingTime(date, plannedWorkingTimes[index], activityResourceData.ActivityResourceId, activityResourceData.ActivityId, ref activityWorkingTimePerDayViewDatas);
                index++;
            }

            return activityWorkingTimePerDayViewDatas;
        }

        private long[] CalculatePlannedWorkingTimes(ActivityResourceData activityResourceData)
        {
            ProjectUserCalendarViewData projectUserCalendarViewData = null;
            UserCalendarViewData userCalendarViewData = null;
            ProjectCalendarViewData projectCalendarViewData = GetProjectCalendarData(_session, activityResourceData.ProjectId);
            // The user calendar is reached only through the project-user calendar, so without a
            // ProjectUserId, or when that lookup returns null, both stay null and the calculator
            // receives nulls; the project calendar is null when ProjectId is null.
            if (activityResourceData.ProjectUserId != null)
            {
                projectUserCalendarViewData = GetProjectUserCalendarData(_session, activityResourceData.ProjectUserId);
                if (projectUserCalendarViewData != null)
                {
                    userCalendarViewData = GetUserCalendarData(_session, projectUserCalendarViewData.UserId);
                }
            }
            return ActivityResourceWorkingTimeCalculator.GetPlannedWorkingTimesPerDay(activityResourceData, userCalendarViewData, projectCalendarViewData, projectUserCalendarViewData);
        }

        private UserCalendarViewData GetUserCalendarData(RiaSession session, EntityId userEntityId)
        {
            return CalendarDataReader.QueryUserCalendar(session, userEntityId);
        }

        private ProjectCalendarViewData GetProjectCalendarData(RiaSession session, EntityId projectEntityId)
        {
            if (projectEntityId == null)
            {
                return null;
            }

            return CalendarDataReader.QueryProjectCalendar(session, projectEntityId);
        }

        private ProjectUserCalendarViewData GetProjectUserCalendarData(RiaSession session, EntityId projectUserEntityId)
        {
            return CalendarDataReader.QueryProjectUserCalendar(session, projectUserEntityId);
        }

        private void SetPlannedWorkingTime(DateTime date, long plannedWorkingTime, EntityId activityResourceId, EntityId activityId, ref Dictionary<string, ActivityViewDatas.ActivityResourceWorkingTimePerDayViewData> activityWorkingTimePerDayViewDatas)
        {
            ActivityViewDatas.ActivityResourceWorkingTimePerDayViewData activityWorkingTimePerDayViewData = null;

            // Dates advance one day per call, so each key is normally new; an existing key keeps
            // the IsWorkingDay flag it was created with and only its planned time is overwritten.
            if (!activityWorkingTimePerDayViewDatas.TryGetValue(GetDateKey(date), out activityWorkingTimePerDayViewData))
            {
                // A negative value marks a non-working day; it is clamped to zero below, so such a
                // day shows zero planned hours with IsWorkingDay false.
                bool isWorkingDay = plannedWorkingTime >= 0;
                activityWorkingTimePerDayViewData = CreateActivityResourceWorkingTimePerDayViewData(date, activityResourceId, activityId, isWorkingDay);
                activityWorkingTimePerDayViewDatas.Add(GetDateKey(date), activityWorkingTimePerDayViewData);
            }

            // Converts the non-negative tick count to hours and casts to long, which drops any
            // fraction toward zero before it is stored in the double property.
            activityWorkingTimePerDayViewData.PlannedWorkingTime = (long)TickCalculator.ConvertTicksInTimeUnit(Math.Max(0, plannedWorkingTime), TimeUnit.Hour, 288000000000L);
        }

        private string GetDateKey(DateTime date)
        {
            // Short date string of the current culture, so all times within one calendar day share
            // a key.
            return date.Date.ToShortDateString();
        }

        private ActivityViewDatas.ActivityResourceWorkingTimePerDayViewData CreateActivityResourceWorkingTimePerDayViewData(DateTime date, EntityId activityResourceId, EntityId activityId, bool isWorkingDay)
        {
            return new ActivityViewDatas.ActivityResourceWorkingTimePerDayViewData(){ Date = date, TotalActualWorkingTime = 0.0, PlannedWorkingTime = 0.0, ActivityId = activityId, ActivityResourceId = activityResourceId, IsWorkingDay = isWorkingDay};
        }
    }
}
