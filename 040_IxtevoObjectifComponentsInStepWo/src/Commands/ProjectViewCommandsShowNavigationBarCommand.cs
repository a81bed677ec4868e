/*
 * Shows the active project's navigation bar as a navigation pane when run from a project view.
 * Execute gets the view model through Init, which reuses a navigation bar view model the factory
 * already holds for the project's entity and refreshes it. Otherwise Init queries a new one and
 * applies its settings before the pane is opened.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewDatas;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewModels.Commands
{
    [CommandContext("Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.ProjectViewModel")]
    [CommandPosition(position: 100)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [WorkspaceMenuCommand(
        "TopicsGroup",
        commandWeight: 10)]
    public class ProjectViewCommandsShowNavigationBarCommand
        : ProceedToNextViewCmd<ViewModel, NavigationBarViewModel>
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            var viewModelToShow = Init(contextViewModel, contextView);

            // The pane is opened as the only navigation pane of its view model.
            WpfViewService.PaneService.OpenNavigationPane(
                viewModelToShow,
                allowMultiple: false);
        }

        public override bool CanExecute(ViewModel contextViewModel)
        {
            // Any view model that is not a project view model is rejected, and among projects only
            // the active one qualifies.
            if (contextViewModel is not ProjectViewModel)
            {
                return false;
            }

            return WorkspaceService.IsActiveProject(contextViewModel.EntityId);
        }

        public ViewModel Init(ViewModel contextViewModel, object contextView)
        {
            // The key combines the navigation bar view data type with the project's entity id, so
            // the lookup finds only a bar built for this same project.
            var viewDataId = new ViewDataId(
                typeof(NavigationBarViewData),
                contextViewModel.EntityId);

            if (ViewModelFactory.TryGetViewModel<NavigationBarViewModel>(null, viewDataId, out var viewModel))
            {
                // A cached instance is refreshed instead of queried again. Settings are applied
                // only to newly queried instances, not to reused ones.
                ViewModelService.RefreshViewModel(viewModel);

                return viewModel;
            }

            return QueryNavigationBarViewModel(contextViewModel);
        }

        public NavigationBarViewModel QueryNavigationBarViewModel(
                ViewModel contextViewModel)
        {
            var viewModel = ViewModelService.QueryViewModel<NavigationBarViewModel>(contextViewModel);
            // The query may return null. In that case settings are skipped and null goes back to
            // Execute.
            viewModel?.ApplySettings();

            return viewModel;
        }
    }
}
