/*
 * Shows a predecessor link's properties in a ControlFlowViewModel dialog and then runs the project
 * plan service's "RefreshControlFlow" operation. The dialog is read-only when the user lacks write
 * access. The command is not offered for revision entities. GetViewModelsToRefresh stores the
 * project plan view model in a field, and Execute later uses it to raise the plan's child-changed
 * notification.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    /// <summary>
    /// Shows the properties of a <see cref="PredecessorViewModel"/> 
    /// in a dialog with a <see cref="ControlFlowViewModel"/>.
    /// </summary> 
    [CommandPosition(800)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    [IsSessionContextIndependent]
    public class PredecessorViewShowPropertiesCommand : ExecuteWithDialogCmd<PredecessorViewModel, ControlFlowViewModel>
    {
        /// <summary>
        /// Written only by GetViewModelsToRefresh and read by Execute after base.Execute. It is
        /// null until the first refresh list is built.
        /// </summary>
        private ViewModel _projectPlanViewModel;

        protected override string ModelServiceId => "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.ProjectPlanService";

        protected override string OperationId => "RefreshControlFlow";

        public override bool CanExecute(PredecessorViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel) && contextViewModel != null && contextViewModel.EntityId is not RevisionEntityId;
        }

        public override ControlFlowViewModel QueryDialog(PredecessorViewModel contextViewModel)
        {
            // The dialog model is loaded for the predecessor's own entity id, to the depth that
            // DialogModelQueryDepth gives.
            var dialogModel = ViewModelService.QueryViewModel<ControlFlowViewModel>(contextViewModel.EntityId, DialogModelQueryDepth);
            // Without write access the dialog opens read-only.
            dialogModel.IsReadOnly = !dialogModel.HasWriteAccessKind;
            return dialogModel;
        }

        protected override List<ViewModel> GetViewModelsToRefresh(PredecessorViewModel contextViewModel, ControlFlowViewModel inputViewModel)
        {
            var viewModelsToRefresh = new List<ViewModel>();

            // Throws NullReferenceException when no plan is found. A root plan is stored in the
            // field but not returned for refresh.
            _projectPlanViewModel = ProjectPlanViewModelUtil.GetProjectPlanViewModelToRefresh(contextViewModel, out var isRootViewModel);
            if (_projectPlanViewModel is null)
            {
                throw new System.NullReferenceException();
            }

            if (!isRootViewModel)
            {
                viewModelsToRefresh.Add(_projectPlanViewModel);
            }

            return viewModelsToRefresh;
        }

        public override ViewModel Execute(PredecessorViewModel contextViewModel, ControlFlowViewModel dialogModel, bool executeAsync)
        {
            // Passes false for executeAsync, whatever the caller asked for, and always returns
            // null.
            base.Execute(contextViewModel, dialogModel, false);
            ProjectPlanViewModelUtil.InvokeProjectPlanChildViewModelsChanged(_projectPlanViewModel);
            return null;
        }
    }
}
