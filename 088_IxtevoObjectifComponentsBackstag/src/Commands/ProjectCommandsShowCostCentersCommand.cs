/*
 * Opens the cost centers list as a document pane from a project's command set, for administrators
 * only. QueryViewModelToProceed shows a wait cursor and reuses a cost centers view model that is
 * already open in a pane. Otherwise it runs the cost center service's query operation and caches
 * the new result. ShowViewToProceed makes the workspace visible and opens the view model in the
 * document content host. CanExecute and IsVisible share the administrator check, so the command is
 * hidden both for non-administrators and when no user is active.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    [CommandPosition(700)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.Project")]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class ProjectCommandsShowCostCentersCommand : GenericExecuteAndProceedCmd<CostCentersViewModel>, IGenericConfigurableCommand
    {
        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.CostCenterService"; }
        }

        protected override string OperationId
        {
            get { return "QueryCostCenters"; }
        }

        protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel)
        {
            return new List<ViewModel> { contextViewModel };
        }

        protected override bool GetExecuteAsync(ViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {            
            base.Execute(contextViewModel, contextView);
        }

        public override bool CanExecute(ViewModel contextViewModel)
        {
            // The null check comes first, so with no active user the command is unavailable rather
            // than throwing.
            return ApplicationService.ActiveDatabaseUser != null && ApplicationService.ActiveDatabaseUser.IsAdministrator;
        }

        public override bool IsVisible(ViewModel contextViewModel)
        {
            return CanExecute(contextViewModel);
        }

        public override bool IsAdministrativeCommand => true;

        protected override void ShowViewToProceed(CostCentersViewModel viewModelToProceed)
        {
            ApplicationService.WorkspaceIsVisible = true;
            WpfViewService.PaneService.OpenInDocumentContentHost(viewModelToProceed, activateDiagramAfterOpening: true);
        }

        public override CostCentersViewModel QueryViewModelToProceed(ViewModel contextViewModel)
        {
            try
            {
                // The wait cursor is strongly overridden, tied to the system menu view model type,
                // until the finally block resets it.
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(SystemMenuViewModel));

                // An open pane takes priority: if a cost centers pane exists, the first one found
                // is returned and no service call is made.
                var costCentersViewModel = WpfViewService.PaneService.GetPaneViewModels(cur => cur is CostCentersViewModel).ToList();
                if (costCentersViewModel.Count > 0)
                {
                    return (CostCentersViewModel)costCentersViewModel.FirstOrDefault();
                }

                costCentersViewModel = ViewModelCache.GetViewModels(cur => cur is CostCentersViewModel).ToList();

                // The context view model is passed as both operation arguments. A non-null result
                // of another type makes the cast throw.
                var viewModel = (CostCentersViewModel)
                    ViewModelService.ExecuteOperation(
                        ModelServiceId, OperationId,
                        contextViewModel, contextViewModel);

                // Only a newly fetched view model is cached; a view model reused from an open pane
                // returns before this point.
                ViewModelCache.CacheViewModel(viewModel);
                return viewModel;
            }

            finally
            {
                // Because the reset is in finally, it also runs on the early return and when the
                // service call or the cast throws.
                ViewModelService.CursorService.ResetOverrideCursor();
            }

        }
    }
}
