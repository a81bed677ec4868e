/*
 * Adds an activity from an activity difference view by running the project plan service's
 * "AddActivity" operation on the view's current activity. The command is offered only while that
 * activity exists and is editable. Execute checks this again, finds the project plan view model
 * that needs refreshing, runs the operation, and then raises the plan's child-changed
 * notification.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    [CommandPosition(600)]
    [CommandRequiredAccessRight(AccessKind.Create)]
    public class ActivityDifferenceViewAddActivityCommand : ExecuteCmd<ActivityDifferenceViewModel>
    {
        public override bool CanExecute(ActivityDifferenceViewModel contextViewModel)
        {
            return (contextViewModel is not null) && contextViewModel.CurrentActivity is not null && contextViewModel.CurrentActivity.IsEditable;
        }

        public override void Execute(ActivityDifferenceViewModel contextViewModel, object contextView)
        {
            var currentActivity = contextViewModel.CurrentActivity;

            if (currentActivity is null || !currentActivity.IsEditable)
            {
                return;
            }

            var viewModelsToRefresh = new List<ViewModel>();

            // A missing project plan is treated as an error and throws NullReferenceException. A
            // root plan is not added to the refresh list.
            var projectPlanViewModel = ProjectPlanViewModelUtil.GetProjectPlanViewModelToRefresh(contextViewModel, out var isRootViewModel);
            if (projectPlanViewModel is null)
            {
                throw new System.NullReferenceException();
            }
            if (!isRootViewModel)
            {
                viewModelsToRefresh.Add(projectPlanViewModel);
            }

            // The current activity is passed as both operation arguments, together with the list
            // built above.
            ViewModelService.ExecuteOperation(ModelServiceId, OperationId, currentActivity, currentActivity, viewModelsToRefresh);
            // Runs after the operation, so listeners of the plan see the added activity.
            ProjectPlanViewModelUtil.InvokeProjectPlanChildViewModelsChanged(projectPlanViewModel);
        }

        protected override string ModelServiceId => "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.ProjectPlanService";

        protected override string OperationId => "AddActivity";

        /// <summary>
        /// Returns a list holding only the context view model. Execute does not call this; it
        /// passes its own list to ExecuteOperation.
        /// </summary>
        protected override List<ViewModel> GetViewModelsToRefresh(ActivityDifferenceViewModel contextViewModel)
        {
            return new List<ViewModel> { contextViewModel };
        }

        protected override bool GetExecuteAsync(ActivityDifferenceViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }
    }
}
