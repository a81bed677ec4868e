using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Utils;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.UtilsComponent.Conversion;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityQueryServices
{
    /// <summary>
    /// This service query activity working times, activity time planned and or the tme availability of a user.
    /// </summary>
    internal class ActivityWorkingTimesService
    {
        private RiaSession _session;
        private ProjectUserCalendarViewData _currentProjectUserCalendarData;
        private UserCalendarViewData _currentUserCalendarData;
        private ProjectCalendarViewData _currentProjectCalendarData;

        public ActivityWorkingTimesService(RiaSession session)
        {
            this._session = session;
        }

        /// <summary>
        /// Fills the given ActivityWorkingTimesPerDay collection with ActivityWorkingTimesPerDayViewData
        /// from the given session.
        /// It queries all persisted working times that lay between the intervals. Also the availability
        /// for a resource (base on its working calendars) is calculated at the intervals.
        /// </summary>
        public void CreateActivityTimeRecViewDataForResource(RiaSession session,
            ActivityTimeRecordingViewData activityViewData, DateTime intervalStartDate,
            DateTime intervalEndDate)
        {
            var activityWorkingTimePerDayViewDatas = 
                new Dictionary<String, ActivityWorkingTimePerDayViewData>();

            // Add existing working times to dictionary
            AddExistingWorkingTimesToDictionary(activityViewData, intervalStartDate,
                intervalEndDate, ref activityWorkingTimePerDayViewDatas);

            // Add or update working time per day to/in dictionary
            AddAndUpdateWorkingTimesPerDayFromResourceTimes(session, activityViewData,
                intervalStartDate, intervalEndDate,
                ref activityWorkingTimePerDayViewDatas);

            // clear activity viewdata to avoid that all working times are serialized to client
            // and cleared before returning them
            ClearViewData(activityViewData);
            activityViewData.ActivityWorkingTimesPerDay =
                new ViewDataCollection<ActivityWorkingTimePerDayViewData>(
                    activityWorkingTimePerDayViewDatas.Values.ToList());
        }

        private void ClearViewData(ActivityTimeRecordingViewData activityViewData)
        {
            // Both collections are emptied in place, which changes the caller's view data.
            activityViewData.ActivityWorkingTimes.Items.Clear();
            activityViewData.ActivityResources.Items.Clear();
        }

        /// <summary>
        /// Go through all existent ActivityWorkingTimesViewData and check their value.
        /// Convert them to ActivityWorkingTimePerDayViewData and group them day based.
        /// Also calculate the sum of actual worktimes.
        /// Add them to the dictionary.
        /// </summary>
        private void AddExistingWorkingTimesToDictionary(ActivityTimeRecordingViewData activityViewData,
                        DateTime intervalStartDate, DateTime intervalEndDate,
                        ref Dictionary<String, ActivityWorkingTimePerDayViewData> activityWorkingTimePerDayViewDatas)
        {
            foreach (ActivityWorkingTimeRecordingViewData existingWorkingTime in activityViewData.ActivityWorkingTimes.Items)
            {
                if (!existingWorkingTime.DateValue.HasValue)
                {
                    continue;
                }

                // Day keys come from ToShortDateString, so they follow the current culture's short
                // date format. Every key for one dictionary must be built through GetDateKey so
                // that recorded times and proposals for the same date merge.
                String dateKey = GetDateKey(existingWorkingTime.DateValue.Value);
                DateTime workingTimeDate = existingWorkingTime.DateValue.Value;
                // Only dates within the inclusive interval are grouped. Entries without a date
                // were already skipped above.
                if (workingTimeDate < intervalStartDate || workingTimeDate > intervalEndDate)
                {
                    continue;
                }

                // check if dictionary contains a value for this date. if yes then add the working time 
                // to the already existing workingtime per day viewdata else create a new one.
                ActivityWorkingTimePerDayViewData workingTimePerDayViewData = null;
                // The first entry for a day creates the per-day record. Later entries for the same
                // day only add their actual time, so the record keeps the project user of the
                // first entry.
                if (!activityWorkingTimePerDayViewDatas.TryGetValue(dateKey, out workingTimePerDayViewData))
                {
                // create working time per day viewdata and add it to the dictionary
                workingTimePerDayViewData = CreateActivityWorkingTimePerDayViewDataFromActivityTime(existingWorkingTime, 
                    activityViewData.EntityId);
                    activityWorkingTimePerDayViewDatas.Add(dateKey, workingTimePerDayViewData); 
                }
                else
                {
                    // this addition is necessary in case of several working times for the same day and 
                    // project user. this is a relevant case for the project plan, when the resource is
                    // connected to several activities and activity&resource combination at the same day.
                    workingTimePerDayViewData.TotalActualWorkingTime += existingWorkingTime.ActualWorkingTime;
                }
            }
        }

        private ActivityWorkingTimePerDayViewData CreateActivityWorkingTimePerDayViewDataFromActivityTime(
            ActivityWorkingTimeRecordingViewData workingTimeViewData, EntityId activityId)
        {
            ActivityWorkingTimePerDayViewData mindeeAcutalWorkingTimeViewData =
                CreateActivityWorkingTimePerDayViewData(workingTimeViewData.DateValue.Value,
                    workingTimeViewData.ProjectUserId, activityId);
            mindeeAcutalWorkingTimeViewData.TotalActualWorkingTime = workingTimeViewData.ActualWorkingTime;
            return mindeeAcutalWorkingTimeViewData;
        }

        /// <summary>
        /// Checks if activity contains a resource (for time recording always one resource is allowed so there
        /// is no need to check all)
        /// If yes then it calculate the working time proposal based on the worktime of a working calendar,
        /// the user and the project.
        /// If activity a resource is planned then there are exactly one activityTime planned for each day. 
        /// </summary>
        private void AddAndUpdateWorkingTimesPerDayFromResourceTimes(RiaSession session,
            ActivityTimeRecordingViewData activityViewData, DateTime intervalStartDate,
                DateTime intervalEndDate, ref Dictionary<String, ActivityWorkingTimePerDayViewData> activityWorkingTimePerDayViewDatas)
        {
            //activity has no ressource => no planned ressource => no planned time => no worktime-proposal.
            if (activityViewData.ActivityResources.Items.Count == 0)
            {
                return;
            }

            // Time recording allows exactly one resource, so its planned times map one-to-one onto
            // the per-day proposals.
            if (activityViewData.ActivityResources.Items.Count > 1)
            {
                throw new ArgumentException("Only one activity resource allowed for time recording");
            }

            // Get available working time (per day) for resource
            ActivityResourceTimeRecordingViewData activityResource =
                activityViewData.ActivityResources.Items.FirstOrDefault();

            // Every calendar lookup and the presence query are keyed on this project user, so a
            // missing id is rejected before any query runs.
            if (activityResource.ProjectUserId == null)
                throw new ArgumentException("_MESSAGE_|ActivityWorkingTimesService_Exceptions_NoProjectUser");

            var totalAvailabilities = CalculatePlannedWorkingTimes(activityViewData,
                activityResource);

            DateTime activityStartDate = activityViewData.StartDate.Date;
            DateTime activityEndDate = activityViewData.EndDate.Date;
            int dayIndex = 0;
            // totalAvailabilities is indexed by days since the activity start, not since the
            // interval start, so dayIndex must advance on every day of the activity, including
            // days outside the interval that get no proposal.
            for (DateTime time = activityStartDate;
                 time <= activityEndDate; time = time.AddDays(1))
            {               
                // Only days inside the requested interval get a proposal. Both bounds are
                // inclusive, and the comparison uses the full DateTime, so an interval end with a
                // time of day still admits that date.
                if (time >= intervalStartDate && time <= intervalEndDate)
                    SetProposals(session, time, totalAvailabilities[dayIndex], activityResource.ProjectUserId,
                        activityViewData.EntityId, ref activityWorkingTimePerDayViewDatas);
                dayIndex++;
            }
        }

        /// <summary>
        /// Calculates for all days of the given activity
        /// 1. if resource is planned that day
        /// 2. doesn't exceed the max available time (of a resource) resulting by its working calendar
        /// 
        /// result will be used for worktimeproposal
        /// </summary>
        private long[] CalculatePlannedWorkingTimes(ActivityTimeRecordingViewData activityViewData,
                                                    ActivityResourceTimeRecordingViewData activityResource)
        {
            //get project and user
            var _currentProjectUserCalendarData = GetProjectUserCalendarData(_session,
                activityResource.ProjectUserId);
            // The calendars are read through cached fields that are loaded once per service
            // instance. A later call with a different user, project or project user throws instead
            // of reloading.
            var _currentUserCalendarData = GetUserCalendarData(_session, _currentProjectUserCalendarData.UserId);
            var _currentProjectCalendarData = GetProjectCalendarData(_session,
                _currentProjectUserCalendarData.ProjectId);

            return
                ActivityResourceWorkingTimeCalculator.GetPlannedWorkingTimesPerDay(activityViewData.StartDate,
                    activityViewData.EndDate,
                    activityResource, _currentUserCalendarData, _currentProjectCalendarData,
                    _currentProjectUserCalendarData);
        }

        private UserCalendarViewData GetUserCalendarData(RiaSession session, EntityId userEntityId)
        {
            // The first call loads and keeps the calendar. Every call after that must ask for the
            // same entity, ignoring version, or it throws.
            if (_currentUserCalendarData == null)
            {
                _currentUserCalendarData = CalendarDataReader.QueryUserCalendar(session, userEntityId);
            }
            if (!_currentUserCalendarData.EntityId.EqualsIgnoreVersion(userEntityId))
            {
                throw new Exception("invalid user");
            }

            return _currentUserCalendarData;
        }

        private ProjectCalendarViewData GetProjectCalendarData(RiaSession session, EntityId projectEntityId)
        {
            if (_currentProjectCalendarData == null)
            {
                _currentProjectCalendarData = CalendarDataReader.QueryProjectCalendar(session, projectEntityId);
            }
            if (!_currentProjectCalendarData.EntityId.EqualsIgnoreVersion(projectEntityId))
            {
                throw new Exception("invalid project");
            }
            return _currentProjectCalendarData;
        }

        private ProjectUserCalendarViewData GetProjectUserCalendarData(RiaSession session, EntityId projectUserEntityId)
        {
            if (_currentProjectUserCalendarData == null)
            {
                _currentProjectUserCalendarData = CalendarDataReader.QueryProjectUserCalendar(session, projectUserEntityId);
            }
            if (!_currentProjectUserCalendarData.EntityId.EqualsIgnoreVersion(projectUserEntityId))
            {
                throw new Exception("invalid projectUser");
            }
            return _currentProjectUserCalendarData;
        }

        /// <summary>
        /// Sets the ActivityPlannedWorkingTime and TotalAvailability of the given workingPerDay viewdata.
        /// Also calculates if the user is available at the given date.
        /// Only if no existent viewdata for the given date was found a new one will be created.
        /// </summary>
        private void SetProposals(RiaSession session, DateTime date,
            long plannedWorkingTime, EntityId projectUserEntityId, EntityId activityEntityID, 
            ref Dictionary<String, ActivityWorkingTimePerDayViewData> activityWorkingTimePerDayViewDatas)
        {
            // check if existing workingTimeViewData contains a workingtimeperdayviewdata for this date
            ActivityWorkingTimePerDayViewData workingTimePerDayViewData = null;
            if (!activityWorkingTimePerDayViewDatas.TryGetValue(GetDateKey(date), out workingTimePerDayViewData))
            {
                workingTimePerDayViewData = CreateActivityWorkingTimePerDayViewData(date, projectUserEntityId,
                    activityEntityID);
                activityWorkingTimePerDayViewDatas.Add(GetDateKey(date), workingTimePerDayViewData);
            }

            // employee may be null, so the presence lookup receives a null user through the
            // null-conditional access.
            ProjectUser employee = EntityService.QueryEntity<ProjectUser>(session, projectUserEntityId);

            // The planned ticks are clamped at zero and then converted to milliseconds with the
            // 288000000000L argument passed as given. The same conversion is repeated below for
            // TotalAvailability when there is no presence.
            workingTimePerDayViewData.ActivityPlannedWorkingTime =
                    (long)TickCalculator.ConvertTicksInTimeUnit(Math.Max(0, plannedWorkingTime),
                        TimeUnit.Tick, 288000000000L);

            //calculate if employee has presence at the date of workingTimePerDayViewData
            long employeePresence = TimeRecordingService.GetAvailableEmployeePresence(employee?.User, date);
            bool hasEmployeePresence = employeePresence != 0;
            workingTimePerDayViewData.HasEmployeePresence = hasEmployeePresence;
            workingTimePerDayViewData.EmployeePresence = employeePresence;

            // Recorded presence takes precedence over the calendar plan. A presence of exactly
            // zero counts as no presence, and the converted planned time is used instead.
            workingTimePerDayViewData.TotalAvailability = hasEmployeePresence ? employeePresence :
                (long)TickCalculator.ConvertTicksInTimeUnit(Math.Max(0, plannedWorkingTime),
                    TimeUnit.Tick, 288000000000L);

            long totalWorkingTime = TimeRecordingProposalCalculator.CalculateTotalWorkingTimes(session,
                employee, date);
            // This can go negative when the day's total working time exceeds the availability.
            // SetPlannedWorkingTime reads the sign to pick the overbooked branch.
            long remainingPlannedWorkingTime = workingTimePerDayViewData.TotalAvailability - totalWorkingTime;

            SetPlannedWorkingTime(workingTimePerDayViewData,
                totalWorkingTime, remainingPlannedWorkingTime);
        }
        private static void SetPlannedWorkingTime(ActivityWorkingTimePerDayViewData activityWorkingTimePerDayViewData,
            long totalWorkingTime, long remainingPlannedWorkingTime)
        {

            // When time is already booked on this day, the proposal stays one unit away from the
            // actual time, by the sign of the remainder. For example, actual 4 with remainder -2
            // gives 3, with remainder 0 gives 4, and with remainder 5 gives 5.
            if (activityWorkingTimePerDayViewData.TotalActualWorkingTime > 0)
            {
                bool overBooked = remainingPlannedWorkingTime < 0;
                bool exactMatch = remainingPlannedWorkingTime == 0;
                bool underBooked = remainingPlannedWorkingTime > 0;

                if (overBooked)
                {
                    activityWorkingTimePerDayViewData.PlannedWorkingTime =
                        Math.Max(0, activityWorkingTimePerDayViewData.TotalActualWorkingTime - 1d);
                }
                else if (exactMatch)
                {
                    activityWorkingTimePerDayViewData.PlannedWorkingTime =
                        Math.Max(0, activityWorkingTimePerDayViewData.TotalActualWorkingTime);
                }
                else if (underBooked)
                {
                    activityWorkingTimePerDayViewData.PlannedWorkingTime =
                        Math.Max(0, activityWorkingTimePerDayViewData.TotalActualWorkingTime + 1d);
                }
            }

            // the remaining prop is calculated as this is done always
            else
            {
                // With nothing booked yet, the proposal is whatever availability remains, floored
                // at zero. For example, availability 8 with 10 already worked gives 0.
                activityWorkingTimePerDayViewData.PlannedWorkingTime =
                    Math.Max(0, (activityWorkingTimePerDayViewData.TotalAvailability - totalWorkingTime));
            }
        }

        private String GetDateKey(String dateValue)
        {
            // The string is parsed with the database date format and then keyed like any DateTime,
            // so both overloads produce the same key for the same day.
            return GetDateKey(DatabaseStringConversion.StringToDate(dateValue));
        }

        private String GetDateKey(DateTime date)
        {
            return date.Date.ToShortDateString();
        }

        private ActivityWorkingTimePerDayViewData CreateActivityWorkingTimePerDayViewData(DateTime date
            , EntityId projectUserEntityId, EntityId activityId)
        {
            // New per-day records start with zero actual and planned time. The first recorded
            // time, or SetProposals, fills them in.
            return new ActivityWorkingTimePerDayViewData()
                       { Date = date, TotalActualWorkingTime = 0, PlannedWorkingTime = 0, 
                           ProjectUserId = projectUserEntityId, ActivityId = activityId };
        }
    }
}
