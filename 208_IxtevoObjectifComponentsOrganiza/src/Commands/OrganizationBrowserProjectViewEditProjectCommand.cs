/*
 * Runs the 'Edit Project' command for an organization-browser project node. Execute queries the
 * project dialog, shows it, and then either applies the edited values or runs the cancel handling.
 * The dialog is disposed in every case. SetupDialog decides whether the dialog can be edited,
 * based on the active workspace organization.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels.Commands
{
    /// <summary>
    /// 'Edit Project' command of an <see cref="OrganizationBrowserProjectViewModel"/>.
    /// </summary>
    [CommandRequiredAccessRight(AccessKind.Write)]
    [CommandPosition(500)]
    public class OrganizationBrowserProjectViewEditProjectCommand : UpdateViewWithDialogCmd<OrganizationBrowserProjectViewModel, ProjectDialogModel>
    {
        /// <inheritdoc />
        protected override bool GetExecuteAsync(OrganizationBrowserProjectViewModel contextViewModel, ProjectDialogModel inputViewModel) => base.GetExecuteAsync(contextViewModel, inputViewModel);

        /// <inheritdoc />
        public override void Execute(OrganizationBrowserProjectViewModel contextViewModel, object contextView)
        {
            // A null dialog from QueryDialog ends the command before anything is shown or
            // disposed.
            ProjectDialogModel dialogModel = QueryDialog(contextViewModel);
            if (dialogModel == null)
            {
                return;
            }

            // The finally block runs OnDisposeDialog even when showing the dialog or updating
            // throws.
            try
            {
                // A true result from ShowDialog leads to the update; any other result takes the
                // cancel path.
                if (ViewModelService.ViewService.ShowDialog(dialogModel, contextView))
                {
                    var executeAsync = GetExecuteAsync(contextViewModel, dialogModel);
                    UpdateDialogModel(contextViewModel, dialogModel, executeAsync);
                }
                else
                {
                    OnCancelDialog(dialogModel);
                }
            }
            finally
            {
                OnDisposeDialog(dialogModel);
            }
        }

        /// <inheritdoc />
        protected override void SetupDialog(OrganizationBrowserProjectViewModel contextViewModel, ProjectDialogModel dialogModel)
        {
            WorkspaceOrganizationViewModel activeOrg = WorkspaceService.GetActiveOrganization() as WorkspaceOrganizationViewModel;
            // If there is no active organization, or it is not a WorkspaceOrganizationViewModel,
            // the null-conditional compares null with true, so isOrgAdmin is false.
            bool isOrgAdmin = activeOrg?.CurrentUserIsAdminInContext == true;
            // Editable only for an organization admin whose write access is not false. For
            // example, admin with HasWriteAccessKind false gives read-only, and a non-admin is
            // always read-only.
            dialogModel.IsReadOnly = !isOrgAdmin || dialogModel.HasWriteAccessKind == false;
        }
    }
}
