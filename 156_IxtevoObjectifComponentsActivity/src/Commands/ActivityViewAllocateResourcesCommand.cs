using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    /// <summary>
    /// Command for the 'activity' view for the operation 'AllocateResources'.
    /// This command allows the end - user to trigger model changes and asks for required additonal data to pass to the backend calculation.
    /// The stereotype specific Resource Allocation Dialog is queried for this. 
    /// </summary>

    [CommandPosition(3700)]
    [CommandRequiredAccessRight(Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.All)]
    public class ActivityViewAllocateResourcesCommand : ExecuteWithDialogCmd<ActivityViewModel, ActivityResourceAllocationDialogModel>
    {
        #region Overrides

        /// <summary>
        /// Returns the id of the activity scheduler service.
        /// </summary>
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.ActivitySchedulerService";

        /// <summary>
        /// Returns the id of the operation 'ChangeActivityResources'.
        /// </summary>
        protected override string OperationId => "ChangeActivityResources";

        /// <summary>
        /// Returns  a new list of view models containing the ActivityViewModel.
        /// </summary>
        /// <param name="contextViewModel"></param>
        /// <param name="inputViewModel"></param>
        /// <returns></returns>
        protected override List<ViewModel> GetViewModelsToRefresh(ActivityViewModel contextViewModel, ActivityResourceAllocationDialogModel inputViewModel)
        {
            // Only the activity view itself is refreshed through this override; Execute builds its
            // own refresh list.
            return new List<ViewModel> { contextViewModel };
        }

        /// <summary>
        /// Returns the base setting for asynchronous execution.
        /// </summary>
        /// <param name="contextViewModel"></param>
        /// <param name="inputViewModel"></param>
        protected override bool GetExecuteAsync(ActivityViewModel contextViewModel, ActivityResourceAllocationDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        /// <summary>
        /// If the current activity can contain a project or the current activity is contained in a project.
        /// Retrieves the ViewModel to refresh, which is either the ProjectPlanViewModel or the CompositeActivityViewModel of the current activity.
        /// The AllocateResourcesdialog will be shown, and resources will be added, removed, modified  or replaced on  the   current activity.
        /// </summary>
        public override void Execute(ActivityViewModel contextViewModel, object contextView)
        {

            bool isProjectRefreshService;
            // The out flag reports whether the plan is refreshed by a project refresh service; in
            // that case it is left out of the operation's refresh list.
            ViewModel projectPlanViewModelToRefresh = ProjectPlanViewModelUtil.GetProjectPlanViewModelToRefresh(contextViewModel, out isProjectRefreshService);
            var viewModelsToRefresh = new List<ViewModel>();
            if (projectPlanViewModelToRefresh != null && !isProjectRefreshService)
            {
                viewModelsToRefresh.Add(projectPlanViewModelToRefresh);
            }

            // The dialog model is built and queried fresh on every run, keyed by the activity and
            // its owner.
            var inputViewModel = new ActivityResourceAllocationDialogModel();
            inputViewModel.Init(contextViewModel.EntityId, contextViewModel.OwnerEntityId);
            ViewModelService.QueryViewModel(inputViewModel, DialogModelQueryDepth);
            // Cancelling the dialog leaves the model and the project plan unchanged.
            if (ViewModelService.ViewService.ShowDialog(inputViewModel, contextView))
            {
                // The dialog instance is removed from the factory before the operation, so the
                // refresh does not reuse this dialog model.
                ViewModelFactory.RemoveViewModelInstanceFromFactory(inputViewModel);
                ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, inputViewModel, viewModelsToRefresh);
                // Plan children are notified after the operation, even when the plan was not in
                // the refresh list; a null plan is passed on as it is.
                ProjectPlanViewModelUtil.InvokeProjectPlanChildViewModelsChanged(projectPlanViewModelToRefresh);
            }
        }

        /// Invokes CanExecute.
        public override bool CanExecute(ActivityViewModel contextViewModel)
        {
            // Revision entities are read-only snapshots, so resource allocation is offered only
            // for current activities.
            return base.CanExecute(contextViewModel) && contextViewModel != null
                && (!(contextViewModel.EntityId is Ixtevo.RiaFramework.RiaViewData.RevisionEntityId));
        }

        #endregion
    }
}
