/*
 * Shows the active workspace organization's navigation bar as a navigation pane when run from an
 * organization view. Unlike the project command, it overrides only the display step and the query
 * depth, and leaves getting the view model to the base command.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewModels.Commands
{
    [CommandContext("Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.WorkspaceOrganizationViewModel")]
    [CommandPosition(position: 100)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [WorkspaceMenuCommand(
        "TopicsGroup",
        commandWeight: 10)]
    public class WorkspaceOrganizationCommandsShowOrganizationNavigationBarCommand
        : ProceedToNextViewCmd<ViewModel, OrganizationNavigationBarViewModel>
    {
        protected override void ShowView(OrganizationNavigationBarViewModel viewModelToShow)
        {
            // The pane is opened as the only navigation pane of its view model, as for projects.
            WpfViewService.PaneService.OpenNavigationPane(
               viewModelToShow,
               allowMultiple: false);
        }

        public override bool CanExecute(ViewModel contextViewModel)
        {
            // Only the view model of the active organization enables the command, and any other
            // view model type is rejected.
            if (contextViewModel is not WorkspaceOrganizationViewModel)
            {
                return false;
            }

            return WorkspaceService.IsActiveOrganization(contextViewModel.EntityId);
        }

        /// <summary>
        /// Replaces the base class's query depth with the fixed value 32767.
        /// </summary>
        protected override int ViewModelQueryDepth => 32767;
    }
}
