/*
 * Handles the preview left-mouse-button-up semantic event. When the event parameters carry a
 * changed activity, its date change goes to ActivityDateChangedHandler and base handling then
 * continues. Any exception is recorded with ErrorProvider. The activity, if known, is refreshed
 * and the project plan's children are notified, and the handler reports Unhandled.
 */
using System;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Handlers
{
    public class ActivityDateChangedStateMachine : BaseSemanticStateMachine
    {
        [SemanticEventHandler(new SemanticEvents[] { SemanticEvents.PreviewMouseLeftButtonUp })]
        public override HandlerResponse PreviewLeftButtonUp(BaseSemanticEventParams semanticEventParams)
        {
            // This is declared outside the try so the catch block knows which activity to restore;
            // it stays null if the parameters were of another type.
            ActivityViewModel changedActivityViewModel = null;
            try
            {
                var eventParams = semanticEventParams as PreviewLeftButtonUpEventParams;
                if (eventParams != null)
                {
                    changedActivityViewModel = eventParams.ChangedActivityViewModel;
                    if (changedActivityViewModel != null)
                    {
                        ActivityDateChangedHandler.ChangeActivityDate(changedActivityViewModel);
                    }
                }

                // Base handling runs only after the date change succeeds; an exception skips it
                // and returns Unhandled instead.
                return base.PreviewLeftButtonUp(semanticEventParams);
            }
            catch (Exception e)
            {
                ErrorProvider.Instance.AddError(e);
                if (changedActivityViewModel != null)
                {
                    // Refresh in case memberupdate failed.
                    ViewModelService.RefreshViewModel(changedActivityViewModel, 0, false);
                    // After the rollback refresh, the plan's children are notified so that the
                    // plan shows the restored values.
                    var projectPlanViewModelToRefresh = ProjectPlanViewModelUtil.GetProjectPlanViewModelToRefresh(changedActivityViewModel, out var refreshOnlyChanged);
                    ProjectPlanViewModelUtil.InvokeProjectPlanChildViewModelsChanged(projectPlanViewModelToRefresh);
                }

                return HandlerResponse.Unhandled;
            }
        }

        private void CopyDates(ActivityViewModel copyFromActivityViewModel, ActivityViewModel copyToActivityViewModel)
        {
            copyToActivityViewModel.StartDate = copyFromActivityViewModel.StartDate;
            copyToActivityViewModel.EndDate = copyFromActivityViewModel.EndDate;
        }

        /// <summary>
        /// These are the event parameters this machine expects, carrying the activity whose dates
        /// were changed and a root view model.
        /// </summary>
        public class PreviewLeftButtonUpEventParams : BaseSemanticEventParams
        {
            public ActivityViewModel ChangedActivityViewModel { get; set; }

            public ViewModel RootViewModel { get; set; }
        }
    }
}
