using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Commands
{
    /// <summary>
    /// Open stereotype from the workspace.
    /// </summary>
    [CommandPosition(100)]
    [DefaultCommand]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class SystemStereoTypeViewOpenStereoTypeCommand : ViewModelCommand<SystemStereoTypeViewModel>
    {
        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <param name="contextView">The context view.</param>
        public override void Execute(SystemStereoTypeViewModel contextViewModel, object contextView)
        {
            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ViewModel));
            try
            {
                // first check if detail view model is created
                ViewModelFactory.TryGetViewModel(null, new ViewDataId(typeof(StereoTypeDetailViewData), contextViewModel.EntityId), out StereoTypeDetailViewModel stereoTypeDetailViewModel);
                if (stereoTypeDetailViewModel == null)
                {
                    // Does NOT! But query:
                    stereoTypeDetailViewModel = ViewModelService.QueryViewModel<StereoTypeDetailViewModel>(contextViewModel.EntityId);
                    // A freshly queried type is existing data, so saving takes the update path.
                    stereoTypeDetailViewModel.IsNew = false;
                }
                else if (!WpfViewService.PaneService.IsPaneOpened(stereoTypeDetailViewModel, true))
                {
                    // update if not opened:
                    // The date mask can have changed if the user continues to work with a reference date after closing the dialog
                    ViewModelService.RefreshViewModel(stereoTypeDetailViewModel, 0);
                    stereoTypeDetailViewModel.IsNew = false;
                }

                // These flags come from the tree node every time, since the same detail model can
                // be opened from different contexts.
                stereoTypeDetailViewModel.CanAssignHierarchicalQueries = contextViewModel.CanAssignHierarchicalQueries;
                stereoTypeDetailViewModel.HierarchicalQueryExecutionKindContext = contextViewModel.HierarchicalQueryExecutionKindContext;

                WpfViewService.PaneService.OpenFloatingPane(stereoTypeDetailViewModel);
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }
    }
}
