/*
 * Runs the 'Show Organization Browser' command of a workspace organization menu entry. CanExecute
 * allows it only when the context is a WorkspaceOrganizationViewModel that is also the active
 * organization. Execute then reads the active organization from the workspace, not from the
 * context. It opens a browser pane for that organization.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels.Commands
{
    /// <summary>
    /// 'Show Organization Browser' command of an <see cref="WorkspaceOrganizationViewModel"/>.
    /// </summary>
    [CommandContext("Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.WorkspaceOrganizationViewModel")]
    [WorkspaceMenuCommand("BrowserGroup", 10)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [CommandPosition(100)]
    public class WorkspaceOrganizationCommandsShowOrganizationBrowserCommand : ProceedToNextViewCmd<ViewModel, OrganizationBrowserViewModel>
    {
        /// <inheritdoc />
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // The context view model is not used; the active organization from the workspace
            // decides what is shown.
            ViewModel activeOrg = WorkspaceService.GetActiveOrganization();

            // Without an active organization the command does nothing.
            if (activeOrg != null)
            {
                // Obtains the organization browser view model for the active organization and
                // opens it in a browser pane.
                OrganizationBrowserViewModel viewModel = ViewModelService.QueryViewModel<OrganizationBrowserViewModel>(activeOrg);
                WpfViewService.PaneService.OpenBrowserPane(viewModel);
            }
        }

        /// <inheritdoc />
        public override bool CanExecute(ViewModel contextViewModel)
        {
            // Any other context type, including null, disables the command.
            if (!(contextViewModel is WorkspaceOrganizationViewModel))
            {
                return false;
            }

            // Only the active organization's menu entry can open the browser.
            return WorkspaceService.IsActiveOrganization(contextViewModel.EntityId);
        }
    }
}
