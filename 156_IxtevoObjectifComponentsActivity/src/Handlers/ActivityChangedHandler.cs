/*
 * Sends edits of an activity view model to the project plan service and then refreshes the plan.
 * The public overloads only pick an operation name: the root or non-root variant, with or without
 * scheduling, or the stereotype change. They all funnel into SaveActivityValues. That method finds
 * the plan view model to refresh and sends the activity together with any edited user-defined
 * column view models. It refreshes the activity only if its EntityId is unchanged, then signals
 * that the plan's children changed. Each IActivityView argument is cast to ViewModel, so an
 * argument that is not a ViewModel throws InvalidCastException.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Services;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Handlers
{
    public class ActivityChangedHandler
    {
        private const string ProjectPlanServiceId = "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.ProjectPlanService";

        public void ChangeActivity(IActivityView activityViewModel)
        {
            ChangeActivity(activityViewModel, Enumerable.Empty<GridColumnViewModel>());
        }

        public void ChangeActivity(IActivityView activityViewModel, IEnumerable<GridColumnViewModel> editedUserDefinedColumns)
        {
            // A ProjectRootViewModel gets the root variant of the operation name; every other
            // activity gets the plain one.
            SaveActivityValues((ViewModel)activityViewModel, ProjectPlanServiceId, activityViewModel is ProjectRootViewModel ? "ChangeRootActivity" : "ChangeActivity", editedUserDefinedColumns);
        }

        public void ChangeActivityStereoType(IActivityView activityViewModel)
        {
            SaveActivityValues((ViewModel)activityViewModel, ProjectPlanServiceId, "ChangeActivityStereoType", Enumerable.Empty<GridColumnViewModel>());
        }

        public void ChangeActivityAndSchedule(IActivityView activityViewModel)
        {
            ChangeActivityAndSchedule(activityViewModel, Enumerable.Empty<GridColumnViewModel>());
        }

        public void ChangeActivityAndSchedule(IActivityView activityViewModel, IEnumerable<GridColumnViewModel> editedUserDefinedColumns)
        {
            SaveActivityValues((ViewModel)activityViewModel, ProjectPlanServiceId, activityViewModel is ProjectRootViewModel ? "ChangeRootActivityAndSchedule" : "ChangeActivityAndSchedule", editedUserDefinedColumns);
        }

        private void SaveActivityValues(ViewModel activityViewModel, string modelServiceId, string operationId, IEnumerable<GridColumnViewModel> editedUserDefinedColumns)
        {
            // The null check comes before the operation, so a missing plan throws before anything
            // is sent to the service.
            var projectPlanViewModelToRefresh = ProjectPlanViewModelUtil.GetProjectPlanViewModelToRefresh(activityViewModel, out var refreshOnlyChanged);
            if (projectPlanViewModelToRefresh == null)
            {
                throw new System.NullReferenceException();
            }

            // The id is captured before the operation so it can be compared with the view model's
            // id afterwards.
            var entityId = activityViewModel.EntityId;
            // The activity is always the first parameter, followed by the edited columns in the
            // order given; a null column sequence adds nothing.
            var parameters = new List<ViewModel>();
            parameters.Add(activityViewModel);
            if (editedUserDefinedColumns != null)
            {
                parameters.AddRange(editedUserDefinedColumns);
            }

            // When the whole plan must be refreshed, it is passed for re-query; when only changed
            // items are refreshed, null is passed instead.
            var additionalViewModelsForQuery = refreshOnlyChanged ? null : new List<ViewModel> { projectPlanViewModelToRefresh };
            ViewModelService.ExecuteOperation(modelServiceId, operationId, activityViewModel, parameters, additionalViewModelsForQuery);

            // If the operation leaves a different EntityId on the view model, this extra refresh
            // is skipped.
            if (entityId == activityViewModel.EntityId)
            {
                ViewModelService.RefreshViewModel(activityViewModel);
            }

            // The plan's children are notified last, after the operation and any refresh have
            // finished.
            ProjectPlanViewModelUtil.InvokeProjectPlanChildViewModelsChanged(projectPlanViewModelToRefresh);
        }
    }
}
