/*
 * Applies a replacement chosen in a replace-resource dialog to a target list of activity
 * resources, and provides the identity checks used to compare candidates with assigned resources.
 * Both public overloads return early when no proposal is checked. Otherwise they hand off to one
 * shared routine that either rewrites the resource being replaced in place, or merges the checked
 * proposals into the target and then shrinks or removes that resource. The target can be an
 * activity's resources view model or another replace dialog model. Three private helpers pick the
 * matching collection, create call or remove call by runtime type. Resources are matched by
 * project group, project user, resource request and project ids taken together.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    internal static class ActivityResourceViewModelUtil
    {
        /// <summary>
        /// Variant for an activity's resources view model; after the merge it sends a change notice
        /// to the enclosing dialog. CommandIsUpdatingResources is true only while the merge call
        /// runs and is reset right after it. With no checked proposal, nothing is changed and no
        /// notice is sent.
        /// </summary>
        internal static void UpdateActivityResourcesAfterReplace(ReplaceActivityResourceDialogModel dialogModel, ActivityDialogActivityResourcesViewModel activityDialogActivityResourcesViewModel)
        {
            if (dialogModel.SelectedActivityResources.Where(resource => resource.IsSelected).Count() == 0)
            {
                return;
            }

            activityDialogActivityResourcesViewModel.CommandIsUpdatingResources = true;
            UpdateAssignedActivityResources(dialogModel, activityDialogActivityResourcesViewModel);
            activityDialogActivityResourcesViewModel.CommandIsUpdatingResources = false;

            // The notice goes to the direct parent when it is an ActivityDialogModel. Otherwise it
            // goes to the top-most view model when that is a FormDialogModel, reported as a change
            // of the ActivityResources property with null old and new values. If neither applies,
            // no notice is sent.
            ActivityDialogModel activityDialogModel = activityDialogActivityResourcesViewModel.ParentViewModel as ActivityDialogModel;
            if (activityDialogModel != null)
            {
                activityDialogModel.ResourcesChanged();
            }
            else
            {
                FormDialogModel formDialogModel = activityDialogActivityResourcesViewModel.TopMostViewModel as FormDialogModel;
                if(formDialogModel != null)
                {
                    formDialogModel.DataPropertyChanged(nameof(ActivityDialogModel.ActivityResources), null, null);
                }
            }
        }

        /// <summary>
        /// Variant whose target is the assigned list of another replace dialog model; it neither
        /// toggles an updating flag nor sends a notice after the merge.
        /// </summary>
        internal static void UpdateActivityResourcesAfterReplace(ReplaceActivityResourceDialogModel dialogModel, ReplaceActivityResourceDialogModel dialogModelWithResultActivityResources)
        {
            if (dialogModel.SelectedActivityResources.Where(resource => resource.IsSelected).Count() == 0)
            {
                return;
            }

            UpdateAssignedActivityResources(dialogModel, dialogModelWithResultActivityResources);
        }

        /// <summary>
        /// Both branches read ActivityResourceToReplace from the dialog. selectedResources is a
        /// deferred query, so each Count and First call filters the proposals by IsSelected again.
        /// </summary>
        static void UpdateAssignedActivityResources(ReplaceActivityResourceDialogModel replaceDialogModel, ViewModel dialogModelWithResultActivityResources)
        {
            ActivityDialogActivityResourceViewModel resourceToReplace = replaceDialogModel.ActivityResourceToReplace;
            IEnumerable<ActivityDialogActivityResourceViewModel> selectedResources = replaceDialogModel.SelectedActivityResources
                .Where(resource => resource.IsSelected);
            if (selectedResources.Count() > 0)
            {
                // The in-place swap applies only when exactly one proposal is checked, its planned
                // time equals that of the resource being replaced, and the target holds no
                // resource with the same four ids. The replaced item keeps its planned time and
                // unit and only takes on the new ids, pattern flag and name. For example,
                // replacing a 480 resource with one checked 480 proposal just relabels it.
                if (((selectedResources.Count() == 1)
                     && selectedResources.First().PlannedWorkingTime == resourceToReplace.PlannedWorkingTime
                     && GetAssignedResource(dialogModelWithResultActivityResources, selectedResources.First()) == null))
                {
                    ActivityDialogActivityResourceViewModel selectedResource = selectedResources.First();
                    resourceToReplace.ProjectGroupId = selectedResource.ProjectGroupId;
                    resourceToReplace.ProjectUserId = selectedResource.ProjectUserId;
                    resourceToReplace.ResourceRequestId = selectedResource.ResourceRequestId;
                    resourceToReplace.ProjectId = selectedResource.ProjectId;
                    resourceToReplace.IsPatternResource = selectedResource.IsPatternResource;
                    resourceToReplace.Name = selectedResource.Name;
                }
                else
                {
                    // Merge path: each checked proposal is either added to the target as a new
                    // entry, or its time is added onto an existing target entry with the same four
                    // ids. totalPlanned sums every checked proposal's time in both cases, and unit
                    // values are not converted.
                    long totalPlanned = 0;
                    foreach (ActivityDialogActivityResourceViewModel resource in selectedResources)
                    {
                        ActivityDialogActivityResourceViewModel assignedResource = null;
                        assignedResource = GetAssignedResource(dialogModelWithResultActivityResources, resource);
                        totalPlanned += resource.PlannedWorkingTime;
                        if (assignedResource == null)
                        {
                            // New target entries are created with local initialization and copy
                            // the time, unit, the four ids, pattern flag and name from the
                            // proposal.
                            assignedResource = CreateActivityResource(dialogModelWithResultActivityResources);
                            assignedResource.PlannedWorkingTime = resource.PlannedWorkingTime;
                            assignedResource.PlannedWorkingTimeUnit = resource.PlannedWorkingTimeUnit;
                            assignedResource.ProjectGroupId = resource.ProjectGroupId;
                            assignedResource.ProjectUserId = resource.ProjectUserId;
                            assignedResource.ResourceRequestId = resource.ResourceRequestId;
                            assignedResource.ProjectId = resource.ProjectId;
                            assignedResource.IsPatternResource = resource.IsPatternResource;
                            assignedResource.Name = resource.Name;
                        }
                        else
                        {
                            assignedResource.PlannedWorkingTime += resource.PlannedWorkingTime;
                        }
                    }

                    // Example: replacing 480 with checked proposals of 120 and 240 gives 360, so
                    // the replaced resource stays with 120. Proposals of 300 and 240 give 540, so
                    // it is removed from the target.
                    if (totalPlanned >= resourceToReplace.PlannedWorkingTime)
                    { 
                        RemoveActivityResource(dialogModelWithResultActivityResources, resourceToReplace);
                    }
                    else
                    {
                        resourceToReplace.PlannedWorkingTime = resourceToReplace.PlannedWorkingTime - totalPlanned;
                    }
                }
            }
        }

        /// <summary>
        /// Linear scan over the assigned list; an empty list returns false.
        /// </summary>
        internal static bool IsResourceAssigned(IEnumerable<ActivityDialogActivityResourceViewModel> assignedResources, AvailableActivityResourceViewModel availableActivityResource)
        {
            foreach (ActivityDialogActivityResourceViewModel assignedResource in assignedResources)
            {
                if (IsSameActivityResource(availableActivityResource, assignedResource))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Equality uses only the four ids compared with ==; name, pattern flag and working times
        /// are ignored.
        /// </summary>
        internal static bool IsSameActivityResource(AvailableActivityResourceViewModel availableActivityResource, ActivityDialogActivityResourceViewModel dialogActivityResource)
        {
            if (availableActivityResource.ProjectGroupId == dialogActivityResource.ProjectGroupId 
                && availableActivityResource.ProjectUserId == dialogActivityResource.ProjectUserId
                && availableActivityResource.ResourceRequestId == dialogActivityResource.ResourceRequestId
                && availableActivityResource.ProjectId == dialogActivityResource.ProjectId)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the first target entry that matches the four ids, or null when none does.
        /// </summary>
        private static ActivityDialogActivityResourceViewModel GetAssignedResource(ViewModel dialogModel, ActivityDialogActivityResourceViewModel resource)
        {
            foreach (var assignedResource in GetAssignedActivityResources(dialogModel))
            {
                if (assignedResource.ProjectGroupId == resource.ProjectGroupId
                && assignedResource.ProjectUserId == resource.ProjectUserId
                && assignedResource.ResourceRequestId == resource.ResourceRequestId
                && assignedResource.ProjectId == resource.ProjectId)
                {
                    return assignedResource;
                }
            }

            return null;
        }
        /// <summary>
        /// A replace dialog model is tested first; any other type than the two handled ones throws
        /// ArgumentException. CreateActivityResource and RemoveActivityResource dispatch the same
        /// way.
        /// </summary>
        private static IEnumerable<ActivityDialogActivityResourceViewModel> GetAssignedActivityResources(ViewModel dialogModel)
        {
            ReplaceActivityResourceDialogModel replaceDialogModel = dialogModel as ReplaceActivityResourceDialogModel;
            if (replaceDialogModel != null)
            {
                return replaceDialogModel.AssignedActivityResources;
            }

            ActivityDialogActivityResourcesViewModel addDialogModel = dialogModel as ActivityDialogActivityResourcesViewModel;
            if (addDialogModel != null)
            {
                return addDialogModel.ActivityResources;
            }

            throw new System.ArgumentException("dialogModel has invalid Type");
        }

        /// <summary>
        /// For a replace dialog model, the new item has already been added to its assigned list
        /// when it is returned, so the caller only fills in its values.
        /// </summary>
        private static ActivityDialogActivityResourceViewModel CreateActivityResource(ViewModel dialogModel)
        {
            ReplaceActivityResourceDialogModel replaceDialogModel = dialogModel as ReplaceActivityResourceDialogModel;
            if (replaceDialogModel != null)
            {
                return replaceDialogModel.CreateItemInAssignedActivityResources(true);
            }

            ActivityDialogActivityResourcesViewModel addDialogModel = dialogModel as ActivityDialogActivityResourcesViewModel;
            if (addDialogModel != null)
            {
                return addDialogModel.CreateItemInActivityResources(true);
            }

            throw new System.ArgumentException("dialogModel has invalid Type");
        }

        private static void RemoveActivityResource(ViewModel dialogModel, ActivityDialogActivityResourceViewModel resource)
        {
            ReplaceActivityResourceDialogModel replaceDialogModel = dialogModel as ReplaceActivityResourceDialogModel;
            if (replaceDialogModel != null)
            {
                replaceDialogModel.RemoveItemFromAssignedActivityResources(resource);
                return;
            }

            ActivityDialogActivityResourcesViewModel addDialogModel = dialogModel as ActivityDialogActivityResourcesViewModel;
            if (addDialogModel != null)
            {
                addDialogModel.RemoveItemFromActivityResources(resource);
                return;
            }

            throw new System.ArgumentException("dialogModel has invalid Type");
        }
    }
}
