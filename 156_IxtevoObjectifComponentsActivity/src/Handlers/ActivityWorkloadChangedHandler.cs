/*
 * Forwards a workload edit to the ChangeActivityWorkload operation of the activity scheduler
 * service. The project plan to refresh is resolved first, and a missing plan throws before the
 * operation runs. Afterwards the plan's children are notified, and the public method always
 * returns true.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Services;
using Ixtevo.RiaFramework.RiaViewModel;
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Handlers
{
    public class ActivityWorkloadChangedHandler
    {
        public bool ChangeActivityWorkload(IActivityView activityViewModel)
        {
            ScheduleActivity((ViewModel)activityViewModel);
            return true;
        }

        private void ScheduleActivity(ViewModel activityViewModel)
        {
            var projectPlanViewModelToRefresh = ProjectPlanViewModelUtil.GetProjectPlanViewModelToRefresh(activityViewModel, out var refreshOnlyChanged);
            if (projectPlanViewModelToRefresh == null)
            {
                throw new System.NullReferenceException();
            }

            var parameters = new List<ViewModel>();
            // The activity is both context and parameter, with an empty list where the plan to
            // re-query would go.
            ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.ActivitySchedulerService", "ChangeActivityWorkload", activityViewModel, activityViewModel, parameters);
            ProjectPlanViewModelUtil.InvokeProjectPlanChildViewModelsChanged(projectPlanViewModelToRefresh);
        }
    }
}
