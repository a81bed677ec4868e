/*
 * Records reported working time against activities, activity resources and cost centers, and
 * builds the per-day cost center rows for a time recording view. ExecuteCommand routes an
 * operation id to one handler. Each handler loads entities through EntityService or NHibernate
 * criteria, then inserts, updates or removes one per-day record, depending on whether a matching
 * row exists and whether the reported value is zero. Activity bookings feed
 * UpdateActualCostsAndWorkloadOfActivity, which recomputes an activity's costs and workload and
 * then climbs the parent chain. Resource planning overrides are flushed before the activity is
 * rescheduled, and cost center rows combine bookings, availability and other reported time into a
 * suggested planned time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Calculators;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Schedulers;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Utils;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.UtilsComponent.Conversion;
using Ixtevo.Objectif.Components.UtilsComponent.MTUTIL;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaViewData;
using NHibernate;
using NHibernate.Criterion;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices
{
    /// <summary>
    /// Every method works through the RiaSession it is given; entity changes are handed to that
    /// session via SaveOrUpdate or Remove rather than kept on this object.
    /// </summary>
    public class TimeRecordingService : IModelService
    {
        private readonly Dictionary<Project, DateTime?> _projectStartDates = new Dictionary<Project, DateTime?>();
        private readonly Dictionary<Project, DateTime?> _projectEndDates = new Dictionary<Project, DateTime?>();

        #region IModelService Members

        /// <summary>
        /// Dispatches on an exact, case-sensitive match of operationId and passes all arguments
        /// through unchanged. The record handlers return null, while IsDateInActivityTimeRange
        /// returns a ResultViewData or null.
        /// </summary>
        public ViewData ExecuteCommand( string operationId, RiaSession session, Object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter )
        {
            ViewData result = null;

            if( operationId == "RecordActivityWorkingTime" )
            {
                result = RecordActivityWorkingTime( session, contextEntity, inputViewDatas, filter );
            }
            else if( operationId == "RecordActivityResourceWorkingTime" )
            {
                result = RecordActivityResourceWorkingTime( session, contextEntity, inputViewDatas, filter );
            }
            else if( operationId == "IsDateInActivityTimeRange" )
            {
                result = IsDateInActivityTimeRange( session, contextEntity, inputViewDatas, filter );
            }

            else if( operationId == "RecordCostCenterWorkingTime" )
            {
                result = RecordCostCenterWorkingTime( session, contextEntity, inputViewDatas, filter );
            }
            else
            {
                // Any operation id other than the four handled above fails here instead of
                // returning null, so a caller can tell an unsupported operation apart from a
                // handler that yields no result.
                throw new Exception( string.Format( "Unknown operation id: {0}", operationId ) );
            }
            return result;

        }
        #endregion
        #region RecordReportedWorkingTimes

        /// <summary>
        /// Handles every ActivityWorkingTimePerDayViewData in the input and ignores other view data
        /// types. Each entry is one user's total minutes on one activity for one date, and the
        /// stored ActivityWorkingTime for that activity, project user and date is created,
        /// overwritten or removed to match it.
        /// </summary>
        public ViewData RecordActivityWorkingTime( RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter )
        {
            foreach( var activityWorkingTimePerDayViewData in inputViewDatas.OfType<ActivityWorkingTimePerDayViewData>() )
            {
                var activity = EntityService.QueryEntity<Activity>( session, activityWorkingTimePerDayViewData.ActivityId );
                var projectUser = EntityService.QueryEntity<ProjectUser>( session, activityWorkingTimePerDayViewData.ProjectUserId );

                var nHibernateSession = session.GetNHibernateSession();
                // Looks up the existing booking for the exact activity, project user and
                // DateValue; the code treats this triple as unique, so at most one row is
                // expected.
                var criteria = nHibernateSession.CreateCriteria<ActivityWorkingTime>();
                criteria.Add( Restrictions.Eq( "Activity", activity ) );
                criteria.Add( Restrictions.Eq( "ProjectUser", projectUser ) );
                criteria.Add( Restrictions.Eq( "DateValue", activityWorkingTimePerDayViewData.Date ) );
                var activityWorkingTimes = criteria.List<ActivityWorkingTime>();
                if( activityWorkingTimes.Count == 0 )
                {
                    // No row and a zero value means there is nothing to record, so nothing is
                    // written and the activity totals are left untouched.
                    if( activityWorkingTimePerDayViewData.TotalActualWorkingTime > 0.0 )
                    {
                        var userActivityWorkingTime = new ActivityWorkingTime();
                        userActivityWorkingTime.Activity = activity;
                        userActivityWorkingTime.ProjectUser = projectUser;
                        userActivityWorkingTime.DateValue = activityWorkingTimePerDayViewData.Date;
                        // The reported value is cast to long, which drops any fraction: 90.7
                        // minutes are stored as 90.
                        userActivityWorkingTime.TotalTime = (long)activityWorkingTimePerDayViewData.TotalActualWorkingTime;

                        double internalHourlyRateValue; double externalHourlyRateValue;
                        // Rates are looked up for the project user on the booking date, so each
                        // booking is priced with the rate valid on its own day.
                        HourlyRateCalculator.GetHourlyRate( projectUser, activityWorkingTimePerDayViewData.Date, out internalHourlyRateValue, out externalHourlyRateValue );

                        // TotalTime is in minutes, so it is divided by 60 to get hours before the
                        // hourly rates apply: 90 minutes at an internal rate of 60 give 1.5 hours
                        // and internal costs of 90.
                        double totalHours = (userActivityWorkingTime.TotalTime / 60.0);
                        userActivityWorkingTime.InternalCosts = internalHourlyRateValue * totalHours;
                        userActivityWorkingTime.ExternalCosts = externalHourlyRateValue * totalHours;

                        session.SaveOrUpdate( userActivityWorkingTime );

                        // Re-aggregates the activity after the new row is saved, so the
                        // recalculation can include this booking; the recalculation then
                        // propagates to parent activities.
                        UpdateActualCostsAndWorkloadOfActivity( session, userActivityWorkingTime.Activity );
                    }
                }
                else if( activityWorkingTimes.Count == 1 )
                {
                    var userActivityWorkingTime = activityWorkingTimes[0];
                    // An exact zero deletes the booking instead of storing a zero row, which keeps
                    // the rule, used by the branch above, that no row means no time.
                    if( activityWorkingTimePerDayViewData.TotalActualWorkingTime == 0.0 )
                    {
                        userActivityWorkingTime.Remove();
                        // Recalculation runs after the removal, so the activity totals no longer
                        // include the deleted minutes.
                        UpdateActualCostsAndWorkloadOfActivity( session, activity );
                    }
                    else
                    {
                        // A non-zero value replaces the stored minutes outright, and both costs
                        // are recomputed from the current rates instead of being scaled from the
                        // old ones.
                        userActivityWorkingTime.TotalTime = (long)activityWorkingTimePerDayViewData.TotalActualWorkingTime;

                        double internalHourlyRateValue; double externalHourlyRateValue;
                        HourlyRateCalculator.GetHourlyRate( projectUser, activityWorkingTimePerDayViewData.Date, out internalHourlyRateValue, out externalHourlyRateValue );

                        double totalHours = (userActivityWorkingTime.TotalTime / 60.0);
                        userActivityWorkingTime.InternalCosts = internalHourlyRateValue * totalHours;
                        userActivityWorkingTime.ExternalCosts = externalHourlyRateValue * totalHours;

                        session.SaveOrUpdate( activityWorkingTimes[0] );
                        UpdateActualCostsAndWorkloadOfActivity( session, userActivityWorkingTime.Activity );
                    }
                }
                else
                {
                    // More than one booking for the same activity, user and date breaks the
                    // uniqueness the code relies on, so the whole call aborts rather than picking
                    // one row.
                    throw new InvalidOperationException();
                }
            }
            return null;
        }

        /// <summary>
        /// Recomputes an activity's own and cumulated personal costs, its actual work time and its
        /// remaining work time from its child activities, its own bookings and its resources. It
        /// then recurses into the parent when anything changed. Child values are read as already
        /// stored, so this must be called on the lowest activity that changed and left to climb
        /// upward.
        /// </summary>
        internal  static void UpdateActualCostsAndWorkloadOfActivity( RiaSession session, Activity entity )
        {
            var project = entity.Project;

            decimal internalPersonalActualCostsOnEntity = 0.0M;
            decimal externalPersonalActualCostsOnEntity = 0.0M;
            decimal internalPersonalActualCumulatedCosts = 0.0M;
            decimal externalPersonalActualCumulatedCosts = 0.0M;

            int actualWorkTime = 0;
            int remainingWorkTime = 0;

            // Children contribute only their cumulated costs and their stored work times; their
            // non-cumulated costs are not added to this activity's own costs.
            var childActivities = entity.ChildActivities;
            foreach( var childActivity in childActivities )
            {
                internalPersonalActualCumulatedCosts += (decimal)childActivity.InternalPersonalActualCumulatedCosts;
                externalPersonalActualCumulatedCosts += (decimal)childActivity.ExternalPersonalActualCumulatedCosts;
                actualWorkTime += (int)childActivity.ActualWorkTime;
                remainingWorkTime += (int)childActivity.RemainingWorkTime;
            }

            // Collects each project user who has a booking on this activity once, keyed by PID().
            // The set decides below which resources still count toward remaining work.
            var usersWhoRecordedTimes = new StringVariantMap();

            foreach( var activityWorkingTime in entity.ActivityWorkingTimes )
            {
                // Booked TotalTime values are minutes, so ActualWorkTime is kept in minutes as
                // well.
                actualWorkTime += (int)activityWorkingTime.TotalTime;
                internalPersonalActualCostsOnEntity += (decimal)activityWorkingTime.InternalCosts;
                externalPersonalActualCostsOnEntity += (decimal)activityWorkingTime.ExternalCosts;

                var projectUser = activityWorkingTime.ProjectUser;
                if( !usersWhoRecordedTimes.Find( projectUser.PID() ) )
                {
                    usersWhoRecordedTimes.Add( projectUser, projectUser.PID() );
                }
            }

            var isActivityWithoutChilds = Convert.ToBoolean( childActivities.Count() == 0 );
            // When the project disables the time manager, resources add nothing to remaining work,
            // and only the children's remaining time is kept.
            var isTimeManagerEnabled = !Convert.ToBoolean( entity.Project.DisableTimeManager );
            if( isTimeManagerEnabled )
            {
                foreach( var activityResource in entity.ActivityResources )
                {
                    var projectUser = activityResource.ProjectUser;
                    if( projectUser != null )
                    {
                        // On an activity without children, every assigned user's remaining time
                        // counts. On an activity with children, only users who booked directly on
                        // it count, so a resource without direct bookings adds nothing here.
                        if( isActivityWithoutChilds || usersWhoRecordedTimes.Find( projectUser.PID() ) )
                        {
                            // RemainingWorkingTime is stored in ticks and converted to whole
                            // minutes: 2 hours are 72,000,000,000 ticks, and dividing by
                            // 600,000,000 ticks per minute gives 120.
                            remainingWorkTime += (int)(activityResource.RemainingWorkingTime / TimeSpan.TicksPerMinute);
                        }
                    }
                }
            }

            // Cumulated costs are the children's cumulated costs plus this activity's own costs;
            // the own costs are also stored separately below.
            internalPersonalActualCumulatedCosts += internalPersonalActualCostsOnEntity;
            externalPersonalActualCumulatedCosts += externalPersonalActualCostsOnEntity;
            // Sums are built in decimal and converted back to double only for storage and for the
            // change comparison.
            var newInternalPersonalActualCosts = (double)internalPersonalActualCostsOnEntity;
            var newExternalPersonalActualCosts = (double)externalPersonalActualCostsOnEntity;
            var newInternalPersonalActualCumulatedCosts = (double)internalPersonalActualCumulatedCosts;
            var newExternalPersonalActualCumulatedCosts = (double)externalPersonalActualCumulatedCosts;

            //Check if an update is necessary
            bool needsModification = Convert.ToBoolean( entity.InternalPersonalActualCosts != newInternalPersonalActualCosts 
                || entity.ExternalPersonalActualCosts != newExternalPersonalActualCosts
                || entity.InternalPersonalActualCumulatedCosts != newInternalPersonalActualCumulatedCosts
                || entity.ExternalPersonalActualCumulatedCosts != newExternalPersonalActualCumulatedCosts
                || entity.ActualWorkTime != actualWorkTime
                || entity.RemainingWorkTime != remainingWorkTime );

            // The new values are always written, even when unchanged; needsModification only
            // decides whether the parent has to be recomputed.
            entity.InternalPersonalActualCosts = newInternalPersonalActualCosts;
            entity.ExternalPersonalActualCosts = newExternalPersonalActualCosts;
            entity.InternalPersonalActualCumulatedCosts = newInternalPersonalActualCumulatedCosts;
            entity.ExternalPersonalActualCumulatedCosts = newExternalPersonalActualCumulatedCosts;
            entity.ActualWorkTime = actualWorkTime;
            entity.RemainingWorkTime = remainingWorkTime;

            // Recursion ends at a root activity or as soon as an activity's values did not change,
            // because an unchanged child cannot change its parent's totals.
            if( needsModification && entity.Parent != null )
            {
                UpdateActualCostsAndWorkloadOfActivity( session, entity.Parent );
            }
        }

        /// <summary>
        /// Stores a per-day planned working time override for one activity resource and then
        /// reschedules the activity. The day is identified by how many working days it lies after
        /// the activity start, and only the first ActivityResourceWorkingTimePerDayViewData in the
        /// input is used.
        /// </summary>
        public ViewData RecordActivityResourceWorkingTime( RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter )
        {
            var activityResourceWorkingTimePerDayViewData = inputViewDatas.OfType<ActivityResourceWorkingTimePerDayViewData>().FirstOrDefault();

            var activity = EntityService.QueryEntity<Activity>( session, activityResourceWorkingTimePerDayViewData.ActivityId );
            // Write access to the activity is checked before the resource is loaded or anything is
            // changed; without it an InsufficientAccessRightsException ends the call.
            AssertWriteRight( session, activity );

            var activityResource = EntityService.QueryEntity<ActivityResource>( session, activityResourceWorkingTimePerDayViewData.ActivityResourceId );

            // get working times
            var projectCalendarData = CalendarDataReader.QueryProjectCalendar( session, EntityService.GetEntityId( session, activity.Project ) );
            // Both user calendars stay null for a resource without a project user, and the day
            // counting below then uses the project calendar alone.
            ProjectUserCalendarViewData projectUserCalendarViewData = null;
            UserCalendarViewData userCalendarViewData = null;
            // We only need to account for working user working times if a that actually referred employee is involved.
            if( activityResource.ProjectUser != null )
            {
                projectUserCalendarViewData = CalendarDataReader.QueryProjectUserCalendar( session, EntityService.GetEntityId( session, activityResource.ProjectUser ) );
                userCalendarViewData = CalendarDataReader.QueryUserCalendar( session, projectUserCalendarViewData.UserId );
            }

            // Counts the days from the activity start date up to, but not including, the given
            // date that are working days in the project calendar and, if present, in the user
            // calendar. With start Monday, target Thursday and all days working, the offset is 3.
            long offsetFromStart = 0L;

            // add project working times until given date
            var currentDate = activity.StartDate.Date;
            while( currentDate < activityResourceWorkingTimePerDayViewData.Date.Date )
            {
                if( ActivityResourceWorkingTimeCalculator.CheckIsProjectWorkingDay( projectCalendarData, currentDate ) )
                {
                    if( userCalendarViewData == null || ActivityResourceWorkingTimeCalculator.CheckIsUserWorkingDay( userCalendarViewData, projectUserCalendarViewData, currentDate ) )
                    {
                        offsetFromStart += 1;
                    }
                }

                currentDate = currentDate.AddDays( 1 );
            }

            // Counts the working days after the given date, up to and including the activity end
            // date, walking backwards: with end Friday and target Thursday the offset is 1. Both
            // loops compare dates only and drop the time of day.
            long offsetFromFinish = 0L;

            // add project working times from given date backwards
            currentDate = activity.EndDate.Date;
            while( currentDate > activityResourceWorkingTimePerDayViewData.Date.Date )
            {
                if( ActivityResourceWorkingTimeCalculator.CheckIsProjectWorkingDay( projectCalendarData, currentDate ) )
                {
                    if( userCalendarViewData == null || ActivityResourceWorkingTimeCalculator.CheckIsUserWorkingDay( userCalendarViewData, projectUserCalendarViewData, currentDate ) )
                    {
                        offsetFromFinish += 1;
                    }
                }

                currentDate = currentDate.AddDays( -1 );
            }

            // reuse existing, if possible
            List<ActivityResourceWorkingTime> existingActivityResourceWorkingTimes = activityResource.ActivityResourceWorkingTimes.Where( cur => cur.OffsetFromStart == offsetFromStart ).ToList();

            // Overrides are matched only by OffsetFromStart, so a day is identified by its
            // position among the working days from the start, not by its calendar date.
            ActivityResourceWorkingTime activityResourceWorkingTime = null;
            // The view data gives minutes while the entities store ticks: 90 minutes become 90 ×
            // 600,000,000 = 54,000,000,000 ticks.
            long plannedWorkingTime = TimeSpan.FromMinutes( activityResourceWorkingTimePerDayViewData.PlannedWorkingTime ).Ticks;
            if( existingActivityResourceWorkingTimes.Count == 0 )
            {
                // A value equal to the resource's default PlannedWorkingTime needs no override, so
                // no row is created and nothing is saved.
                if( plannedWorkingTime != activityResource.PlannedWorkingTime )
                {
                    // insert new
                    activityResourceWorkingTime = new ActivityResourceWorkingTime()
                    {
                        Name = string.Empty,
                        StereoType = session.GetGlobalStereoTypeByType( typeof( ActivityResourceWorkingTime ) ),
                        Activity = activity,
                        ActivityResource = activityResource,
                        OffsetFromStart = offsetFromStart,
                        OffsetFromFinish = offsetFromFinish,
                        PlannedWorkingTime = plannedWorkingTime,
                        PlannedWorkingTimeUnit = TimeUnit.Hour
                    };
                }
            }
            else if( existingActivityResourceWorkingTimes.Count == 1 )
            {
                // update existing
                activityResourceWorkingTime = existingActivityResourceWorkingTimes[0];
               
                if( plannedWorkingTime == activityResource.PlannedWorkingTime )
                {
                    // the new value is the same then recorded to the activity resource -> reset the recorded time
                    activityResourceWorkingTime.Remove();
                }
                else
                {
                    // new value
                    activityResourceWorkingTime.PlannedWorkingTime = plannedWorkingTime;
                    // The offsets are rewritten as well, because OffsetFromFinish depends on the
                    // current end date and may differ from the value stored when the row was
                    // created.
                    activityResourceWorkingTime.OffsetFromStart = offsetFromStart;
                    activityResourceWorkingTime.OffsetFromFinish = offsetFromFinish;
                }
            }
            else
            {
                // Two overrides with the same OffsetFromStart break the one-row-per-day rule, so
                // the call aborts before any scheduling.
                throw new InvalidOperationException();
            }

            // A removed row must not be saved again, and in the no-change case the variable is
            // still null.
            if( activityResourceWorkingTime != null && !activityResourceWorkingTime.IsEntityDeleted )
            {
                session.SaveOrUpdate( activityResourceWorkingTime );
            }


            // An optional ActivityCalculationModeDialogData chooses the scheduling mode; without
            // it the workload is treated as fixed.
            var fixedWorkloadData = inputViewDatas.OfType<ActivityCalculationModeDialogData>().FirstOrDefault();

            Project project = activity.Project;
            bool isFixedWorkload = true;
            if( fixedWorkloadData != null )
            {
                isFixedWorkload = fixedWorkloadData.IsFixedWorkload;
            }

            // Writes the saved or removed override to the database before scheduling starts, so
            // queries issued during scheduling see the new planned times.
            session.Flush();

            // The dates are captured before the activity's own scheduling, so ProjectScheduler can
            // be given the range the activity had before this change.
            var startDateBeforeRescheduling = activity.StartDate;
            var endDateBeforeRescheduling = activity.EndDate;

            var core = new SchedulingCoreObjectsHandler( session, project, activity );

            // The single activity is scheduled first and the project-level pass second, both on
            // the same SchedulingCoreObjectsHandler built for this project and activity.
            var activityScheduler = new SingleEndActivityDateScheduler( core, activity, isFixedWorkload );
            activityScheduler.Schedule();

            var itemScheduler = new ProjectScheduler( core );
            itemScheduler.ScheduleActivityDates( activity, startDateBeforeRescheduling, endDateBeforeRescheduling );

            return null;
        }

        /// <summary>
        /// Answers whether the session's project user is assigned to the context activity and the
        /// given date lies in the activity's range. A missing context activity, session project
        /// user or view data yields null rather than false, so callers must handle both.
        /// </summary>
        public ViewData IsDateInActivityTimeRange(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var activity = contextEntity as Activity;
            if (activity == null) return null;

            // Only an ObjectifSessionInfo carries a project user entity id; any other session info
            // is treated as having no user.
            var currentProjectUserId = session.SessionInfo is ObjectifSessionInfo objectifSessionInfo ? objectifSessionInfo.ProjectUserEntityId : null;
            if (currentProjectUserId == null) return null;

            var activityWorkingTimePerDayViewData = inputViewDatas.OfType<ActivityWorkingTimePerDayViewData>().FirstOrDefault();
            if (activityWorkingTimePerDayViewData == null) return null;

            // Is required that current user is assigned to activity.
            var isSessionUserAssignedToActivity = activity.ActivityResources.Any(r => r.ProjectUser != null && r.ProjectUser.Id.ToString() == currentProjectUserId.Id);

            // The range is inclusive at both ends and compares full DateTime values, so a time
            // part on the activity's start or end affects the result.
            var isInDateRange = activityWorkingTimePerDayViewData.Date >= activity.StartDate && activityWorkingTimePerDayViewData.Date <= activity.EndDate;

            // Assignment is checked by comparing each resource's project user Id, as a string,
            // with the session's id, so both must use the same textual form. Both conditions must
            // hold for a true result.
            var isWorkTimeRelevant = isSessionUserAssignedToActivity && isInDateRange;
            return new ResultViewData() { BooleanResult = isWorkTimeRelevant };
        }
        #endregion

        /// <summary>
        /// Throws when the entity has no entity id in the session or when that id lacks write
        /// access; a normal return means the caller may modify the entity.
        /// </summary>
        private void AssertWriteRight( RiaSession session, object entity )
        {
            var entityId = session.GetEntityId( entity );
            if( entityId == null || !entityId.HasWriteAccessKind() )
            {
                throw new InsufficientAccessRightsException( AccessKind.Write, entityId.ElementAccessKind );
            }
        }

        #region RecordCostCenterWorkingTime

        /// <summary>
        /// Records the session user's working time per date on the context cost center, keeping one
        /// CostCenterWorkingTime per cost center, user and date. A context entity of another type
        /// is rejected with an ArgumentException, and a session without a user makes the call a
        /// no-op.
        /// </summary>
        public ViewData RecordCostCenterWorkingTime(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            if (!(contextEntity is CostCenter costCenter))
            {
                throw new ArgumentException("contextEntity must be of type CostCenter.");
            }

            var currentUser = session.GetSessionUserOrDefault();
            if (currentUser == null || costCenter == null)
            {
                return null;
            }

            foreach (var currentWorkingTimePerDayViewData in inputViewDatas.OfType<CostCenterWorkingTimePerDayViewData>())
            {
                if (currentWorkingTimePerDayViewData == null)
                {
                    throw new ArgumentException("inputViewData must be of CostCenterWorkingTimePerDayViewData");
                }

                // Existing rows are looked up for the session user, not for a user taken from the
                // view data, so each call only touches the caller's own bookings.
                var existingWorkingTimes = GetCostCenterWorkingTimes(session, currentUser, costCenter, currentWorkingTimePerDayViewData);
                // Rates are fetched for the user and date before the branch is chosen, including
                // when the row is only going to be removed.
                HourlyRateCalculator.GetHourlyRate(currentUser, currentWorkingTimePerDayViewData.Date, out var internalHourlyRateValue, out var externalHourlyRateValue);

                // The three flags are mutually exclusive. With no row and zero time, or with more
                // than one matching row, none of them is set and the entry is skipped without
                // error.
                var isNewWorkingTime = existingWorkingTimes.Count == 0 && currentWorkingTimePerDayViewData.WorkingTime > 0;
                var existingWorkingTimeWithZero = existingWorkingTimes.Count == 1 && currentWorkingTimePerDayViewData.WorkingTime == 0;
                var existingWorkingTime = existingWorkingTimes.Count == 1 && currentWorkingTimePerDayViewData.WorkingTime > 0;

                CostCenterWorkingTime costCenterWorkingTime;
                if (isNewWorkingTime)
                {
                    // Date and costs are filled in by UpdateCostCenterWorkingTime, so the new row
                    // is complete only after that call.
                    costCenterWorkingTime = new CostCenterWorkingTime
                    {
                        User = currentUser,
                        CostCenter = costCenter
                    };
                    UpdateCostCenterWorkingTime(currentWorkingTimePerDayViewData, internalHourlyRateValue, externalHourlyRateValue, costCenterWorkingTime);
                    session.SaveOrUpdate(costCenterWorkingTime);
                }
                else if (existingWorkingTime)
                {
                    costCenterWorkingTime = existingWorkingTimes[0];
                    UpdateCostCenterWorkingTime(currentWorkingTimePerDayViewData, internalHourlyRateValue, externalHourlyRateValue, costCenterWorkingTime);
                    session.SaveOrUpdate(costCenterWorkingTime);
                }
                else if (existingWorkingTimeWithZero)
                {
                    // An existing row reported at zero minutes is deleted rather than kept at
                    // zero, so a day without a row means no time was booked.
                    var currentCostCenterWorkingTime = existingWorkingTimes[0];
                    currentCostCenterWorkingTime?.Remove();
                }
            }
            
            return null;
        }
        /// <summary>
        /// Finds the bookings that match the cost center, the user and the view data's exact Date;
        /// the overload further down runs the same query for an explicit date.
        /// </summary>
        private static IList<CostCenterWorkingTime> GetCostCenterWorkingTimes(RiaSession session, User currentUser, CostCenter costCenter, CostCenterWorkingTimePerDayViewData currentWorkingTimePerDayViewData)
        {
            var nHibernateSession = session.GetNHibernateSession();
            var criteria = nHibernateSession.CreateCriteria<CostCenterWorkingTime>();
            criteria.Add(Restrictions.Eq("CostCenter", costCenter));
            criteria.Add(Restrictions.Eq("User", currentUser));
            criteria.Add(Restrictions.Eq("Date", currentWorkingTimePerDayViewData.Date));
            var costCenterWorkingTimes = criteria.List<CostCenterWorkingTime>();
            return costCenterWorkingTimes;
        }

        /// <summary>
        /// Copies the minutes and the date from the view data and derives both costs from the
        /// minutes; a null target is ignored.
        /// </summary>
        private void UpdateCostCenterWorkingTime(CostCenterWorkingTimePerDayViewData currentWorkingTimePerDayViewData, double internalHourlyRateValue, double externalHourlyRateValue, CostCenterWorkingTime costCenterWorkingTime)
        {
            if (costCenterWorkingTime == null)
            {
                return;
            }

            costCenterWorkingTime.WorkingTime = currentWorkingTimePerDayViewData.WorkingTime;
            costCenterWorkingTime.Date = currentWorkingTimePerDayViewData.Date;
            costCenterWorkingTime.InternalCosts = CalculateInternalCosts(internalHourlyRateValue, currentWorkingTimePerDayViewData.WorkingTime);
            costCenterWorkingTime.ExternalCosts = CalculateExternalCosts(externalHourlyRateValue, currentWorkingTimePerDayViewData.WorkingTime);
        }

        /// <summary>
        /// WorkingTime is in minutes: 45 minutes at a rate of 80 are 0.75 hours and cost 60. The
        /// external variant below uses the same formula.
        /// </summary>
        private double CalculateInternalCosts(double internalHourlyRateValue, long workingTime)
        {
            double totalHours = (workingTime / 60.0);
            return internalHourlyRateValue * totalHours;
        }

        private double CalculateExternalCosts(double externalHourlyRateValue, long workingTime)
        {
            double totalHours = (workingTime / 60.0);
            return externalHourlyRateValue * totalHours;
        }

        /// <summary>
        /// Builds one time recording row, covering the given dates, for each cost center the user
        /// is a resource of; cost centers for which no row is produced are left out.
        /// </summary>
        public static List<CostCenterTimeRecordingViewData> CreateCostCenterViewDatas(RiaSession session, User currentUser, IEnumerable<DateTime> workingDates, ProjectUser currentProjectUser)
        {
            var costCenterViewDatas = new List<CostCenterTimeRecordingViewData>();
            foreach (var costCenterResource in currentUser.CostCenterResources)
            {
                var createdCostCenterViewData = CreateCostCenterTimeRecordingViewData(session, costCenterResource, workingDates, currentProjectUser);
                if (createdCostCenterViewData != null)
                {
                    costCenterViewDatas.Add(createdCostCenterViewData);
                }
            }
            return costCenterViewDatas;
        }

        /// <summary>
        /// Returns null when CreateWorkingTimesPerDay does, which is the case for a disabled cost
        /// center without a booking on any of the dates.
        /// </summary>
        private static CostCenterTimeRecordingViewData CreateCostCenterTimeRecordingViewData(RiaSession session, CostCenterResource costCenterResource, IEnumerable<DateTime> workingDates, ProjectUser currentProjectUser)
        {
            var costCenter = costCenterResource.CostCenter;
            var result = new CostCenterTimeRecordingViewData
            {
                Name = costCenter.Name,
                StereoTypeId =  EntityService.GetEntityId( session, costCenter.StereoType ),
                StereoTypeHierarchy = costCenter.StereoType.GetStereoTypeHierarchy( session ),
                CostCenterWorkingTimesPerDay = new ViewDataCollection<CostCenterWorkingTimePerDayViewData>()
            };
            result.EntityId = session.GetEntityId( costCenter );
            result.ShortName = costCenter.ShortName;
            // This variable refers to the same object as result, so the assignment below fills
            // result.
            var costCenterWorkingTimePerDayViewDatas = result;
            var workingTimesPerDay = CreateWorkingTimesPerDay( session, workingDates, costCenterResource, currentProjectUser );
            if (workingTimesPerDay == null)
            {
                return null;
            }
            costCenterWorkingTimePerDayViewDatas.CostCenterWorkingTimesPerDay = workingTimesPerDay;
            return result;
        }

        /// <summary>
        /// Produces one entry per date with the booked minutes, the availability and a suggested
        /// planned time. Each date runs several queries, so the cost grows with the number of
        /// dates.
        /// </summary>
        private static ViewDataCollection<CostCenterWorkingTimePerDayViewData> CreateWorkingTimesPerDay(RiaSession session, IEnumerable<DateTime> workingDates, CostCenterResource costCenterResource, ProjectUser currentProjectUser)
        {
            var costCenterWorkingTimePerDayViewDataCollection = new ViewDataCollection<CostCenterWorkingTimePerDayViewData>();
            var costCenter = costCenterResource.CostCenter;
            var currentUser = costCenterResource.User;
            // Set once any date has an existing booking on a disabled cost center; after the loop
            // it decides whether a disabled cost center is still shown.
            var isCostCenter = false;

            foreach (var currentDate in workingDates)
            {
                var result = new CostCenterWorkingTimePerDayViewData { Date = currentDate };
                var existingCostCenterWorkingTimes = GetCostCenterWorkingTimes(session, costCenterResource.CostCenter, costCenterResource.User, currentDate);
                if (costCenter.IsDisabled && existingCostCenterWorkingTimes.Count > 0)
                {
                    isCostCenter = true;
                }
                var availableWorkDurationInEmployeeCalendar = GetAvailableWorkingTimeFromUserCalendar(session, currentUser, currentDate);
                // Only the first matching row is read; the value is zero when nothing is booked
                // for that date.
                var currentWorkingTime = existingCostCenterWorkingTimes.Count == 0 ? 0 : existingCostCenterWorkingTimes[0].WorkingTime;
                result.WorkingTime = currentWorkingTime;

                var availableEmployeePresence = GetAvailableEmployeePresence(costCenterResource.User, currentDate);
                // Recorded presence wins when it is non-zero; otherwise the calendar's available
                // time is used, so a day without presence entries falls back to the calendar.
                result.TotalAvailability = availableEmployeePresence == 0 ? availableWorkDurationInEmployeeCalendar : availableEmployeePresence;
                
                var totalRecordedWorkingTimes = TimeRecordingProposalCalculator.CalculateTotalWorkingTimes(session, currentProjectUser, currentDate);
                // Negative when more has been reported than is available and zero when the
                // availability is exactly used up; SetCostCenterPlannedWorkingTime branches on
                // that sign.
                var remainingPlannedWorkingTime = result.TotalAvailability - totalRecordedWorkingTimes;

                // Sets predefined working time when not recorded by user.
                SetCostCenterPlannedWorkingTime(result, currentWorkingTime, totalRecordedWorkingTimes, remainingPlannedWorkingTime);
                costCenterWorkingTimePerDayViewDataCollection.Add(result);
            }
            // Disabled cost centers are hidden unless at least one of the dates already has a
            // booking on them.
            if (!isCostCenter && costCenter.IsDisabled)
            {
                return null;
            }
            return costCenterWorkingTimePerDayViewDataCollection;
        }

        /// <summary>
        /// Suggests a PlannedWorkingTime for one day. With minutes already booked, the suggestion
        /// stays next to the booked value: one minute less when the day is over-reported, equal
        /// when exactly used up, one minute more when time remains. For example, availability 480,
        /// 500 reported and 30 booked give remaining −20 and a suggestion of 29. Without a booking,
        /// the suggestion is the unreported remainder clamped at zero: 480 available and 450
        /// reported give 30.
        /// </summary>
        private static void SetCostCenterPlannedWorkingTime(CostCenterWorkingTimePerDayViewData costCenterWorkingTimePerDayData, long workingTime, long totalWorkingTime, long remainingPlannedWorkingTime)
        {
            if (workingTime > 0)
            {
                var isExceeded = remainingPlannedWorkingTime < 0;
                var isEqual = remainingPlannedWorkingTime == 0;
                var isRemaining = remainingPlannedWorkingTime > 0;

                if (isExceeded)
                {
                    costCenterWorkingTimePerDayData.PlannedWorkingTime = Math.Max(0, costCenterWorkingTimePerDayData.WorkingTime - 1); // 1 minute
                    return;
                }
                if (isEqual)
                {
                    costCenterWorkingTimePerDayData.PlannedWorkingTime = Math.Max(0, costCenterWorkingTimePerDayData.WorkingTime);
                    return;
                }
                if (isRemaining)
                {
                    costCenterWorkingTimePerDayData.PlannedWorkingTime = Math.Max(0, costCenterWorkingTimePerDayData.WorkingTime + 1); // 1 minute
                    return;
                }
            }

            // Prefill cost center with remaining working time (total availability - total reports)
            costCenterWorkingTimePerDayData.PlannedWorkingTime = Math.Max(0, costCenterWorkingTimePerDayData.TotalAvailability - totalWorkingTime);
        }
        /// <summary>
        /// Runs the same query as the view-data overload, keyed by an explicit date; here the cost
        /// center parameter comes before the user.
        /// </summary>
        private static IList<CostCenterWorkingTime> GetCostCenterWorkingTimes(RiaSession session, CostCenter costCenter, User currentUser, DateTime date)
        {
            var nHibernateSession = session.GetNHibernateSession();
            var criteria = nHibernateSession.CreateCriteria<CostCenterWorkingTime>();
            criteria.Add(Restrictions.Eq("CostCenter", costCenter));
            criteria.Add(Restrictions.Eq("User", currentUser));
            criteria.Add(Restrictions.Eq("Date", date));
            var costCenterWorkingTimes = criteria.List<CostCenterWorkingTime>();
            return costCenterWorkingTimes;
        }

        /// <summary>
        /// Returns the minutes a user's calendar offers on a date. The first calendar of type
        /// Calendar whose validity window contains the date is taken, with missing bounds treated
        /// as open. The result is 0 if there is no such calendar, if the weekday is not a working
        /// weekday, or if a NonWorking WorkingDay covers the date.
        /// </summary>
        private static long GetAvailableWorkingTimeFromUserCalendar(RiaSession session, User currentUser, DateTime date)
        {
            Calendar activeCalendar = null;
            foreach (var calendar in currentUser.Calendars.Where(c => c.CalendarType == CalendarType.Calendar))
            {
                var validFrom = calendar.ValidFromDate ?? DateTime.MinValue;
                var validTo = calendar.ValidToDate ?? DateTime.MaxValue;
                if (validFrom <= date && date <= validTo)
                {
                    activeCalendar = calendar;
                    break;
                }
            }

            // Weekdays are matched by their names, so a Weekday enum name must equal the DayOfWeek
            // name for that day to count.
            if (activeCalendar == null || !activeCalendar.WorkingWeekdays.Select(ww => ww.Weekday).Any(weekday => weekday.ToString() == date.DayOfWeek.ToString()))
            {
                return 0;
            }

            if (GetUserWorkingDays(session, currentUser, date).Count > 0)
            {
                return 0;
            }

            // The calendar's AvailableWorkingTime, clamped at zero, is converted from ticks to
            // minutes by TickCalculator, which also receives eight hours in ticks as its third
            // argument.
            return (long)TickCalculator.ConvertTicksInTimeUnit(Math.Max(0, activeCalendar.AvailableWorkingTime), TimeUnit.Minute, 8 * TimeSpan.TicksPerHour);
        }

        /// <summary>
        /// Finds the user's NonWorking entries whose start and end dates enclose the date, with
        /// both bounds inclusive.
        /// </summary>
        private static IList<WorkingDay> GetUserWorkingDays(RiaSession session, User currentUser, DateTime date)
        {
            var nHibernateSession = session.GetNHibernateSession();
            var criteria = nHibernateSession.CreateCriteria<WorkingDay>();
            criteria.Add(Restrictions.Eq("User", currentUser));
            criteria.Add(Restrictions.Le("StartDate", date));
            criteria.Add(Restrictions.Ge("EndDate", date));
            criteria.Add(Restrictions.Eq("WorkingKind", WorkingKind.NonWorking));
            var userWorkingDays = criteria.List<WorkingDay>();
            return userWorkingDays;
        }

        /// <summary>
        /// Returns the actual working time recorded in the user's employee presence entries for the
        /// date, comparing dates without their time part. Any null link in the chain gives 0, and
        /// several entries on one date are summed, so entries of 240 and 180 give 420.
        /// </summary>
        public static long GetAvailableEmployeePresence(User currentUser, DateTime date)
        {
            var result = currentUser?.DatabaseUser?.EmployeePresence?.EmployeePresenceEntries?.Where(ep => ep.Date.Date == date.Date).ToList();
            if (result == null)
            {
                return 0L;
            }
            switch (result.Count)
            {
                case 0:
                    return 0L;
                case 1:
                    return result.First().ActualWorkingTime;
                default:
                    return result.Sum(e => e.ActualWorkingTime);
            }
        }
        #endregion
    }
}
