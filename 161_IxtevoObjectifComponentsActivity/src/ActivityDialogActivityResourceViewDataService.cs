/*
 * Maps an activity resource, or a stored revision of one, into the dialog's view data, and writes
 * edited view data back onto the entity. Both read paths work the same way. They take a display
 * name and flags from whichever user, group, request or project reference is set. They copy the
 * planned working time values and reference ids. They turn the owned working times into child view
 * data with the same depth and filter. On writing, the references are looked up again by id, the
 * entity is saved, and its owned working-time list is then saved from the view data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using NHibernate.Linq;
using System.Linq;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
    public class ActivityDialogActivityResourceViewDataService : EntityAndRevisionViewDataServiceBase<ActivityDialogActivityResourceViewData, ActivityResource, ActivityResourceRevision>
    {

        /// <summary>
        /// Reads a live entity. When sourceEntity is null, only the owner id is filled, taken from
        /// parentEntity, so a row created under a parent still carries its owner.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, ActivityDialogActivityResourceViewData resultViewData, object parentEntity, ActivityResource sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            int childDepth = Math.Max(0, depth - 1);

            // The else-if chain takes the name from a single source, by priority: user, then
            // group, then request, then project. A resource with both a user and a project is
            // named after the user. IsInactive is set only in the user branch, and
            // IsPatternResource only in the group branch.
            if ((sourceEntity!=null)){
                if(!(sourceEntity.ProjectUser==null))
                {
                    resultViewData.Name = AvailableActivityResourceViewDataService.GetResourceName(sourceEntity.ProjectUser);
                    resultViewData.IsInactive = !sourceEntity.ProjectUser.IsUserActive();
                }else if(!(sourceEntity.ProjectGroup==null)){
                    resultViewData.Name = AvailableActivityResourceViewDataService.GetResourceName(sourceEntity.ProjectGroup);
                    resultViewData.IsPatternResource = sourceEntity.ProjectGroup.ParentAsPattern != null;
                }else if(!(sourceEntity.ResourceRequest==null))
                {
                    resultViewData.Name = AvailableActivityResourceViewDataService.GetResourceName(sourceEntity.ResourceRequest);
                }else if(!(sourceEntity.Project==null))
                {
				resultViewData.Name = AvailableActivityResourceViewDataService.GetResourceName(sourceEntity.Project);
                }
            }
            if ((sourceEntity!=null)){
                 GrandChildCounts grandChildCounts = null;
                // Grandchild counts are fetched only at depth 1, for the top-level resource, and
                // are handed to the child collection query; deeper calls pass null.
                if(depth==1){
                    var entityId = EntityService.GetEntityId(session,sourceEntity);
                    grandChildCounts = base.GetGrandChildCounts(session, entityId);
                }
                resultViewData.PlannedWorkingTimeUnit = sourceEntity.PlannedWorkingTimeUnit;
                resultViewData.PlannedWorkingTime = sourceEntity.PlannedWorkingTime;
                resultViewData.PlannedWorkingTimeOnFirstDay = sourceEntity.PlannedWorkingTimeOnFirstDay;
                resultViewData.PlannedWorkingTimeOnLastDay = sourceEntity.PlannedWorkingTimeOnLastDay;
                // Each id is copied only when its reference is set, so a missing reference leaves
                // that id at whatever value the view data already held.
                if(!(sourceEntity.Project==null)){
                    resultViewData.ProjectId = EntityService.GetEntityId(session, sourceEntity.Project);
                }
                if(!(sourceEntity.ProjectUser==null)){
                    resultViewData.ProjectUserId = EntityService.GetEntityId(session, sourceEntity.ProjectUser);
                }
                if(!(sourceEntity.ProjectGroup==null)){
                    resultViewData.ProjectGroupId = EntityService.GetEntityId(session, sourceEntity.ProjectGroup);
                }
                if(!(sourceEntity.ResourceRequest==null)){
                    resultViewData.ResourceRequestId = EntityService.GetEntityId(session, sourceEntity.ResourceRequest);
                }
                //get ActivityResourceWorkingTimes
                var activityResourceWorkingTimesEnumerable = GetItems<ActivityResourceWorkingTime>(session, sourceEntity.ActivityResourceWorkingTimes, "ActivityResourceWorkingTimes", filter);
                // The working times are mapped with the same depth and filter as this resource,
                // together with any grandchild counts fetched above.
                resultViewData.ActivityResourceWorkingTimes = ViewDataServiceFactory.QueryViewDataCollection<ActivityResourceWorkingTimeViewData>(session, activityResourceWorkingTimesEnumerable, depth, filter, grandChildCounts);
                if ((sourceEntity.Owner!=null))
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            } else if ((parentEntity!=null)) {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }
        /// <summary>
        /// Whatever the view data holds, the name is always the fixed text and the stereotype is
        /// the global one for the resource type. Of the planned values, only the unit and the total
        /// are copied from the view data.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, ActivityResource targetEntity, ActivityDialogActivityResourceViewData sourceViewData){
			targetEntity.Name="ActivityResource";
				targetEntity.StereoType=session.GetGlobalStereoTypeByType(typeof(ActivityResource));
            targetEntity.PlannedWorkingTimeUnit = sourceViewData.PlannedWorkingTimeUnit;
            targetEntity.PlannedWorkingTime = sourceViewData.PlannedWorkingTime;
            // Every reference is reassigned on each save from the id in the view data, resolved
            // through EntityService.QueryEntity.
            targetEntity.ProjectGroup = EntityService.QueryEntity<Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroup>(session, sourceViewData.ProjectGroupId);
            targetEntity.ProjectUser = EntityService.QueryEntity<Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectUser>(session, sourceViewData.ProjectUserId);
            targetEntity.Project = EntityService.QueryEntity<Ixtevo.Objectif.Components.EntityComponent.Entities.Project>(session, sourceViewData.ProjectId);
            targetEntity.ResourceRequest = EntityService.QueryEntity<ResourceRequest>(session, sourceViewData.ResourceRequestId);
            // The resource is saved before its owned working-time list is synchronised from
            // sourceViewData.ActivityResourceWorkingTimes.
            session.SaveOrUpdate(targetEntity);
            //save ActivityResourceWorkingTimes
            ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.ActivityResourceWorkingTimes, sourceViewData.ActivityResourceWorkingTimes);
        }
        /// <summary>
        /// The type checks run in order and the first match wins. An Activity parent is set on the
        /// new resource as its Activity, and any other IElement parent takes the resource as an
        /// owned element. A null or unmatched parent yields null.
        /// </summary>
        protected override ActivityResource CreateEntity(RiaSession session, object parentEntity)
        {
            ActivityResource activityResource = null;
            if (parentEntity is Ixtevo.Objectif.Components.EntityComponent.Entities.Activity)
            {
                Activity activity = (Activity)parentEntity;
                activityResource = new ActivityResource();
                activityResource.Activity = activity;
            }
            else if (parentEntity is IElement)
            {
                IElement owner = (IElement)parentEntity;
                activityResource = new ActivityResource();
                owner.AddItemToOwnedElements(activityResource);
            }
            else if (parentEntity is IDomainEntityWrapper)
            {
                // A wrapper is unwrapped and handled again by this method with its inner instance.
                activityResource = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return activityResource;
        }
		/// <summary>
		/// Reads a revision. Unlike CopyFromEntity, the name checks here are separate ifs, so later
		/// ones overwrite earlier ones. The effective priority is request, then group, then user,
		/// then project: a revision with both a user and a request shows the request's name. No
		/// owner id is filled here, not even from parentEntity when sourceEntity is null.
		/// </summary>
		protected override void CopyFromEntityRevision(RiaSession session, ActivityDialogActivityResourceViewData resultViewData, object parentEntity, ActivityResourceRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            int childDepth = Math.Max(0, depth - 1);

            if ((sourceEntity!=null)){
                if(!(sourceEntity.Project==null))
                {
				resultViewData.Name = AvailableActivityResourceViewDataService.GetResourceName(sourceEntity.Project);
                }
                ProjectUserRevision projectUserRevision = sourceEntity.ProjectUser;
                if(projectUserRevision!=null)
                {
                    resultViewData.Name = AvailableActivityResourceViewDataService.GetResourceName(sourceEntity.ProjectUser);
                    // A revised user counts as inactive when it is disabled or not active. For
                    // example, IsDisabled false and IsActive false gives true.
                    resultViewData.IsInactive = projectUserRevision.IsDisabled || !projectUserRevision.IsActive;
                }
                ProjectGroupRevision projectGroupRevision = sourceEntity.ProjectGroup;
                if(projectGroupRevision!=null)
                {
                    resultViewData.IsPatternResource = projectGroupRevision.ParentAsPattern != null;
                    // The group name is read directly from the revision rather than through
                    // GetResourceName.
                    resultViewData.Name = projectGroupRevision.Name;
                }
                if(!(sourceEntity.ResourceRequest==null))
                {
                    resultViewData.Name = AvailableActivityResourceViewDataService.GetResourceName(sourceEntity.ResourceRequest);
                }
            }
            if ((sourceEntity!=null)){
                 GrandChildCounts grandChildCounts = null;
                if(depth==1){
                    var entityId = EntityService.GetEntityId(session,sourceEntity);
                    grandChildCounts = base.GetGrandChildCounts(session, entityId);
                }
                resultViewData.PlannedWorkingTimeUnit = sourceEntity.PlannedWorkingTimeUnit;
                resultViewData.PlannedWorkingTime = sourceEntity.PlannedWorkingTime;
                resultViewData.PlannedWorkingTimeOnFirstDay = sourceEntity.PlannedWorkingTimeOnFirstDay;
                resultViewData.PlannedWorkingTimeOnLastDay = sourceEntity.PlannedWorkingTimeOnLastDay;
                if(!(sourceEntity.Project==null)){
                    resultViewData.ProjectId = EntityService.GetEntityId(session, sourceEntity.Project);
                }
                if(!(sourceEntity.ProjectUser==null)){
                    resultViewData.ProjectUserId = EntityService.GetEntityId(session, sourceEntity.ProjectUser);
                }
                if(!(sourceEntity.ProjectGroup==null)){
                    resultViewData.ProjectGroupId = EntityService.GetEntityId(session, sourceEntity.ProjectGroup);
                }
                if(!(sourceEntity.ResourceRequest==null)){
                    resultViewData.ResourceRequestId = EntityService.GetEntityId(session, sourceEntity.ResourceRequest);
                }
                //get ActivityResourceWorkingTimes
                var activityResourceWorkingTimesEnumerable = GetItems<ActivityResourceWorkingTimeRevision>(session, sourceEntity.ActivityResourceWorkingTimes, "ActivityResourceWorkingTimes", filter);
                // Revision working times map to the same ActivityResourceWorkingTimeViewData type
                // that is used for live entities.
                resultViewData.ActivityResourceWorkingTimes = ViewDataServiceFactory.QueryViewDataCollection<ActivityResourceWorkingTimeViewData>(session, activityResourceWorkingTimesEnumerable, depth, filter, grandChildCounts);
            }
        }
		
    }
}
