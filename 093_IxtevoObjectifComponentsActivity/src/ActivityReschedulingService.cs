/*
 * Defers rescheduling of activities and projects until the session reaches its operation-completed
 * stage, or, for projects, optionally until after the transaction commits. If that stage has
 * already been invoked, the work runs at once instead. Queued work lives in extended session data:
 * activities as a List<Activity> under one key and project ids as a List<EntityId> under another,
 * each created once per session and then added to in place. Each handler is attached with a
 * remove-then-add pair so it is registered once. When it fires, it takes and removes the stored
 * list, does the rescheduling, and detaches itself in a finally block.
 */
using log4net;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Calculators;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Schedulers;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices
{
    internal static class ActivityReschedulingService
    {
        #region Constants

        /// <summary>
        /// Key for the List&lt;Activity&gt; that collects activities waiting for the
        /// operation-completed handler.
        /// </summary>
        internal const string SESSION_DATA_KEY_ACTIVITIES = "ActivitiesToReschedule";
        /// <summary>
        /// Key for the List&lt;EntityId&gt; of queued projects, read by both project handlers.
        /// </summary>
        internal const string SESSION_DATA_KEY_PROJECTS = "ProjectsToReschedule";

        #endregion


        #region Internal methods

        /// <summary>
        /// Either reschedules at once or queues each non-null activity for the operation-completed
        /// handler. A null array is ignored, and failures while queuing one activity do not stop
        /// the others.
        /// </summary>
        internal static void AddActivitiesForRescheduling(RiaSession session,
                                                          params Activity[] activities)
        {
            if (activities == null)
            {
                return;
            }

            if (session.OperationCompletedInvoked)
            {
                RescheduleActivities(session, activities);
            }
            else
            {
                foreach (var activity in activities)
                {
                    if (activity == null)
                    {
                        continue;
                    }
                    try
                    {
                        // The list is stored by reference, so activities added on later calls go
                        // into the same list the handler later reads.
                        if (!session.TryGetExtendedSessionData<List<Activity>>(SESSION_DATA_KEY_ACTIVITIES, out var activitiesToReschedule))
                        {
                            activitiesToReschedule = new List<Activity>();
                            session.SetExtendedSessionData(SESSION_DATA_KEY_ACTIVITIES, activitiesToReschedule);
                        }

                        // Duplicates are skipped using Activity equality; RescheduleActivities
                        // also applies Distinct.
                        if (!activitiesToReschedule.Contains(activity))
                        {
                            activitiesToReschedule.Add(activity);
                        }

                        // Removing before adding keeps a single subscription however many
                        // activities or calls queue work, so the handler runs once per batch.
                        session.OperationCompletedEvent -= RescheduleActivitiesFromExtendedSessionData;
                        session.OperationCompletedEvent += RescheduleActivitiesFromExtendedSessionData;
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Removes the key before rescheduling, so anything queued afterwards starts a fresh list.
        /// The finally block detaches the handler even if rescheduling throws.
        /// </summary>
        private static void RescheduleActivitiesFromExtendedSessionData(RiaSession session, EventArgs e)
        {
            try
            {
                if (session.TryGetExtendedSessionData<List<Activity>>(SESSION_DATA_KEY_ACTIVITIES, out var activitiesToReschedule))
                {
                    session.RemoveExtendedSessionData(SESSION_DATA_KEY_ACTIVITIES);

                    RescheduleActivities(session, activitiesToReschedule);
                }
            }
            finally
            {
                session.OperationCompletedEvent -= RescheduleActivitiesFromExtendedSessionData;
            }
        }

        private static readonly ILog _logger = LogManager.GetLogger(typeof(ActivityReschedulingService));

        /// <summary>
        /// Filters out deleted activities and groups the rest by Project. Each group gets its own
        /// scheduler, seeded with the group's first activity. Example: A1 and A2 in P1 plus B1 in
        /// P2 give two groups, two scheduler runs and two delay notifications, then one flush.
        /// activeActivities is a deferred query, so it is re-evaluated by Any, by GroupBy and by
        /// the progress loop. Any exception is logged, not rethrown.
        /// </summary>
        private static void RescheduleActivities(RiaSession session, IEnumerable<Activity> activities)
        {
            try
            {
                var activeActivities = activities.Where(a => !a.IsEntityDeleted).Distinct();
                if (activeActivities.Any())
                {
                    // Iterate for each project because the activities may be of different projects
                    foreach (var groupedActivities in activeActivities.GroupBy(a => a.Project,
                                                                               (a) => a))
                    {
                        var coreObjectsHandler = new SchedulingCoreObjectsHandler(session, groupedActivities.Key, groupedActivities.First());
                        var projectScheduler = new ProjectScheduler(coreObjectsHandler);
                        // This passes only this project's group of activities, ordered by
                        // start date.
                        projectScheduler.RescheduleActivityDates(groupedActivities.OrderBy(activity => activity.StartDate));

                        // Delay notifications run after the project's dates have been rescheduled,
                        // so they see the new dates.
                        var delayScheduler = new ProjectDelayScheduler(session, groupedActivities.Key);
                        delayScheduler.NotifyDelayedActivities();
                    }

                    // Flushes once, after every project group has been processed and before parent
                    // progress is recalculated.
                    session.Flush();
                }

                // update the activity progress
                foreach (var activity in activeActivities.Where(a => a.Parent != null))
                {
                    ActivityProgressCalculator.RecalculateActivityProgressForParentHierarchy(activity.Parent);
                }
            }
            catch (Exception ex)
            {
                _logger.Error(ex.Message, ex);
            }
        }

        /// <summary>
        /// For each non-null project, either reschedules immediately or queues its EntityId.
        /// useInnerSessionsAfterCommit picks which event drains the queue. Both handlers read the
        /// same key, so whichever fires first empties it.
        /// </summary>
        internal static void AddProjectsForRescheduling(RiaSession session,
                                                        bool useInnerSessionsAfterCommit,
                                                        params Project[] projects)
        {
            if (projects == null)
            {
                return;
            }

            foreach (var project in projects)
            {
                if (project == null)
                {
                    continue;
                }

                try
                {
                    // Checked per project, because an earlier project's immediate rescheduling
                    // runs inside this same loop.
                    if (session.OperationCompletedInvoked)
                    {
                        ActivitySchedulerService.RescheduleProject(session, project);
                    }
                    else
                    {
                        if (!session.TryGetExtendedSessionData<List<EntityId>>(SESSION_DATA_KEY_PROJECTS, out var projectEntityIdsToReschedule))
                        {
                            projectEntityIdsToReschedule = new List<EntityId>();
                            session.SetExtendedSessionData(SESSION_DATA_KEY_PROJECTS, projectEntityIdsToReschedule);
                        }

                        // An id is stored instead of the entity, so the handler re-queries the
                        // project. Ids are compared ignoring version, so the same project queued
                        // at two versions appears once.
                        var projectId = EntityService.GetEntityId(session, project);
                        if (!projectEntityIdsToReschedule.Any(id => id.EqualsIgnoreVersion(projectId)))
                        {
                            projectEntityIdsToReschedule.Add(projectId);
                        }

                        if (useInnerSessionsAfterCommit)
                        {
                            session.AfterTransactionCommitEvent -= RescheduleProjectsFromExtendedSessionDataWithInnerSessions;
                            session.AfterTransactionCommitEvent += RescheduleProjectsFromExtendedSessionDataWithInnerSessions;
                        }
                        else
                        {
                            session.OperationCompletedEvent -= RescheduleProjectsFromExtendedSessionData;
                            session.OperationCompletedEvent += RescheduleProjectsFromExtendedSessionData;
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Handles the operation-completed case in the outer session. Each id is re-queried, and
        /// missing or deleted projects are skipped. A per-project try/catch logs a warning and lets
        /// the remaining projects proceed.
        /// </summary>
        private static void RescheduleProjectsFromExtendedSessionData(RiaSession session, EventArgs e)
        {
            try
            {
                if (session.TryGetExtendedSessionData<List<EntityId>>(SESSION_DATA_KEY_PROJECTS, out var projectEntityIdsToReschedule))
                {
                    session.RemoveExtendedSessionData(SESSION_DATA_KEY_PROJECTS);

                    var distinctProjectEntityIdsToReschedule = projectEntityIdsToReschedule.Distinct(new EntityId.EntityVersionIndependentComparer());
                    foreach (var projectEntityId in distinctProjectEntityIdsToReschedule)
                    {
                        try
                        {
                            var project = EntityService.QueryEntity<Project>(session, projectEntityId);
                            if (project != null && !project.IsDeleted)
                            {
                                ActivitySchedulerService.RescheduleProject(session, project);
                            }
                        }
                        catch (Exception ex)
                        {
                            _logger.Warn("Failed to reschedule Project. " + ex.Message, ex);
                        }
                    }
                }
            }
            finally
            {
                session.OperationCompletedEvent -= RescheduleProjectsFromExtendedSessionData;
            }
        }

        /// <summary>
        /// Handles the after-commit case. Each project is rescheduled in its own inner RiaSession
        /// built from the outer one, under a Snapshot transaction that is flushed and committed
        /// separately. A failure in one project is logged and does not roll back the others.
        /// </summary>
        private static void RescheduleProjectsFromExtendedSessionDataWithInnerSessions(RiaSession session, EventArgs e)
        {
            try
            {
                if (session.TryGetExtendedSessionData<List<EntityId>>(SESSION_DATA_KEY_PROJECTS, out var projectEntityIdsToReschedule))
                {
                    session.RemoveExtendedSessionData(SESSION_DATA_KEY_PROJECTS);

                    var distinctProjectEntityIdsToReschedule = projectEntityIdsToReschedule.Distinct(new EntityId.EntityVersionIndependentComparer());
                    foreach (var projectEntityId in distinctProjectEntityIdsToReschedule)
                    {
                        try
                        {
                            using (var innerSession = new RiaSession(session))
                            {
                                innerSession.BeginTransaction(IsolationLevel.Snapshot);

                                var project = EntityService.QueryEntity<Project>(innerSession, projectEntityId);
                                // Unlike the operation-completed handler, only null projects are
                                // skipped here. Flush and Commit run either way.
                                if (project != null)
                                {
                                    ActivitySchedulerService.RescheduleProject(innerSession, project);
                                }

                                innerSession.Flush();
                                innerSession.Commit();

                                // Copies the inner session's modified entity ids into the outer
                                // session after the inner commit, so the outer session records
                                // those changes.
                                session.AddModifiedEntities(EntityService.GetModifiedEntityIds(innerSession).ToArray());
                            }
                        }
                        catch (Exception ex)
                        {
                            _logger.Warn("Failed to reschedule Project. " + ex.Message, ex);
                        }
                    }
                }
            }
            finally
            {
                // Detaches from the after-commit event, matching the event this handler was
                // attached to.
                session.AfterTransactionCommitEvent -= RescheduleProjectsFromExtendedSessionDataWithInnerSessions;
            }
        }

        #endregion
    }
}
