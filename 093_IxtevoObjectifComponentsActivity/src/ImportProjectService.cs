/*
 * Imports a project file stored on a FileProduct as a tree of child activities under a chosen
 * project activity, then rebuilds their resource assignments, working times, control flows and
 * schedule. ImportActivitiesFromProject parses the file into a TaskInfo tree, walks it with
 * ImportTask to create or update activities keyed by task id in _importedActivities, recomputes
 * working times, walks the tree again with ImportControlFlows, deletes flows between imported
 * activities that the file no longer names, and reschedules. The instance fields are filled by the
 * first walk and read by every later step, so the control-flow pass must follow the task pass.
 * ExecuteCommand dispatches to the import by operation id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using log4net;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Calculators;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Schedulers;
using Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoTasks;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Helper;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageServices;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterServer;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.AccessScope;
using Ixtevo.RiaFramework.RiaServices.ContextServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices
{
    public class ImportProjectService : IModelService
    {
        /// <summary>
        /// Right that the caller must hold on the context entity before anything is read or
        /// changed.
        /// </summary>
        private const ExportImportRights NECESSARY_EXPORT_IMPORT_RIGHTS_MSPROJECT_IMPORT = ExportImportRights.MsProjectImport;
        
        /// <summary>
        /// Every path that returns gives null; the result of the import is the entity changes made
        /// through the session. Rights are checked first, so a caller without the import right
        /// fails even when the context is not a FileProduct.
        /// </summary>
        public ViewData ImportActivitiesFromProject(RiaSession session, Object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter)
        {
            // check for required user rights
            ExportImportRightsHelper.VerifyExportImportRights(session, contextEntity, NECESSARY_EXPORT_IMPORT_RIGHTS_MSPROJECT_IMPORT);
            
            // get fileproduct
            FileProduct fileProduct = contextEntity as FileProduct;
            // A context that is not a file product ends the import without changes, after the
            // rights check has already run.
            if (fileProduct == null)
            {
                return null;
            }

            // Only the first input view data is used; it names the activity under which the file's
            // top-level tasks are placed.
            ViewData projectActivityViewData = inputViewDatas.FirstOrDefault();
            if (projectActivityViewData == null)
            {
                return null;
            }

            Activity projectActivity = session.QueryEntity(projectActivityViewData.EntityId) as Activity;
            // A view data whose entity no longer resolves to an activity is reported as deleted by
            // another user instead of returning silently.
            if (projectActivity == null)
            {
                throw new MultiUserException(MultiUserExceptionKind.EntityDeleted);
            }
            
            // import project task info
            TaskInfo taskInfo;
            // The stream is disposed as soon as the parse ends, so the whole TaskInfo tree is
            // built before any entity is touched.
            using (Stream fileStream = fileProduct.GetFileStream("Content", FileAccess.Read))
            {
                taskInfo = ProjectTasksService.ImportProject(fileStream);
            }
            _logger.Info(taskInfo.ToString());
            
            Project project;
            // The project used for defaults, users and stereotypes comes from the file product,
            // while the scheduling handler is built from the project of the target activity.
            if (!fileProduct.TryGetProject(session, out project))
            {
                return null;
            }

            // Database users are loaded once per import; ImportTask appends each user it creates,
            // so a second task naming the same person finds it here instead of creating another.
            _databaseUsers = DatabaseUserService.GetDatabaseUsers(session, true);
            SchedulingCoreObjectsHandler schedulingCoreObjectsHandler = new SchedulingCoreObjectsHandler(session, projectActivity.Project, projectActivity);
            // create and import activities
            foreach (var taskInfoChild in taskInfo.Children)
            {
                // Each top-level task starts its own recursive walk, and one ActivityService
                // instance is shared by that whole subtree.
                ImportTask(session, new ActivityService(session), schedulingCoreObjectsHandler, project, taskInfoChild, projectActivity);
            }
            
            // create workingtimes for activities
            session.Flush();
            // Runs after the flush, so the activities and resources created by ImportTask are
            // persisted before working times are derived from them.
            foreach (Activity activity in _importedActivities.Values)
            {
                // Possible workload is the resource time available between the activity's start
                // and end dates, in ticks.
                long possibleWorkloadInResourceTicks = new TickPrecisionActivityDateCalculator(schedulingCoreObjectsHandler, activity).CalculatePossibleWorkloadInResourceTicks(activity.StartDate, activity.EndDate);
                // An activity imported with zero work takes the possible workload as its workload.
                if (activity.Workload == 0L && possibleWorkloadInResourceTicks > 0L)
                {
                    activity.Workload = possibleWorkloadInResourceTicks;
                }
                foreach (ActivityResource activityResource in activity.ActivityResources)
                {
                    // With no possible workload between the dates, every resource's planned time
                    // is cleared rather than divided by zero.
                    if (possibleWorkloadInResourceTicks <= 0L)
                    {
                        activityResource.PlannedWorkingTime = 0L;
                    }
                    else
                    {
                        // Planned time is scaled by workload over possible workload; for example a
                        // planned time of 100 with workload 50 and possible workload 100 becomes
                        // 100 * 0.5 = 50.
                        activityResource.PlannedWorkingTime = Convert.ToInt64(activityResource.PlannedWorkingTime * (activity.Workload / (double)possibleWorkloadInResourceTicks));
                    }
                }
                
                // Création des travaux affectés aux ressources
                new TickPrecisionActivityDateCalculator(schedulingCoreObjectsHandler, activity).CalculateActivityResourceWorkingTimes();
            }
            
            // create and import controlflows
            foreach (var taskInfoChild in taskInfo.Children)
            {
                // Predecessor ids can point at tasks later in the file, so flows are linked only
                // after every task has an activity in _importedActivities.
                ImportControlFlows(session, new ControlFlowService(session), taskInfoChild);
            }
            
            // remove old and removed controlflows
            foreach (ControlFlow controlFlow in _importedActivities.Values.SelectMany(activity => activity.InputControlFlows).Where(cf => _importedActivities.ContainsValue(cf.SourceActivity)))
            {
                // Only flows whose source and target are both imported activities are candidates;
                // those not found or created in this import are deleted, while flows from
                // activities outside the import stay.
                if (!_importedControlFlows.Contains(controlFlow))
                {
                    session.Delete(controlFlow);
                }
            }
            // Flushing here persists the new and deleted flows before the scheduler reads the
            // dependencies.
            session.Flush();

            // Shecudle Activities after dependency has been built already.
            SheduleImportedActivities(session, project, schedulingCoreObjectsHandler);

            // The state change to ImportedFromFile is deferred until the session operation
            // completes, and any exception it throws is caught and ignored so it does not leave
            // the event handler.
            session.BeforeOperationCompletedEvent += (RiaSession a, EventArgs b) =>
            {
                try
                {
                    foreach (Activity activity in _importedActivities.Values)
                    {
                        StateHandler.ChangeState(session, activity, "ImportedFromFile");
                    }
                }
                catch (Exception)
                {
                }
            };
            return null;
        }

        /// <summary>
        /// Maps each file task id to its activity; Add throws if the same task id appears twice in
        /// one import.
        /// </summary>
        private readonly Dictionary<int, Activity> _importedActivities = new Dictionary<int, Activity>();
        /// <summary>
        /// Flows found or created during this import; any flow between imported activities that is
        /// missing here is deleted.
        /// </summary>
        private readonly List<ControlFlow> _importedControlFlows = new List<ControlFlow>();

        /// <summary>
        /// Finds the child of parent with the task's name or creates it, copies dates, restriction,
        /// staff and work from the task, then recurses into the task's children with this activity
        /// as their parent.
        /// </summary>
        private void ImportTask(RiaSession session, ActivityService activityService, SchedulingCoreObjectsHandler schedulingCoreObjectsHandler, Project project, TaskInfo taskInfo, Activity parent)
        {
            Activity child = parent.ChildActivities.FirstOrDefault(activity => activity.Name == taskInfo.Name);
            List<ActivityResource> toDelete = new List<ActivityResource>();
            if (child == null)
            {
                child = activityService.CreateChildActivity(session, parent, taskInfo.Name);
                child.SchedulingKind = project.DefaultActivitySchedulingKind;
            }
            else
            {
                // For an activity that already exists, its current resources become candidates for
                // reuse or deletion in the staff step below.
                toDelete = child.ActivityResources.ToList();
            }

            // Writes the activity id back into the task info, linking the parsed task to its
            // entity.
            taskInfo.ElementId = child.Id;
            _importedActivities.Add(taskInfo.Id, child);
            
            child.StartDate = taskInfo.Start;
            child.EndDate = taskInfo.Finish;
            ActivityRestrictionKind restrictionKind;
            // A restriction text that does not parse as an enum name leaves the activity's
            // restriction and restriction date unchanged.
            if (Enum.TryParse(taskInfo.Restriction, out restrictionKind))
            {
                child.Restriction = restrictionKind;
                // The file's date is used only when it is set and the kind is neither FromStart
                // nor None.
                if (taskInfo.RestrictionDate != DateTime.MinValue && restrictionKind != ActivityRestrictionKind.FromStart && restrictionKind != ActivityRestrictionKind.None)
                {
                    child.RestrictionDate = taskInfo.RestrictionDate;
                }
                else
                {
                    // Without a usable file date one is derived: None and FromStart clear it,
                    // ToEnd and the two Really kinds take the start date, and Both, Exact and
                    // Period take the end date; other kinds keep their date.
                    switch (child.Restriction)
                    {
                        // Actviity that has a restriction None or From start with no predecassor, no restriction date should be present
                        case ActivityRestrictionKind.None:
                        case ActivityRestrictionKind.FromStart:
                            child.RestrictionDate = null;
                            break;
                        
                        // Activity that has a restriction of To end
                        case ActivityRestrictionKind.ToEnd:
                        case ActivityRestrictionKind.ReallyFromStart:
                        case ActivityRestrictionKind.ReallyToEnd:
                            child.RestrictionDate = child.StartDate;
                            break;
                        case ActivityRestrictionKind.Both: case ActivityRestrictionKind.Exact: case ActivityRestrictionKind.Period:
                            child.RestrictionDate = child.EndDate;
                            break;
                    }
                }
            }

            // A task with no predecessors and no restriction is pinned to its start; for example
            // start 3 March with kind None becomes ReallyFromStart with restriction date 3 March.
            if (!taskInfo.Predecessors.Any() && child.Restriction == ActivityRestrictionKind.None)
            {
                child.RestrictionDate = child.StartDate;
                child.Restriction = ActivityRestrictionKind.ReallyFromStart;
            }

            foreach (var actRes in child.ActivityResources)
            {
                // A resource row with no project, user, group or request is assigned to the
                // project with the project's default working time per day.
                if (actRes.Project == null && actRes.ProjectUser == null && actRes.ProjectGroup == null && actRes.ResourceRequest == null)
                {
                    actRes.Project = project;
                    actRes.PlannedWorkingTime = project.DefaultWorkingTimePerDay;                   
                }
            }

            long totalWork = taskInfo.AssignedStaff.Values.Sum(work => work);
            // When the staff map is empty or all its work is zero, the activity's resources are
            // left as they are.
            if (totalWork > 0)
            {
                // delete old staff assignments, except the first one of each project user that the
                // file names again, which is updated below
                var kept = taskInfo.AssignedStaff.Keys
                    .Select(resName => project.ProjectUsers.FirstOrDefault(pu => pu.User.DatabaseUser.FullName.ToLowerInvariant() == resName.ToLowerInvariant()))
                    .Where(pu => pu != null).Select(pu => toDelete.FirstOrDefault(ar => ar.ProjectUser == pu)).ToList();
                // kept holds, for each named resource matching a project user by case-insensitive
                // full name, that user's first resource from before the import; every other
                // resource is deleted, so a newly created child loses all of its resources here.
                child.ActivityResources.Where(ar => !kept.Contains(ar)).ForEach(session.Delete);
                // add new staff assignments
                foreach (var pair in taskInfo.AssignedStaff)
                {
                    var resName = pair.Key;
                    var assignedWork = pair.Value;
                    // Each person's share of the task's work; for example 6 and 2 hours give 0.75
                    // and 0.25, and with a default of 8 per day the planned times are 6 and 2,
                    // truncated by the long cast.
                    var partialWork = assignedWork / (double)totalWork;
                    var projectUser = project.ProjectUsers.FirstOrDefault(pu => pu.User.DatabaseUser.FullName.ToLowerInvariant() == resName.ToLowerInvariant());
                    if (projectUser == null)
                    {
                        // find existing dbuser
                        var databaseUser = _databaseUsers.FirstOrDefault(dbu => dbu.FullName.ToLowerInvariant() == resName.ToLowerInvariant());
                        if (databaseUser == null)
                        {
                            // The login is the lower-cased name with spaces turned into dots, so
                            // "First Last" becomes "first.last".
                            string login = resName.ToLowerInvariant().Replace(' ', '.');
                            databaseUser = new DatabaseUser
                            {
                                Login = login,
                                FullName = resName,
                                CanLogin = false
                            };
                            databaseUser.Name = string.Empty;
                            databaseUser.StereoType = IStereoTypeExtension.GetGlobalStereoTypeByType(session, typeof(DatabaseUser));
                            databaseUser.ExportImportRights = ExportImportRights.All;
        
                            // The created user cannot log in and gets a password hash of a new
                            // random GUID string.
                            databaseUser.UpdatePasswordHash(Guid.NewGuid().ToString());
                            session.Save(databaseUser);
                            _databaseUsers.Add(databaseUser);
                        }

                        // The first organization user of the database user is reused; otherwise
                        // one is created in the project's parent organization.
                        var user = databaseUser.OrganizationUsers.FirstOrDefault();
                        if (user == null)
                        {
                            user = DatabaseUserService.CreateUserForExistingDBUser(session, project.ParentOrganization, databaseUser, false);
                        }

                        projectUser = UserService.CreateProjectUser(session, project, user, false);
                    
                        // These caches are refreshed after a new project user exists so later
                        // lookups in this request see it.
                        RiaContextService.ElementHierarchyContextService.RefreshCache();
                        AccessScope.ElementHierarchyAccessScope.RefreshCache();
                        AccessScope.StereoTypeAccessScope.RefreshCache();
                    }
                    
                    // if not create activityResource, else update PlannedWorkTime
                    var activityResource = toDelete.FirstOrDefault(ar => ar.ProjectUser == projectUser);
                    if (activityResource == null)
                    {
                        activityService.CreateActivityResource(child, (long)(project.DefaultWorkingTimePerDay * partialWork), TimeUnit.Day, projectUser);
                    }
                    else
                    {
                        activityResource.PlannedWorkingTimeUnit = TimeUnit.Day;
                        activityResource.PlannedWorkingTime = (long)(project.DefaultWorkingTimePerDay * partialWork);
                        // Totals, first- and last-day times and remaining time are reset to zero;
                        // the working-time pass in ImportActivitiesFromProject runs after all
                        // tasks are imported.
                        activityResource.TotalPlannedWorkingTime = 0L;
                        activityResource.PlannedWorkingTimeOnFirstDay = 0L;
                        activityResource.PlannedWorkingTimeOnLastDay = 0L;
                        activityResource.RemainingWorkingTime = 0L;
                        activityResource.RemainingWorkingTimeUnit = TimeUnit.Day;
                    }
                }
            }
            
            // A milestone task gets the project's Milestone stereotype and zero workload, fixed
            // workload and duration.
            if (taskInfo.IsMilestone)
            {
                child.StereoType = project.GetStereoTypeByName(session, "Milestone");
                child.Workload = 0;
                child.FixedPlannedWorkload = 0;
                child.Duration = 0;
                child.EndDate = child.EndDate; // triggers calculation of restriction dates
            }
            else
            {
                // An activity that was a milestone but is not one in the file goes back to the
                // global Activity stereotype.
                if (child.IsMilestone())
                {
                    child.StereoType = session.GetGlobalStereoTypeByType(typeof(Activity));
                }
                // Work and duration are stored as TimeSpan ticks; the log line shows them
                // converted back to days.
                child.Workload = taskInfo.Work.Ticks;
                child.FixedPlannedWorkload = taskInfo.Work.Ticks;
                child.Duration = taskInfo.Duration.Ticks;
                _logger.InfoFormat("{0}: Workload={1}Days, Duration={2}Days", child.Name, TimeSpan.FromTicks(child.Workload).TotalDays, TimeSpan.FromTicks(child.Duration).TotalDays);
            }

            // Depth-first recursion: each parent is imported before its children, so children are
            // matched by name under the updated parent.
            foreach (var childTaskInfo in taskInfo.Children)
            {
                ImportTask(session, activityService, schedulingCoreObjectsHandler, project, childTaskInfo, child);
            }
        }

        /// <summary>
        /// Cache of database users filled in ImportActivitiesFromProject and extended by ImportTask
        /// as it creates users.
        /// </summary>
        private IList<DatabaseUser> _databaseUsers = new List<DatabaseUser>();

        private static readonly ILog _logger = LogManager.GetLogger(typeof(ImportProjectService));


        /// <summary>
        /// For each predecessor id of the task, links the predecessor's activity to this task's
        /// activity when both were imported, reusing an existing flow between them, then recurses
        /// into the children; ids that were not imported are skipped.
        /// </summary>
        private void ImportControlFlows(RiaSession session, ControlFlowService controlFlowService, TaskInfo taskInfo)
        {
            foreach (int predecessorId in taskInfo.Predecessors)
            {
                Activity successorActivity;
                Activity predecessorActivity;
                if (_importedActivities.TryGetValue(taskInfo.Id, out successorActivity) && _importedActivities.TryGetValue(predecessorId, out predecessorActivity))
                {
                    ControlFlow controlFlow = predecessorActivity.OutputControlFlows.FirstOrDefault(oControlFlow => oControlFlow.TargetActivity == successorActivity);
                    if (controlFlow == null)
                    {
                        controlFlow = controlFlowService.AddControlFlow(predecessorActivity, successorActivity);
                    }
                    // A null result from AddControlFlow is not recorded, so nothing is added for
                    // that pair.
                    if (controlFlow != null)
                    {
                        _importedControlFlows.Add(controlFlow);
                    }
                }
            }

            foreach (var taskInfoChild in taskInfo.Children)
            {
                ImportControlFlows(session, controlFlowService, taskInfoChild);
            }
        }

        /// <summary>
        /// Reschedules the imported activities in order of start date, after the flows exist, then
        /// lets the delay scheduler notify about delayed activities in the project.
        /// </summary>
        private void SheduleImportedActivities(RiaSession session, Project project, SchedulingCoreObjectsHandler schedulingCoreObjectsHandler)
        {
            ProjectScheduler projectScheduler = new ProjectScheduler(schedulingCoreObjectsHandler);
            projectScheduler.RescheduleActivityDates(_importedActivities.Values.OrderBy(activity => activity.StartDate)); 
            ProjectDelayScheduler projectDelayScheduler = new ProjectDelayScheduler(session, project);
            projectDelayScheduler.NotifyDelayedActivities();
        }

        #region IModelService Member

        /// <summary>
        /// Only the operation id ImportActivitiesFromProject is handled; any other id throws with
        /// the id in the message.
        /// </summary>
        public ViewData ExecuteCommand(
            String operationId,
            RiaSession session,
            Object contextEntity,
            IEnumerable<ViewData> inputViewDatas,
            IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter)
        {
            ViewData outputViewData = null;
            if (operationId == "ImportActivitiesFromProject")
            {
                outputViewData = ImportActivitiesFromProject(session, contextEntity, inputViewDatas, filter);
            }
            else
            {
                throw new Exception(String.Format("Unknown operation id: {0}", operationId));
            }
            return outputViewData;
        }

        #endregion
    }
}
