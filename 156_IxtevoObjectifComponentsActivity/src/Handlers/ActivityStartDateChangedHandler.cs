/*
 * Forwards a start-date edit to the ChangeActivityStartDate operation of the activity scheduler
 * service. It first resolves the project plan to refresh and throws if none is found, so the
 * operation never runs without a plan to notify. It then notifies the plan's children and always
 * reports the activity as modified.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Services;
using Ixtevo.RiaFramework.RiaViewModel;
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Handlers
{
    public class ActivityStartDateChangedHandler
    {
        public bool ChangeActivityStartDate(IActivityView activityViewModel)
        {
            return ChangeActivityStartDate((ViewModel)activityViewModel);
        }

        private bool ChangeActivityStartDate(ViewModel activityViewModel)
        {
            var projectPlanViewModelToRefresh = ProjectPlanViewModelUtil.GetProjectPlanViewModelToRefresh(activityViewModel, out var refreshOnlyChanged);
            if (projectPlanViewModelToRefresh == null)
            {
                throw new System.NullReferenceException();
            }

            var parameters = new List<ViewModel>();
            // The activity serves as both context and parameter; the empty list fills the position
            // where other handlers pass the plan to re-query.
            ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.ActivitySchedulerService", "ChangeActivityStartDate", activityViewModel, activityViewModel, parameters);
            var modified = true;
            ProjectPlanViewModelUtil.InvokeProjectPlanChildViewModelsChanged(projectPlanViewModelToRefresh);
            return modified;
        }
    }
}
