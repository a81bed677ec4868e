/*
 * Sends the dates of a changed activity to the project plan service's "ChangeActivityDates"
 * operation. It also refreshes the enclosing project plan when that plan is not the root, and
 * afterwards raises the plan's child-changed notification.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Services;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Handlers
{
    public static class ActivityDateChangedHandler
    {
        public static void ChangeActivityDate(IActivityView viewModel)
        {
            // The argument must be a ViewModel. Otherwise viewModelBase is null and reading
            // IsDirty throws. An activity that is not dirty is left untouched.
            var viewModelBase = viewModel as ViewModel;
            if (!viewModelBase.IsDirty)
            {
                return;
            }

            var projectPlanViewModel = ProjectPlanViewModelUtil.GetProjectPlanViewModelToRefresh(viewModelBase, out var isRootViewModel);

            var activitiesToRefresh = new List<ViewModel>();

            // Unlike the commands, a missing plan does not throw here; only the extra refresh is
            // skipped.
            if (projectPlanViewModel is not null && !isRootViewModel)
            {
                activitiesToRefresh.Add(projectPlanViewModel);
            }
            var currentVersion = viewModelBase.Version;
            ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.ProjectPlanService", "ChangeActivityDates", viewModelBase, viewModelBase, activitiesToRefresh);

            // restore current activity Version to prevent ConcurrencyException when executing other modelservice operations (e.g. PlannedStartCommand). 
            if (viewModelBase.Version == currentVersion)
            {
                ViewModelService.RefreshViewModel(viewModelBase);
            }

            ProjectPlanViewModelUtil.InvokeProjectPlanChildViewModelsChanged(projectPlanViewModel);
        }
    }
}
