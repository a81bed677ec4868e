/*
 * Forwards a duration edit to the ChangeActivityDuration operation of the activity scheduler
 * service, then notifies the project plan's children. The public method casts to ViewModel and
 * always returns true, so a failure can only surface as an exception from the service call. No
 * null check is made on the plan to refresh.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Services;
using Ixtevo.RiaFramework.RiaViewModel;
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Handlers
{
    public class ActivityDurationChangedHandler
    {
        public bool ChangeActivityDuration(IActivityView activityViewModel)
        {
            return ChangeActivityDuration((ViewModel)activityViewModel);
        }

        private bool ChangeActivityDuration(ViewModel activityViewModel)
        {
            ScheduleActivity(activityViewModel);
            return true;
        }

        private void ScheduleActivity(ViewModel activityViewModel)
        {
            var projectPlanViewModelToRefresh = ProjectPlanViewModelUtil.GetProjectPlanViewModelToRefresh(activityViewModel, out var refreshOnlyChanged);
            var parameters = new List<ViewModel>();
            // The activity is both the context and the single parameter; the empty list takes the
            // slot where other handlers pass the plan to re-query.
            ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.ActivitySchedulerService", "ChangeActivityDuration", activityViewModel, activityViewModel, parameters);
            ProjectPlanViewModelUtil.InvokeProjectPlanChildViewModelsChanged(projectPlanViewModelToRefresh);
        }
    }
}
