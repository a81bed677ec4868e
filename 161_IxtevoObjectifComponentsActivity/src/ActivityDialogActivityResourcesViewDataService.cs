/*
 * Builds the resource-assignment part of an activity dialog from a live Activity or an
 * ActivityRevision, and writes it back to an Activity. CopyFromEntity finds the project from the
 * source or the parent and seeds one default assignment for a new activity. It then loads the
 * assigned resources and the resources available for assignment. AfterCopyFromEntity reads
 * AvailableActivityResources, so it relies on that collection being filled first, and it
 * overwrites each entry's working time per day for the activity's date range. CopyToEntity saves
 * the activity's kind and then syncs its owned ActivityResource rows, and CreateEntity attaches a
 * new Activity to whichever kind of parent it is given.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using System.Collections;
using System.Reflection;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Helper;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Calculators;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
    /// <summary>
    /// The generic arguments bind this service to ActivityDialogActivityResourcesViewData, with
    /// Activity as the entity read by CopyFromEntity and ActivityRevision as the revision read by
    /// CopyFromEntityRevision.
    /// </summary>
    public class ActivityDialogActivityResourcesViewDataService : EntityAndRevisionViewDataServiceBase<ActivityDialogActivityResourcesViewData, Activity, ActivityRevision>
    {
        /// <summary>
        /// Works for both an existing activity and a new one; with no source entity the project
        /// comes from the parent, and for an Activity parent only ActivityKind.Activity is
        /// accepted.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, ActivityDialogActivityResourcesViewData resultViewData, 
            object parentEntity, Activity sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            IEnumerable<object> tempAvailableActivityResources = new List<object>();

            // Stays null when there is no source and the parent is none of Project, Activity or
            // IElement; the later calls then receive a null project.
            Project tempProject = null;

            // get the project from activity or activityElement
            if (sourceEntity != null)
            {
                tempProject = sourceEntity.Project;
            }
            else if (parentEntity is Project)
            {
                tempProject = (Project)parentEntity;
            }
            else if (parentEntity is Activity)
            {
                // Dissallow creation of a children to for example StateMachineTransaction
                if (((Activity)parentEntity).ActivityKind != ActivityKind.Activity)
                {
                    throw new Exception("_MESSAGE_|ActivityCommands_Exception_ActivityCommandsCreateActivityCommand");
                }

                tempProject = ((Activity)parentEntity).Project;
            }
            else if (parentEntity is IElement)
            {
                // A project found through an element is passed through EntityService.UnproxyEntity
                // before use; the Project and Activity branches use the reference as they find it.
                tempProject = ((IElement)parentEntity).GetProject(session);
                tempProject = EntityService.UnproxyEntity<Project>(session, tempProject);
            }
            
            // if no activity to copy from, select defaults
            if (sourceEntity == null)
            {
                // Replaces ActivityResources with a single default assignment before anything else
                // reads the view data; an existing activity gets its rows from the query further
                // down instead.
                InitDefaultResourcesForNewActivity(session, resultViewData, tempProject);
            }

            // Runs for new and existing activities alike, using the resolved project together with
            // the parent and the possibly null source.
            tempAvailableActivityResources = ActivityAssignedResourcesHelper.InitAvailableResourcesForActivity(session, tempProject, parentEntity, sourceEntity);
            
            // A new activity is never composite; an existing one is composite once it has one
            // child activity, so 0 children gives false and 1 or more gives true.
            resultViewData.IsCompositeActivity = sourceEntity != null && sourceEntity.ChildActivities.Count > 0;

            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;

                // Grandchild counts are looked up only when depth is 1; at any other depth null is
                // handed to the resource query.
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }

                resultViewData.ActivityKind = sourceEntity.ActivityKind;

                // The project defaults and ProjectId are copied only when the activity has a
                // project; otherwise this method leaves those fields untouched.
                if (sourceEntity.Project != null)
                {
                    resultViewData.ProjectDefaultActivityCalculationMode = sourceEntity.Project.DefaultActivityCalculationMode;
                    resultViewData.ProjectDefaultActivitySchedulingKind = sourceEntity.Project.DefaultActivitySchedulingKind;
                    resultViewData.ProjectDefaultWorkingTimePerDay = sourceEntity.Project.DefaultWorkingTimePerDay;
                    resultViewData.ProjectId = EntityService.GetEntityId(session, sourceEntity.Project);
                    resultViewData.ProjectParentActivityProgressCalculation = sourceEntity.Project.ParentActivityProgressCalculation;
                }

                // GetItems applies the filter to the activity's ActivityResources under that
                // property name; the result is then turned into view data with the same depth,
                // filter and grandchild counts.
                IEnumerable<ActivityResource> childrenActivityResources = GetItems(session, sourceEntity.ActivityResources, "ActivityResources", filter);

                resultViewData.ActivityResources = ViewDataServiceFactory.QueryViewDataCollection<ActivityDialogActivityResourceViewData>(session, childrenActivityResources,
                                                                                                                                          depth,
                                                                                                                                          filter,
                                                                                                                                          grandChildCounts);

                // OwnerEntityId stays unset for an existing activity without an owner.
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if (parentEntity != null)
            {
                // When activity is created the OwnerEntityId must still be set in resultViewData
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
            
            // Available resources are converted with the same depth and filter but without
            // grandchild counts, for new and existing activities alike.
            resultViewData.AvailableActivityResources = ViewDataServiceFactory.QueryViewDataCollection<AvailableActivityResourceViewData>(
                                                                                                                                       session,
                                                                                                                                        tempAvailableActivityResources,
                                                                                                                                        depth,
                                                                                                                                        filter);
        }

        /// <summary>
        /// Mirrors the existing-activity half of CopyFromEntity for a revision: it copies the same
        /// kind, project defaults and resource rows. It sets no composite flag and no owner id, and
        /// it seeds no default row when the revision is null.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, ActivityDialogActivityResourcesViewData resultViewData, object parentEntity, ActivityRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            IEnumerable<object> tempAvailableActivityResources = new List<object>();

            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }
                
                resultViewData.ActivityKind = sourceEntity.ActivityKind;

                if (sourceEntity.Project != null)
                {
                    resultViewData.ProjectDefaultActivityCalculationMode = sourceEntity.Project.DefaultActivityCalculationMode;
                    resultViewData.ProjectDefaultActivitySchedulingKind = sourceEntity.Project.DefaultActivitySchedulingKind;
                    resultViewData.ProjectDefaultWorkingTimePerDay = sourceEntity.Project.DefaultWorkingTimePerDay;
                    resultViewData.ProjectId = EntityService.GetEntityId(session, sourceEntity.Project);
                    resultViewData.ProjectParentActivityProgressCalculation = sourceEntity.Project.ParentActivityProgressCalculation;
                }

                IEnumerable<ActivityResourceRevision> childrenActivityResources = GetItems(session, sourceEntity.ActivityResources, "ActivityResources", filter);

                resultViewData.ActivityResources = ViewDataServiceFactory.QueryViewDataCollection<ActivityDialogActivityResourceViewData>(session, childrenActivityResources,
                                                                                                                                          depth,
                                                                                                                                        filter,
                                                                                                                                        grandChildCounts);
            }

            resultViewData.AvailableActivityResources = ViewDataServiceFactory.QueryViewDataCollection<AvailableActivityResourceViewData>(
                                                                                                                      session,
                                                                                                                       tempAvailableActivityResources,
                                                                                                                       depth,
                                                                                                                       filter);
        }

        /// <summary>
        /// The activity goes to SaveOrUpdate first and is then handed to SaveOwnedEntityList as the
        /// owner, together with its current ActivityResources collection and the rows edited in the
        /// view data.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, Activity targetEntity, ActivityDialogActivityResourcesViewData sourceViewData)
        {
            targetEntity.ActivityKind = sourceViewData.ActivityKind;

            session.SaveOrUpdate(targetEntity); // persist the target entity to database

            ViewDataServiceFactory.SaveOwnedEntityList<ActivityResource, ActivityDialogActivityResourceViewData>(
                                                                                                         session,
                                                                                                         targetEntity,
                                                                                                         targetEntity.ActivityResources,
                                                                                                         sourceViewData.ActivityResources);
        }

        /// <summary>
        /// Checks Activity, Project and Pattern before IElement, so a parent that matches several
        /// takes the earlier branch; a parent matching no branch yields null, and a null parent
        /// reaches parentEntity.GetType() in the last test.
        /// </summary>
        protected override Activity CreateEntity(RiaSession session, object parentEntity)
        {
            Activity tempActivity = null;
            if (parentEntity is Activity)
            {
                Activity parentActivity = (Activity)parentEntity;
                tempActivity = new Activity();
                tempActivity.Parent = parentActivity;
            }
            else if (parentEntity is Project)
            {
                Project parentProject = (Project)parentEntity;
                tempActivity = new Activity();
                tempActivity.ParentAsProject = parentProject;
            }
            else if (parentEntity is Pattern)
            {
                var parentPattern = (Pattern)parentEntity;
                tempActivity = new Activity();
                tempActivity.ParentAsPattern = parentPattern;
            }
            else if (parentEntity is IElement &&
                     !(parentEntity is IDomainEntityWrapper &&
                       ((IDomainEntityWrapper)parentEntity).GetInstance() is ActivityPort))
            {
                IElement parentElement = (IElement)parentEntity;
                tempActivity = new Activity();
                parentElement.AddItemToOwnedElements(tempActivity);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // The unwrapped instance runs through the same chain of tests, so the result is
                // null when it matches none of them.
                tempActivity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return tempActivity;
        }

        /// <summary>
        /// Only existing activities get their available working times recalculated; for a new
        /// activity the values from the available-resource query stand.
        /// </summary>
        protected override void AfterCopyFromEntity(RiaSession session, ActivityDialogActivityResourcesViewData resultViewData, 
            object parentEntity, Activity sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity == null)
            {
                return;
            }

            ReCalculateActivityResourceWorkingTime(session, resultViewData, sourceEntity);
        }

        /// <summary>
        /// Discards any rows already in ActivityResources and leaves exactly one default row.
        /// </summary>
        private void InitDefaultResourcesForNewActivity(RiaSession session, ActivityDialogActivityResourcesViewData resultViewData,
                                                        Project project)
        {
            // init default available activity resources
            resultViewData.ActivityResources = new ViewDataCollection<ActivityDialogActivityResourceViewData>();

            // PlannedWorkingTime is held in ticks: TimeSpan.FromHours(8).Ticks is 8 × 3,600 s ×
            // 10,000,000 ticks/s = 288,000,000,000, shown with Hour as its unit.
            ActivityDialogActivityResourceViewData defaultAvailableActivityResource = new ActivityDialogActivityResourceViewData
                {
                    PlannedWorkingTime = TimeSpan.FromHours(8).Ticks,
                    PlannedWorkingTimeUnit = TimeUnit.Hour
                };

            // Without a project the default row has neither ProjectId nor Name.
            if (project != null)
            {
                defaultAvailableActivityResource.ProjectId = EntityService.GetEntityId(session, project);
                defaultAvailableActivityResource.Name = AvailableActivityResourceViewDataService.GetResourceName(project);
            }

            resultViewData.ActivityResources.Add(defaultAvailableActivityResource);
        }

        private void ReCalculateActivityResourceWorkingTime(RiaSession session, ActivityDialogActivityResourcesViewData resultViewData, Activity sourceEntity)
        {
            if (sourceEntity == null)
            {
                return;
            }

            // Each available resource is recalculated over the activity's StartDate to EndDate; a
            // project group wins when both ids are set, and an entry with neither id keeps its
            // current value.
            foreach (AvailableActivityResourceViewData availableActivityResourceViewData in resultViewData.AvailableActivityResources.Items)
            {
                if (availableActivityResourceViewData.ProjectGroupId != null)
                {
                    // The id from the view data is loaded back into a ProjectGroup entity, since
                    // the calculator takes the entity rather than the view data.
                    ProjectGroup projectGroup = EntityService.QueryEntity<ProjectGroup>(session, availableActivityResourceViewData.ProjectGroupId);
                    availableActivityResourceViewData.AvailableWorkingTimePerDay = ActivityResourceAvailableTimeCalculator.CalculateProjectGroupWorkingTimePerDay(projectGroup, sourceEntity.StartDate, sourceEntity.EndDate);
                }
                else if (availableActivityResourceViewData.ProjectUserId != null)
                {
                    ProjectUser projectUser = EntityService.QueryEntity<ProjectUser>(session, availableActivityResourceViewData.ProjectUserId);
                    availableActivityResourceViewData.AvailableWorkingTimePerDay = ActivityResourceAvailableTimeCalculator.CalculateProjectUserWorkingTimePerDay(projectUser, sourceEntity.StartDate, sourceEntity.EndDate);
                }
            }
        }
    }
}
