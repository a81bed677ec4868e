/*
 * Supports a dialog that replaces an activity's resource. Reading collects the activity's assigned
 * resources and a mixed list of candidates, then converts both to view data collections. The
 * candidates are active project users, inactive users already assigned, project groups, resource
 * requests and the project itself. Writing either detaches the resource, moves it to another
 * activity, or renames the current activity after a version check. CreateEntity attaches a new
 * resource to an Activity, to an IElement's owned elements, or to the entity behind a wrapper.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServiceInterface;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;

    public class ReplaceActivityResourceDialogDataService : EntityViewDataServiceBase<ReplaceActivityResourceDialogData,
        ActivityResource>
    {
        protected override void CopyFromEntity(
            RiaSession session,
            ReplaceActivityResourceDialogData resultViewData,
            object parentEntity,
            ActivityResource                  sourceEntity,
            Type                              entityType,
            int                               depth,
            IEnumerable<Filter>               filter)
        {
            // Empty defaults let the three collections at the end be built even without a source
            // entity or activity.
            IEnumerable<ActivityResource> assignedActivityResources = new List<ActivityResource>();
            IEnumerable<object>           availableActivityResources = new List<object>();
            IEnumerable<ActivityResource> selectedActivityResources = new List<ActivityResource>();

            if (sourceEntity != null && sourceEntity.Activity != null)
            {
                // Assumes the activity has a Project; a null Project throws here.
                assignedActivityResources = sourceEntity.Activity.ActivityResources;

                Project project = sourceEntity.Activity.Project;
                resultViewData.ProjectDefaultWorkingTimePerDay = project.DefaultWorkingTimePerDay;

                // The list is typed as object because it mixes project users, groups, resource
                // requests and the project.
                var availableActivityResourceDependantList = new List<object>();
                availableActivityResourceDependantList.AddRange(
                    project.ProjectUsers
                        .Where(pu => pu.IsUserActive()));

                if (sourceEntity != null)
                {
                    // Inactive users appear as candidates only when a resource of this activity
                    // already uses them, so a current assignment can still be shown. An inactive
                    // user with no assignment here is left out.
                    IEnumerable<ProjectUser> inactiveProjectUsers = sourceEntity.Activity.ActivityResources
                        .Where(res => res.ProjectUser != null && !res.ProjectUser.IsUserActive())
                        .Select(res => res.ProjectUser);

                    availableActivityResourceDependantList.AddRange(inactiveProjectUsers);
                }

                availableActivityResourceDependantList.AddRange(project.ProjectGroups);
                availableActivityResourceDependantList.AddRange(project.ResourceRequests);

                // The project itself is appended last as one more selectable candidate.
                availableActivityResourceDependantList.Add(project);

                availableActivityResources = availableActivityResourceDependantList;
            }

            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    GrandChildCounts grandChildCounts = GetGrandChildCounts(session, entityId);
                }
                // Without an activity, ActivityId and ActivityName stay unset; CopyToEntity reads
                // a null ActivityId as "detach".
                if (sourceEntity.Activity != null)
                {
                    resultViewData.ActivityId   = EntityService.GetEntityId(session, sourceEntity.Activity);
                    resultViewData.ActivityName = sourceEntity.Activity.Name;
                }

                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }

            // These run whether or not a source entity exists, so the dialog always gets
            // collections, possibly empty.
            resultViewData.AssignedActivityResources = ViewDataServiceFactory
                .QueryViewDataCollection<ActivityDialogActivityResourceViewData>(
                    session,
                    assignedActivityResources,
                    depth,
                    filter);
            resultViewData.AvailableActivityResources = ViewDataServiceFactory
                .QueryViewDataCollection<AvailableActivityResourceViewData>(
                    session,
                    availableActivityResources,
                    depth,
                    filter);
            resultViewData.SelectedActivityResources = ViewDataServiceFactory
                .QueryViewDataCollection<ActivityDialogActivityResourceViewData>(
                    session,
                    selectedActivityResources,
                    depth,
                    filter);
        }

        protected override void CopyToEntity(RiaSession session, ActivityResource targetEntity, ReplaceActivityResourceDialogData sourceViewData)
        {
            // Null when the resource has no activity, so any non-null ActivityId below counts as
            // different.
            EntityId actualActivityId = targetEntity.Activity == null
                ? null
                : EntityService.GetEntityId(session, targetEntity.Activity);

            // A null ActivityId detaches the resource from its activity.
            if (sourceViewData.ActivityId == null)
            {
                targetEntity.Activity = null;
            }
            else if (!sourceViewData.ActivityId.EqualsIgnoreVersion(actualActivityId))
            {
                // A different activity, compared without version, is loaded and assigned;
                // ActivityName is not applied in this case.
                targetEntity.Activity = EntityService.QueryEntity<Activity>(session, sourceViewData.ActivityId);
            }
            else
            {
                // In this case sourceViewData.ActivityId.EqualsIgnoreVersion(actualActivityId)
                if (actualActivityId == sourceViewData.ActivityId)
                {
                    // We can store the name but only if no one has changed the other attributes as well
                    targetEntity.Activity.Name = sourceViewData.ActivityName;
                    // A rename reaches the activity only when the ids are equal including version.
                    session.SaveOrUpdate(targetEntity.Activity);
                }
                else
                {
                    // The same activity but a different version throws, and nothing is saved, not
                    // even the resource.
                    throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
                }
            }

            // Reached by every branch that does not throw, so the resource is always saved after
            // its activity link changes.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// The parent's type decides how the new resource is linked. Activity is tested first, so a
        /// parent that is both an Activity and an IElement is linked through the Activity property.
        /// </summary>
        protected override ActivityResource CreateEntity(RiaSession session, object parentEntity)
        {
            ActivityResource result = null;
            if (parentEntity is Activity activity)
            {
                result = new ActivityResource();
                result.Activity = activity;
            }
            else if (parentEntity is IElement element)
            {
                result = new ActivityResource();
                element.AddItemToOwnedElements(result);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // The wrapper is unwrapped and the method recurses on the wrapped instance, so
                // nested wrappers are unwrapped one level per call.
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            // Null when the parent matches none of the handled types.
            return result;
        }
    }
}
