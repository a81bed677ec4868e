/*
 * Applies one user edit to an activity's workload, duration, start, end, resources or state, then
 * reschedules it and returns the refreshed view data. Project-wide operations reschedule, shift or
 * check delays, and further ones recompute costs. ExecuteCommand routes each operation id string
 * to the handler of the same name. Handlers that get a Project switch to its single root activity
 * and build an ActivityViewData from the root view data's AdditionalValues. Single-activity
 * handlers store the session in RiaSession, write view data into the entity, and rebuild the
 * shared SchedulingCoreObjectsHandler through InitializeSchedulingCoreObjects before each
 * scheduler runs. Project-level methods group unfinished activities by root activity, give each
 * group its own ProjectScheduler, and cost methods push sums up the parent chain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Calculators;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Extensions;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Schedulers;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaViewData;
using NHibernate;
using NHibernate.Criterion;
using NHibernate.Transform;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices
{
    public partial class ActivitySchedulerService : IModelService
    {
        #region Private Properties

        /// <summary>
        /// Shared by all instances; only MoveProjectsToPresent writes to it, logging one line per
        /// moved project.
        /// </summary>
        private static readonly log4net.ILog _logger = log4net.LogManager.GetLogger(typeof(ActivitySchedulerService));
        /// <summary>
        /// Replaced on every InitializeSchedulingCoreObjects call. The schedulers, the date
        /// calculator and the ProjectScheduler in ChangeActivityResources all read the instance
        /// built last, so it must be rebuilt for the current activity before each use.
        /// </summary>
        private SchedulingCoreObjectsHandler SchedulingCoreObjectsHandler { get; set; }

        /// <summary>
        /// Set by the two Copy...ToEntity methods to whether the incoming workload or duration
        /// differs from the value already on the entity.
        /// </summary>
        private bool MustCalculateActivity { get; set; }

        /// <summary>
        /// Stored at the start of the Change* handlers so InitializeSchedulingCoreObjects can reach
        /// the session without a parameter. ChangeActivityState and the static methods do not set
        /// it.
        /// </summary>
        private RiaSession RiaSession { get; set; }
        #endregion


        /// <summary>
        /// This should recalculate activity, after changing the workload of the activity.
        /// </summary>
        /// <param name="session"></param>
        /// <param name="contextEntity"></param>
        /// <param name="inputViewDatas">Desired activity data</param>
        /// <param name="filter"></param>
        /// <returns></returns>
        public ViewData ChangeActivityWorkload(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // With FlushMode.Never, NHibernate writes nothing to the database on its own, so the
            // entity changes made below stay in the session until something calls Flush
            // explicitly.
            session.GetNHibernateSession().FlushMode = FlushMode.Never;
            // save for use in functions without keeping track of them
            RiaSession = session;
            // A project context is redirected to its root activity. The project root view data
            // carries start, end, percentage done and calculation mode in its AdditionalValues
            // instead of typed properties.
            var project = contextEntity as Project;
            if (project != null)
            {
                // Only a project with exactly one root activity is handled; zero or several roots
                // return null and leave everything unchanged.
                if (project.RootActivities.Count != 1)
                {
                    return null;
                    // Something went wrong 
                }
                contextEntity = project.RootActivities.Single();
                // Single throws unless inputViewDatas holds exactly one item, and the cast throws
                // unless that item is a ProjectRootViewData.
                var rootViewData = (ProjectRootViewData)inputViewDatas.Single();
                // The replacement view data gets only the four values below. Workload, unit and
                // calculation kind read later by CopyWorkloadFromViewDataToEntity are not set
                // here.
                inputViewDatas = new List<ViewData>{new ActivityViewData
                    {
                        // These casts unbox, so each key must be present and its boxed value must
                        // be of a type matching the cast, or the lookup or cast throws.
                        StartDate = (DateTime) rootViewData.AdditionalValues["StartDate"],
                        EndDate = (DateTime) rootViewData.AdditionalValues["EndDate"],
                        PercentageDone = (long) rootViewData.AdditionalValues["PercentageDone"],
                        CalculationMode = (ActivityCalculationMode)rootViewData.AdditionalValues["CalculationMode"],
                    }};
            }
            // A context that is neither a Project nor an Activity, or a first view data that is
            // not an ActivityViewData, ends in a NullReferenceException.
            var activity = contextEntity as Activity;
            if (activity == null) throw new NullReferenceException();
            var activityViewData = inputViewDatas.FirstOrDefault() as ActivityViewData;
            if (activityViewData == null) throw new NullReferenceException();

            // A finished activity is not rescheduled, but the view data is still refreshed from
            // the entity below, so the caller sees the stored values.
            if (activity.IsFinished == false)
            {
                // Order matters: workload and calculation mode must be on the entity before the
                // scheduler runs. The scheduler then recomputes dates from the start date with the
                // workload held constant.
                CopyWorkloadFromViewDataToEntity(activityViewData, activity);
                
                //Set calculation mode
                activity.CalculationMode = activityViewData.CalculationMode;

                ScheduleActivityFromStartDate(activity, true);
            }


            
            // Runs in both branches, so the returned view data always mirrors the entity,
            // including values the scheduler changed.
            CopySchedulingValuesFromEnityToViewData(activity, activityViewData);

            


            //Set stereotype here

            activityViewData.StereoTypeHierarchy = GetStereoTypeHierarchy(session, activity);

            return activityViewData;
        }

        /// <summary>
        /// Rebuilds the core objects for this activity first, because the scheduler takes the
        /// shared handler; isWorkloadConstant is passed through unchanged.
        /// </summary>
        private void ScheduleActivityFromStartDate(Activity activity, bool isWorkloadConstant)
        {
            InitializeSchedulingCoreObjects(activity);
            new SingleEndActivityDateScheduler(SchedulingCoreObjectsHandler, activity, isWorkloadConstant).Schedule();
        }

        /// <summary>
        /// Writes workload, unit, planned workload and scheduling kind into the entity. For the
        /// ByTimeSlots calculation kind it also sets planned workload equal to workload and
        /// recomputes end date and duration from the current start date before any scheduler runs.
        /// </summary>
        private void CopyWorkloadFromViewDataToEntity(ActivityViewData activityViewData, Activity activity)
        {
            MustCalculateActivity = false;
            activity.WorkloadUnit = activityViewData.WorkloadUnit;
            MustCalculateActivity |= activityViewData.WorkloadInResourceTicks != activity.Workload;
            activity.Workload = activityViewData.WorkloadInResourceTicks;
            if (activityViewData.ActivityCalculationKind == ActivityViewDatas.Constants.ActivityCalculationKind.ByTimeSlots)
            {
                //Set the planned workload = workload and recalculate
                activityViewData.FixedPlannedWorkloadInTicks = activityViewData.WorkloadInResourceTicks;
                activity.FixedPlannedWorkload = activityViewData.FixedPlannedWorkloadInTicks;

                // The tick-precision calculator needs core objects built for this activity;
                // ScheduleActivityFromStartDate later builds a new set again.
                InitializeSchedulingCoreObjects(activity);

                var activityDateCalculator = new TickPrecisionActivityDateCalculator(SchedulingCoreObjectsHandler, activity);
                // The end date is computed first and then used as the second bound of the
                // duration, so these two lines must stay in this order.
                activity.EndDate = activityDateCalculator.CalculateEndDateWithoutFixedDuration(activity.StartDate);
                activity.Duration = activityDateCalculator.CalculateDurationInTicks(activity.StartDate, activity.EndDate);
            }
            // Outside ByTimeSlots the planned workload comes straight from the view data; inside
            // it, this equals the workload.
            activity.FixedPlannedWorkload = activityViewData.FixedPlannedWorkloadInTicks;
            //Update SchedulingKind from viewdata
            activity.SchedulingKind = activityViewData.SchedulingKind;
        }

        /// <summary>
        /// Recalculate project or activity, after changing the duration.
        /// </summary>
        /// <param name="session"></param>
        /// <param name="contextEntity"></param>
        /// <param name="inputViewDatas">Desired activity data</param>
        /// <param name="filter"></param>
        /// <returns></returns>
        public ViewData ChangeActivityDuration(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            
            // Same session setup and project-to-root mapping as ChangeActivityWorkload; the view
            // data built for a project also leaves the duration fields unset.
            session.GetNHibernateSession().FlushMode = FlushMode.Never;
            // save for use in functions without keeping track of them
            RiaSession = session;
            var project = contextEntity as Project;
            if (project!=null)
            {
                if (project.RootActivities.Count != 1)
                {
                    return null;
                    // Something went wrong 
                }
                contextEntity = project.RootActivities.Single();
                var rootViewData = (ProjectRootViewData)inputViewDatas.Single();
                inputViewDatas = new List<ViewData>{new ActivityViewData
                    {
                        StartDate = (DateTime) rootViewData.AdditionalValues["StartDate"],
                        EndDate = (DateTime) rootViewData.AdditionalValues["EndDate"],
                        PercentageDone = (long) rootViewData.AdditionalValues["PercentageDone"],
                        CalculationMode = (ActivityCalculationMode)rootViewData.AdditionalValues["CalculationMode"],
                    }};
            }
            var activity = contextEntity as Activity;
            if (activity == null) throw new NullReferenceException();
            var activityViewData = inputViewDatas.FirstOrDefault() as ActivityViewData;
            if (activityViewData == null) throw new NullReferenceException();

            // Only the duration and its unit are copied in. The fixed-duration scheduler then
            // holds the workload constant for every scheduling kind except ScheduledStart.
            if (activity.IsFinished == false)
            {
                CopyDurationFromViewDataToEntity(activityViewData, activity);

                //Set calculation mode
                activity.CalculationMode = activityViewData.CalculationMode;

                ScheduleActivityFromStartDateWithFixedDuration(activity, activity.SchedulingKind != ActivitySchedulingKind.ScheduledStart);
            }
            

            // Refreshes the view data whether or not the activity was finished.
            CopySchedulingValuesFromEnityToViewData(activity, activityViewData);

            //Set stereotype here

            activityViewData.StereoTypeHierarchy = GetStereoTypeHierarchy(session, activity);

            return activityViewData;
        }

        /// <summary>
        /// Copies the ten scheduling fields back to the view data. Percentage done,
        /// started/finished state, calculation mode and stereotype are left as they are.
        /// </summary>
        private void CopySchedulingValuesFromEnityToViewData(Activity activity, ActivityViewData activityViewData)
        {
            activityViewData.DurationInTicks = activity.Duration;
            activityViewData.DurationUnit = activity.DurationUnit;
            activityViewData.EndDate = activity.EndDate;
            activityViewData.StartDate = activity.StartDate;
            activityViewData.WorkloadInResourceTicks = activity.Workload;
            activityViewData.WorkloadUnit = activity.WorkloadUnit;
            activityViewData.FixedPlannedWorkloadInTicks = activity.FixedPlannedWorkload;
            activityViewData.SchedulingKind = activity.SchedulingKind;
            activityViewData.RestrictionDate = activity.RestrictionDate;
            activityViewData.Restriction = activity.Restriction;
        }

        /// <summary>
        /// Only unit and duration are written; unlike the workload copy, nothing is recalculated
        /// until the caller runs the scheduler.
        /// </summary>
        private void CopyDurationFromViewDataToEntity(ActivityViewData activityViewData, Activity activity)
        {
            MustCalculateActivity = false;
            activity.DurationUnit = activityViewData.DurationUnit;
            MustCalculateActivity |= activityViewData.DurationInTicks != activity.Duration;
            activity.Duration = activityViewData.DurationInTicks;
        }

        /// <summary>
        /// Depends on RiaSession already being set by the calling handler, and discards any handler
        /// built before.
        /// </summary>
        private void InitializeSchedulingCoreObjects(Activity activity)
        {
            SchedulingCoreObjectsHandler = new SchedulingCoreObjectsHandler(RiaSession,activity.Project, activity);
        }

        /// <summary>
        /// Recalculate activity, after changing the start of the activity.
        /// </summary>
        /// <param name="session"></param>
        /// <param name="contextEntity"></param>
        /// <param name="inputViewDatas"></param>
        /// <param name="filter"></param>
        /// <returns></returns>
        public ViewData ChangeActivityStartDate(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Same session setup and project-to-root mapping as ChangeActivityWorkload.
            session.GetNHibernateSession().FlushMode = FlushMode.Never;
            // save for use in functions without keeping track of them
            RiaSession = session;
            var project = contextEntity as Project;
            if (project != null)
            {
                if (project.RootActivities.Count != 1)
                {
                    return null;
                    // Something went wrong 
                }
                contextEntity = project.RootActivities.Single();
                var rootViewData = (ProjectRootViewData)inputViewDatas.Single();
                inputViewDatas = new List<ViewData>{new ActivityViewData
                    {
                        StartDate = (DateTime) rootViewData.AdditionalValues["StartDate"],
                        EndDate = (DateTime) rootViewData.AdditionalValues["EndDate"],
                        PercentageDone = (long) rootViewData.AdditionalValues["PercentageDone"],
                        CalculationMode = (ActivityCalculationMode)rootViewData.AdditionalValues["CalculationMode"],
                    }};
            }
            var activity = contextEntity as Activity;
            if (activity == null) throw new NullReferenceException();
            var activityViewData = inputViewDatas.FirstOrDefault() as ActivityViewData;
            if (activityViewData == null) throw new NullReferenceException();

            // Only an activity that is neither finished nor started may move its start; otherwise
            // only the view data is refreshed.
            if (activity.IsFinished == false && activity.IsStarted == false)
            {
                // Moving the start turns it into a StartDate restriction, with the new start also
                // kept as the restriction date, and then schedules forward with constant workload.
                activity.Restriction = ActivityRestrictionKind.StartDate;
                activity.StartDate = activityViewData.StartDate;
                activity.CalculationMode = activityViewData.CalculationMode;
                activity.RestrictionDate = activityViewData.StartDate;
                ScheduleActivityFromStartDate(activity, true);
            }
            // CopySchedulingValuesFromEnityToViewData does not touch the stereotype, so setting it
            // first gives the same result as in the other handlers.
            activityViewData.StereoTypeHierarchy = GetStereoTypeHierarchy(session, activity);
            CopySchedulingValuesFromEnityToViewData(activity, activityViewData);
            return activityViewData;
        }

        /// <summary>
        /// Recalculate activity, after changing the end of the activity.
        /// </summary>
        /// <param name="session"></param>
        /// <param name="contextEntity"></param>
        /// <param name="inputViewDatas"></param>
        /// <param name="filter"></param>
        /// <returns></returns>
        public ViewData ChangeActivityEndDate(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Same session setup and project-to-root mapping as ChangeActivityWorkload.
            session.GetNHibernateSession().FlushMode = FlushMode.Never;
            // save for use in functions without keeping track of them
            RiaSession = session;
            var project = contextEntity as Project;
            if (project != null)
            {
                if (project.RootActivities.Count != 1)
                {
                    return null;
                    // Something went wrong 
                }
                contextEntity = project.RootActivities.Single();
                var rootViewData = (ProjectRootViewData)inputViewDatas.Single();
                inputViewDatas = new List<ViewData>{new ActivityViewData
                    {
                        StartDate = (DateTime) rootViewData.AdditionalValues["StartDate"],
                        EndDate = (DateTime) rootViewData.AdditionalValues["EndDate"],
                        PercentageDone = (long) rootViewData.AdditionalValues["PercentageDone"],
                        CalculationMode = (ActivityCalculationMode)rootViewData.AdditionalValues["CalculationMode"],
                    }};
            }
            var activity = contextEntity as Activity;
            if (activity == null) throw new NullReferenceException();
            var activityViewData = inputViewDatas.FirstOrDefault() as ActivityViewData;
            if (activityViewData == null) throw new NullReferenceException();

            if (activity.IsFinished == false)
            {
                // Moves the restriction between end kinds. Every start-based kind and
                // UserDefinedEnd become LastAllowedEndDate, LastAllowedEndDate becomes
                // UserDefinedEnd, and any other kind is kept. For example, StartDate becomes
                // LastAllowedEndDate, and a second end change on the same activity gives
                // UserDefinedEnd.
                switch (activity.Restriction)
                {
                    case ActivityRestrictionKind.StartDate:
                    case ActivityRestrictionKind.LastAllowedStartDate:
                    case ActivityRestrictionKind.OtherActivityStart:
                    case ActivityRestrictionKind.WorkPackageStart:
                    case ActivityRestrictionKind.FixedStart:
                    case ActivityRestrictionKind.UserDefinedEnd:
                        activity.Restriction = ActivityRestrictionKind.LastAllowedEndDate;
                        break;
                    case ActivityRestrictionKind.LastAllowedEndDate:
                        activity.Restriction = ActivityRestrictionKind.UserDefinedEnd;
                        break;
                }
                // The new end also becomes the restriction date, and the activity is scheduled
                // backwards from it with constant workload.
                activity.EndDate = activityViewData.EndDate;
                activity.CalculationMode = activityViewData.CalculationMode;
                activity.RestrictionDate = activityViewData.EndDate;
                ScheduleActivityFromEndDate(activity, true);
            }
            activityViewData.StereoTypeHierarchy = GetStereoTypeHierarchy(session, activity);
            CopySchedulingValuesFromEnityToViewData(activity, activityViewData);

            return activityViewData;
        }
        /// <summary>
        /// Mirror of ScheduleActivityFromStartDate that uses SingleStartActivityDateScheduler for
        /// end-date changes.
        /// </summary>
        private void ScheduleActivityFromEndDate(Activity activity, bool isWorkloadConstant)
        {
            InitializeSchedulingCoreObjects(activity);
            new SingleStartActivityDateScheduler(SchedulingCoreObjectsHandler, activity, isWorkloadConstant).Schedule();
        }
        /// <summary>
        /// Used by ChangeActivityDuration; like the other two helpers it rebuilds the shared core
        /// objects first.
        /// </summary>
        private void ScheduleActivityFromStartDateWithFixedDuration(Activity activity, bool isWorkloadConstant)
        {
            InitializeSchedulingCoreObjects(activity);
            new SingleDurationActivityDateScheduler(SchedulingCoreObjectsHandler, activity, isWorkloadConstant).Schedule();
        }


        /// <summary>
        /// Operation ids are compared as exact, case-sensitive strings. An unknown id throws, and
        /// the result is whatever the chosen handler returns, which is null for several of them.
        /// </summary>
        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData result = null;
            if (operationId == "ChangeActivityResources")
                result = ChangeActivityResources(session, contextEntity, inputViewDatas, filter);
            else if (operationId == "ChangeActivityState")
                result = ChangeActivityState(session, contextEntity, inputViewDatas, filter);
            else if (operationId == "ChangeActivityWorkload")
                result = ChangeActivityWorkload(session, contextEntity, inputViewDatas, filter);
            else if (operationId == "ChangeActivityDuration")
                result = ChangeActivityDuration(session, contextEntity, inputViewDatas, filter);
            else if (operationId == "ChangeActivityStartDate")
                result = ChangeActivityStartDate(session, contextEntity, inputViewDatas, filter);
            else if (operationId == "ChangeActivityEndDate")
                result = ChangeActivityEndDate(session, contextEntity, inputViewDatas, filter);
            else if (operationId == "RescheduleActivity")
                result = RescheduleActivity(session, contextEntity, inputViewDatas, filter);
            else if (operationId == "RescheduleProject")
                result = RescheduleProject(session, contextEntity, inputViewDatas, filter);
            else if (operationId == "MoveProjectToPresent")
                result = MoveProjectToPresent(session, contextEntity, inputViewDatas, filter);
            else if (operationId == "MoveProjectsToPresent")
                result = MoveProjectsToPresent(session, contextEntity, inputViewDatas, filter);
            else if (operationId == "NotifyDelayedActivities")
                result = NotifyDelayedActivities(session, contextEntity, inputViewDatas, filter);
            else if (operationId == "CalculateBudgetAndAdditionalCosts")
                result = CalculateBudgetAndAdditionalCosts(session, contextEntity, inputViewDatas, filter);
            else if (operationId == "CalculateActualCosts")
                result = CalculateActualCosts(session, contextEntity, inputViewDatas, filter);
            else throw new Exception(string.Format("Unknown operation id: {0}", operationId));

            return result;
        }
        /// <summary>
        /// Syncs the activity's resources with the rows of a resource allocation dialog, then
        /// reschedules the activity and fits its dates into the project.
        /// </summary>
        public ViewData ChangeActivityResources(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // save for use in functions without keeping track of them
            RiaSession = session;
            var activity = contextEntity as Activity;

            // Unlike the other handlers, bad input here raises ArgumentException with a message.
            if (activity == null) throw new ArgumentException("ContextEntity must not be null and of type Activity.");
            var resourceAllocationDialogData = inputViewDatas.FirstOrDefault() as ActivityResourceAllocationDialogData;

            if (resourceAllocationDialogData == null) throw new ArgumentException("inputViewDatas must contain at least one viewData. First viewData must be of type ActivityResourceAllocationDialogData.");

            if (activity.IsFinished == false)
            {
                var activityService = new ActivityService(session);
                // Each dialog row is handled by state. Rows without EntityId are new and are
                // created only with positive planned time. Existing rows with zero or negative
                // time are removed. Existing rows with positive time are updated.
                foreach (var resourceViewData in resourceAllocationDialogData.ActivityResources.Items)
                {
                    if (resourceViewData.EntityId == null)
                    {
                        // A new row with zero or negative planned time creates nothing.
                        if (resourceViewData.PlannedWorkingTime > 0)
                        {
                            activityService.CreateActivityResource(activity, resourceViewData.PlannedWorkingTime, resourceViewData.PlannedWorkingTimeUnit,
                                EntityService.QueryEntity<ProjectUser>(session, resourceViewData.ProjectUserId)
                                
                                );
                        }
                        continue;
                    }


                    if (resourceViewData.PlannedWorkingTime <= 0)
                    {
                        var ar = EntityService.QueryEntity<ActivityResource>(session, resourceViewData.EntityId);
                        // A resource already gone is ignored when deleting, while the update
                        // branch below treats the same case as a multi-user conflict.
                        if (ar != null) ar.Remove();
                    }
                    else
                    {
                        var ar = EntityService.QueryEntity<ActivityResource>(session,resourceViewData.EntityId);
          
                        if (ar == null)
                        {
                            // The activity resource no longer exists, can be a sign that the activity resources are edited by two users at the same time
                            throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
                        }
                        ar.PlannedWorkingTimeUnit = resourceViewData.PlannedWorkingTimeUnit;
                        ar.PlannedWorkingTime = resourceViewData.PlannedWorkingTime;
                        // The project user is looked up again, so a row moved to another user is
                        // reassigned here.
                        ar.ProjectUser = EntityService.QueryEntity<ProjectUser>(RiaSession, resourceViewData.ProjectUserId);
                    }

                }

                // Entity resources whose Id matches no dialog row's EntityId are removed as well.
                foreach (var ar in activity.ActivityResources.Where(ar =>
                    resourceAllocationDialogData.ActivityResources.Items.Any(ard =>
                        ard.EntityId.KeyEquals(ar.Id)) == false))
                {
                    ar.Remove();
                }

                // Writes the creates, updates and removals to the database before the empty check
                // below.
                session.Flush();


                // Handle the case when there are no resources left in the activity to avoid internal error in the calculations.
                if (activity.ActivityResources.Count == 0)
                {
                    // An activity left with no resources gets one with the project's default
                    // working time per day, counted in days.
                    activityService.CreateActivityResource(activity, activity.Project.DefaultWorkingTimePerDay, TimeUnit.Day);
                }
            }
            // Flushes the fallback resource, and runs for finished activities as well.
            session.Flush();
            var ac = activity.CalculationMode;
            // Workload is held constant unless the mode is ScheduleDates and the kind is
            // ScheduledStart. For example, ScheduleDates with FixedStart gives true, while
            // ScheduleDates with ScheduledStart gives false.
            ScheduleActivityFromStartDate(activity, ac != ActivityCalculationMode.ScheduleDates ||activity.SchedulingKind!=ActivitySchedulingKind.ScheduledStart);

            //So that updated finish restriction "fit" the project.
            var pScheduler = new ProjectScheduler(SchedulingCoreObjectsHandler);
            // Reuses the handler built inside ScheduleActivityFromStartDate, so it must run after
            // that call, and it takes the dates that call just computed.
            pScheduler.ScheduleActivityDates(activity, activity.StartDate, activity.EndDate);
            
            // No view data is returned; callers must reload the activity to see the new values.
            return null;
        }

        /// <summary>
        /// Takes over the state of the activity (started, finished, percentage done) from the view
        /// data and recalculates the progress of its parents.
        /// </summary>
        /// <param name="session"></param>
        /// <param name="contextEntity"></param>
        /// <param name="inputViewDatas">Desired activity data</param>
        /// <param name="filter"></param>
        /// <returns></returns>
        public ViewData ChangeActivityState(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Does not set RiaSession or reschedule; it takes over started, finished and
            // percentage done, then recalculates progress upwards.
            var activity = contextEntity as Activity;
            if (activity == null) throw new NullReferenceException();
            var activityViewData = inputViewDatas.FirstOrDefault() as ActivityViewData;
            if (activityViewData == null) throw new NullReferenceException();

            activity.IsStarted = activityViewData.IsStarted;
            activity.IsFinished = activityViewData.IsFinished;
            activity.PercentageDone = activityViewData.PercentageDone;
            // Starts at the parent, because the activity's own percentage was just taken from the
            // view data.
            ActivityProgressCalculator.RecalculateActivityProgressForParentHierarchy(activity.Parent);

            CopySchedulingValuesFromEnityToViewData(activity, activityViewData);
            activityViewData.StereoTypeHierarchy = GetStereoTypeHierarchy(session, activity);

            return activityViewData;
        }

        /// <summary>
        /// Returns an empty string when the activity or its stereotype is null.
        /// </summary>
        private static string GetStereoTypeHierarchy(RiaSession session, Activity activity)
        {
            var stereoTypeHierarchy = string.Empty;
            if (activity != null && activity.StereoType != null)
            {
                stereoTypeHierarchy = activity.StereoType.GetStereoTypeHierarchy(session);
            }

            return stereoTypeHierarchy;
        }


        /// <summary>
        /// Reweigh the project on activity level.
        /// </summary>
        /// <param name="session"></param>
        /// <param name="contextEntity"></param>
        /// <param name="inputViewDatas"></param>
        /// <param name="filter"></param>
        /// <returns></returns>
        public ViewData RescheduleActivity(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas,IEnumerable<Filter> filter)
        {
            // A project context is mapped to its single root activity, as in the Change* handlers,
            // but no view data is needed here.
            var project = contextEntity as Project;
            if (project != null)
            {
                if (project.RootActivities.Count != 1)
                {
                    return null;
                    // Something went wrong 
                }
                contextEntity = project.RootActivities.Single();
            }
            // Get the activity that the operation is run on
            var activity = contextEntity as Activity;
            // If the activity is null or has finished, return 
            if(activity==null||activity.IsFinished==true)return null;
            // Get the project of the activity
            var localProject = activity.Project;
            // Get all activities where (activity.HierarchicalOwnerId LIKE hierarchicalOwnerId%) AND (activity.IgnoreChildren==false) AND (activity.IsFinished == false)
            var activities = session.GetNHibernateSession().CreateCriteria<Activity>()
                                        .Add(NHibernate.Criterion.Restrictions.Like("HierarchicalOwnerId", activity.HierarchicalOwnerId + "%"))
                                        .Add(NHibernate.Criterion.Restrictions.Eq("IgnoreChildren", false))
                                        .Add(NHibernate.Criterion.Restrictions.Eq("IsFinished", false))
                                        .SetResultTransformer(new DistinctRootEntityResultTransformer()).List<Activity>().ToList();
            // The list includes the activity itself, since its own owner id matches the prefix.
            foreach (var act in activities)
            {
                Console.WriteLine($@"Schedule: {act.Name}; IsStarted {act.IsStarted}; IsFinished {act.IsFinished}");
            }

            // Create scheduler based on the activity specific core
            var pScheduler = new ProjectScheduler(new SchedulingCoreObjectsHandler(session, activity.Project, activity));
            // And schedule the activities
            pScheduler.RescheduleActivityDates(activities.OrderBy(a => a.StartDate));
            // Parent progress is recalculated only after all dates are set, once for every parent
            // in the list.
            foreach (var parentActivity in activities.Where(a=>a.IsParent()))
            {
                ActivityProgressCalculator.RecalculateActivityProgressForParentHierarchy(parentActivity);
            }
            // Delay notification covers the whole project, not just the rescheduled subtree.
            var projectDelayScheduler = new ProjectDelayScheduler(session, localProject);
            projectDelayScheduler.NotifyDelayedActivities();
            return null;
        }
        /// <summary>
        /// Finds the project from the Project context, or else from the EntityId of a
        /// ProjectRootViewData. Failing both, an Organization context reschedules its projects and,
        /// recursively, those of its child organizations; any other context returns null.
        /// </summary>
        public ViewData RescheduleProject(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var project = contextEntity as Project;

            if (project == null)
            {
                var activityData = inputViewDatas.FirstOrDefault() as ProjectRootViewData;
                if (activityData != null && activityData.EntityId != null)
                {
                    project = EntityService.QueryEntity<Project>(session
                        , activityData.EntityId);
                }
            }

            if (project != null)
            {
                RescheduleProject(session, project);
                return null;
            }
            var organization = contextEntity as Organization;

            if (organization == null)
            {
                return null;
            }
            foreach (var o in organization.Projects)
            {
                // The static overload does the actual work for each project of the organization.
                RescheduleProject(session, o);
            }
            foreach (var organizationChild in organization.ChildOrganizations)
            {
                // Reaching this point means the view data held no project id, so each recursive
                // call also falls through to its organization branch.
                RescheduleProject(session, organizationChild, inputViewDatas, filter);
            }
            return null;
        }

        /// <summary>
        /// Reschedules all unfinished activities under the project's root activities. Each root
        /// subtree is grouped and scheduled in start-date order with its own core objects, then
        /// parent progress is recalculated and delays are notified.
        /// </summary>
        internal static void RescheduleProject(RiaSession session, Project project)
        {
            var activities = project.GetActivitiesWithChildren(session).Where(activity => !activity.IsFinished);

            var independentActivities = new Dictionary<long, List<Activity>>();
            foreach (var activity in activities)
            {
                // Only activities whose owner id begins with some root's owner id belong to a root
                // subtree; others are skipped.
                if (project.RootActivities.Any(r => activity.HierarchicalOwnerId.StartsWith(r.HierarchicalOwnerId)))
                {
                    // && binds tighter than ||: leaves always qualify, parents only when their
                    // kind is neither ScheduledStart nor FixedStart. For example, a FixedStart
                    // parent is skipped while a FixedStart leaf is kept.
                    if (!IsParent(activity) ||
                        activity.SchedulingKind != ActivitySchedulingKind.ScheduledStart &&
                        activity.SchedulingKind != ActivitySchedulingKind.FixedStart)
                    {
                        var rootActivity =
                            project.RootActivities.FirstOrDefault(root =>
                                activity.HierarchicalOwnerId.StartsWith(root.HierarchicalOwnerId));

                        // The check above already found a matching root with the same test, so the
                        // 0 fallback key is not reached here.
                        var rootActivityId = rootActivity == null ? 0 : rootActivity.Id;

                        if (!independentActivities.ContainsKey(rootActivityId))
                        {
                            independentActivities.Add(rootActivityId, new List<Activity>());
                        }
                        independentActivities[rootActivityId].Add(activity);
                    }
                }
            }

            // Even with nothing to schedule, delay notification below still runs.
            if (independentActivities.Count > 0)
            {
                var activitiesGroups = independentActivities.Select(kvp => kvp.Value);
                foreach (var activityGroup in activitiesGroups)
                {
                    if (activityGroup.Any())
                    {
                        // The core objects are built around the group's first activity in
                        // enumeration order, not the earliest one.
                        var pScheduler = new ProjectScheduler(new SchedulingCoreObjectsHandler(session, project, activityGroup.First()));
                        pScheduler.RescheduleActivityDates(
                            activityGroup.OrderBy(activity => activity.StartDate));

                        // Progress is recalculated only after the whole group is scheduled.
                        foreach (var parentActivity in activityGroup.Where(a => a.IsParent()))
                        {
                            ActivityProgressCalculator.RecalculateActivityProgressForParentHierarchy(parentActivity);
                        }
                    }
                }
            }
            var projectDelayScheduler = new ProjectDelayScheduler(session, project);
            projectDelayScheduler.NotifyDelayedActivities();
        }

        /// <summary>
        /// Counts an activity with IgnoreChildren as a parent even without child activities. The
        /// a.IsParent() calls elsewhere resolve to a different method on Activity, not to this one.
        /// </summary>
        private static bool IsParent(Activity activity)
        {
            return activity.ChildActivities.Any() || activity.IgnoreChildren;
        }

        /// <summary>
        /// Shifts every activity under a root by whole days so the earliest root start falls on
        /// tomorrow, then schedules each root group again.
        /// </summary>
        public ViewData MoveProjectToPresent(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var project = contextEntity as Project;

            if (project == null)
            {
                return null;
            }
            // A project without root activities has no start to measure from and is left
            // unchanged.
            if (!project.RootActivities.Any())
            {
                return null;
            }
            var independentActivities = new Dictionary<long, List<Activity>>();
            var minStart = project.RootActivities.Select(a => a.StartDate).Min();
            // DateTime.Now is local time, so "today" depends on the server's time zone.
            var dateBase = DateTime.Now.Date;
            // Adding TimeOfDay to a midnight never changes the date, so this is tomorrow minus the
            // earliest start date in whole days. If that start was ten days ago, daysToAdd is 11;
            // a start in the future gives a smaller or negative shift. Times of day are kept.
            var daysToAdd = (dateBase.AddDays(1).Add(minStart.TimeOfDay).Date - minStart.Date).TotalDays;
            // Finished activities are shifted too, unlike in RescheduleProject.
            foreach (var activity in project.GetActivitiesWithChildren(session))
            {
                if (project.RootActivities.Any(r => activity.HierarchicalOwnerId.StartsWith(r.HierarchicalOwnerId)))
                {
                    // The optional restriction date moves by the same offset, so each restriction
                    // keeps its place relative to the activity.
                    if (activity.RestrictionDate != null)
                    {
                        activity.RestrictionDate = activity.RestrictionDate.Value.AddDays(daysToAdd);
                    }
                    activity.StartDate = activity.StartDate.AddDays(daysToAdd);
                    activity.EndDate = activity.EndDate.AddDays(daysToAdd);
                    var rootActivity =
                        project.RootActivities.FirstOrDefault(root =>
                            activity.HierarchicalOwnerId.StartsWith(root.HierarchicalOwnerId));

                    var rootActivityId = rootActivity == null ? 0 : rootActivity.Id;

                    if (!independentActivities.ContainsKey(rootActivityId))
                    {
                        independentActivities.Add(rootActivityId, new List<Activity>());
                    }
                    independentActivities[rootActivityId].Add(activity);
                }
            }
            if (independentActivities.Count > 0)
            {
                // Flushes the shifted dates before the schedulers run.
                session.Flush();
                var activitiesGroups = independentActivities.Select(kvp => kvp.Value);
                foreach (var activityGroup in activitiesGroups)
                {
                    if (activityGroup.Any())
                    {
    
                        var pScheduler = new ProjectScheduler(new SchedulingCoreObjectsHandler(session, project, activityGroup.First()));
                        // Groups are passed in enumeration order, and neither parent progress nor
                        // delay notification runs here.
                        pScheduler.ScheduleActivityDates(activityGroup);
                    }
                }
            }
            return null;
        }


        /// <summary>
        /// Only administrators may run this. Without an organization context every project in the
        /// database is moved; with one, only that organization's direct projects.
        /// </summary>
        public ViewData MoveProjectsToPresent(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            _logger.Info("Moving projects to present.");
            var organization = contextEntity as Organization;
            if (!session.GetDatabaseUser().IsAdministrator)
            {
                throw new Exception("MoveProjectsToPresent can only be executed by users with admin rights.");
            }
            var projects = organization == null ? 
                session.GetNHibernateSession().CreateCriteria< Project>().List<Project>() : 
                organization.Projects;
            foreach (var project in projects)
            {
                _logger.InfoFormat("Moving project {0} to present.",project.Name);
                // Each project goes through the single-project handler with empty view data and
                // filters, which it does not read.
                MoveProjectToPresent(session, project, Enumerable.Empty<ViewData>(), Enumerable.Empty<Filter>());
            }
            return null;
        }

        /// <summary>
        /// Only a Project context triggers delay notification; any other context returns null
        /// without effect.
        /// </summary>
        public ViewData NotifyDelayedActivities(RiaSession session, object contextEntity,
            IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var project = contextEntity as Project;

            if (project == null)
            {
                return null;
            }
            var projectDelayScheduler = new ProjectDelayScheduler(session, project);

            projectDelayScheduler.NotifyDelayedActivities();

               
            return null;
        }

        /// <summary>
        /// Only an Activity context triggers the update, with parents updated by default; other
        /// contexts do nothing.
        /// </summary>
        public ViewData CalculateBudgetAndAdditionalCosts(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var activity = contextEntity as Activity;
            if (activity != null)
            {
                UpdateBudgetAndAdditionalCostsOfActivity(session, activity);
            }
            return null;
        }

        /// <summary>
        /// Delegates to the static overload for an Activity context; other contexts do nothing.
        /// </summary>
        public ViewData CalculateActualCosts(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var activity = contextEntity as Activity;
            if (activity != null)
            {
                CalculateActualCosts(session, activity);
            }
            return null;
        }

        /// <summary>
        /// Recomputes internal and external costs of each recorded working time from hourly rates
        /// at the work date, saves them, then lets TimeRecordingService roll them into the
        /// activity.
        /// </summary>
        internal static void CalculateActualCosts(RiaSession session, Activity activity)
        {
            foreach (var workingTime in activity.ActivityWorkingTimes)
            {
                double internalHourlyRate;
                double externalHourlyRate;
                // A working time without a date looks up its rates at DateTime.MinValue.
                var workDate = workingTime.DateValue.HasValue ? workingTime.DateValue.Value : DateTime.MinValue;
                HourlyRateCalculator.GetHourlyRate(workingTime.ProjectUser, workDate, out internalHourlyRate, out externalHourlyRate);
                // TotalTime is divided by 60 to get hours. For example, 90 gives 1.5 hours, and an
                // internal rate of 40 gives internal costs of 60.
                double workingTimeHours= workingTime.TotalTime / 60.0;
                workingTime.InternalCosts = internalHourlyRate * workingTimeHours;
                workingTime.ExternalCosts = externalHourlyRate * workingTimeHours;
                session.SaveOrUpdate(workingTime);
            }
            TimeRecordingService.UpdateActualCostsAndWorkloadOfActivity(session, activity);
        }


        /// <summary>
        /// Sums budgets into CumulatedBudget and additional costs into the activity's own planned
        /// and actual values, then cumulates them up the tree. Sums are built in decimal and stored
        /// as double.
        /// </summary>
        internal static void UpdateBudgetAndAdditionalCostsOfActivity(RiaSession session, Activity activity, bool updateParents = true)
        {
            if (activity == null)
            {
                return;
            }
            //Update BudgetActivity.CumulatedBudget based on BudgetActivity.Budget for each BudgetActivity in activity.Budgets
            var budget = 0M;
            foreach (var budgetActivity in activity.Budgets)
            {
                budget += (decimal)budgetActivity.Budget;
            }

            //Update Activity.CumulatedBudget
            var plannedInternalCosts = 0M;
            var actualInternalCosts = 0M;
            foreach (var activityCost in activity.ActivityCosts)
            {
                plannedInternalCosts += (decimal)activityCost.PlannedCosts;
                actualInternalCosts += (decimal)activityCost.ActualCosts;
            }

            activity.CumulatedBudget = (double)budget;

            activity.AdditionalActualCosts = (double)actualInternalCosts;

            // For a ScheduledStart parent, AdditionalPlannedCosts is left to
            // UpdateBudgetAndAdditionalCumulated, which sets it to the children's sum.
            if (activity.SchedulingKind != ActivitySchedulingKind.ScheduledStart
                || activity.IsNotParent())
            {
                activity.AdditionalPlannedCosts = (double)plannedInternalCosts;
            }

            UpdateBudgetAndAdditionalCumulated(session, activity, updateParents);
        }
        /// <summary>
        /// Planned cumulated costs are the sum of the children's AdditionalPlannedCosts, without
        /// the activity's own. Actual cumulated costs are its own actual costs plus the children's
        /// actual cumulated costs. For example, own actual 5 and children at 3 and 4 give 12, while
        /// children planned at 10 and 20 give 30.
        /// </summary>
        internal static void UpdateBudgetAndAdditionalCumulated(RiaSession session, Activity activity, bool updateParents=true)
        {
            if (activity == null)
            {
                return;
            }

            var plannedInternalChildrenCostsCumulated = 0M;
            var actualInternalChildrenCostsCumulated = (decimal)activity.AdditionalActualCosts;

            foreach (var childActivity in activity.ChildActivities)
            {
                plannedInternalChildrenCostsCumulated += (decimal)childActivity.AdditionalPlannedCosts;
                actualInternalChildrenCostsCumulated += (decimal)childActivity.AdditionalActualCumulatedCosts;
            }
            activity.AdditionalPlannedCumulatedCosts = (double)plannedInternalChildrenCostsCumulated;
            activity.AdditionalActualCumulatedCosts = (double)actualInternalChildrenCostsCumulated;

            // A ScheduledStart parent takes the children's planned sum as its own, so the next
            // level up adds that sum.
            if (activity.SchedulingKind == ActivitySchedulingKind.ScheduledStart
                && activity.IsParent())
            {
                activity.AdditionalPlannedCosts = (double)plannedInternalChildrenCostsCumulated;
            }
            if (updateParents)
            {
                // Walks up one parent per call until Parent is null; the recursive call always
                // keeps updating parents.
                UpdateBudgetAndAdditionalCumulated(session, activity.Parent);
            }
        }

    }
}
