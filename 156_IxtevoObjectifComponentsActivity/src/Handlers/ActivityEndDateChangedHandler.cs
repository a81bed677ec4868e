/*
 * Forwards an end-date edit to the ChangeActivityEndDate operation of the activity scheduler
 * service. It first looks up the project plan to refresh and throws if there is none, so nothing
 * is sent without a plan to notify. Afterwards the plan's children are notified, and the method
 * always returns true.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Services;
using Ixtevo.RiaFramework.RiaViewModel;
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Handlers
{
    public class ActivityEndDateChangedHandler
    {
        public bool ChangeActivityEndDate(IActivityView activityViewModel)
        {
            return ChangeActivityEndDate((ViewModel)activityViewModel);
        }

        private bool ChangeActivityEndDate(ViewModel activityViewModel)
        {
            var projectPlanViewModelToRefresh = ProjectPlanViewModelUtil.GetProjectPlanViewModelToRefresh(activityViewModel, out var refreshOnlyChanged);
            if (projectPlanViewModelToRefresh == null)
            {
                throw new System.NullReferenceException();
            }

            var parameters = new List<ViewModel>();
            // The activity is passed as both context and parameter, with an empty list where the
            // plan to re-query would go.
            ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.ActivitySchedulerService", "ChangeActivityEndDate", activityViewModel, activityViewModel, parameters);
            // There is no path that returns false; errors propagate as exceptions instead.
            var modified = true;
            ProjectPlanViewModelUtil.InvokeProjectPlanChildViewModelsChanged(projectPlanViewModelToRefresh);
            return modified;
        }
    }
}
