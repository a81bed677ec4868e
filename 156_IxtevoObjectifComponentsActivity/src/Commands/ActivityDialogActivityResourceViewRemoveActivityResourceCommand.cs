/*
 * Removes one resource row from an activity dialog's resource list. When the list becomes empty,
 * it refills the list with a row copied from the first available resource that has a project id,
 * and the new row keeps the removed row's planned working time and unit.
 * CommandIsUpdatingResources is raised before the last removal and cleared after the refill. The
 * activity dialog is then told that its resources changed, and the topmost form is notified of an
 * "ActivityResources" data change.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    [CommandPosition(1500)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    [IsSessionContextIndependent]
    public class ActivityDialogActivityResourceViewRemoveActivityResourceCommand : ViewModelCommand<ActivityDialogActivityResourceViewModel>
    {
        public override void Execute(
          ActivityDialogActivityResourceViewModel contextViewModel,
          object contextView)
        {
            // Exits without doing anything when the row is not hosted in a resources view model.
            if (!(contextViewModel.ParentViewModel is ActivityDialogActivityResourcesViewModel parentViewModel))
                return;
            // The flag is set only when the list is about to become empty. With three rows,
            // removing one leaves the flag untouched.
            if (parentViewModel.ActivityResources.Count == 1)
                parentViewModel.CommandIsUpdatingResources = true;
            parentViewModel.RemoveItemFromActivityResources(contextViewModel);
            if (parentViewModel.ActivityResources.Count == 0)
            {
                // Picks the first available resource whose ProjectId is non-null. If there is
                // none, the list stays empty, but the flag is still reset below.
                AvailableActivityResourceViewModel activityResourceViewModel = Enumerable.FirstOrDefault<AvailableActivityResourceViewModel>(parentViewModel.AvailableActivityResources, (AvailableActivityResourceViewModel resource) => resource.ProjectId != null);
                bool flag = activityResourceViewModel is null;
                if (!flag)
                {
                    // The new row is created with true as its argument. For example, removing a
                    // row planned at 16 in some unit gives a replacement row with the same 16 and
                    // the same unit.
                    ActivityDialogActivityResourceViewModel withOverrideIsResourcePool = parentViewModel.CreateItemInActivityResources(true);
                    withOverrideIsResourcePool.Name = activityResourceViewModel.Name;
                    withOverrideIsResourcePool.ProjectId = activityResourceViewModel.ProjectId;
                    withOverrideIsResourcePool.PlannedWorkingTimeUnit = contextViewModel.PlannedWorkingTimeUnit;
                    withOverrideIsResourcePool.PlannedWorkingTime = contextViewModel.PlannedWorkingTime;
                }
                parentViewModel.CommandIsUpdatingResources = false;
                if (parentViewModel.ParentViewModel is ActivityDialogModel parentViewModel1)
                    parentViewModel1.ResourcesChanged();
            }
            // The form notification runs on every removal, not only when the list empties.
            if (!(parentViewModel.TopMostViewModel is FormDialogModel topMostViewModel))
                return;
            topMostViewModel.DataPropertyChanged("ActivityResources", null, null);
        }
    }
}
