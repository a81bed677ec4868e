/*
 * Runs the 'Edit...' command attached to the organization menu context. It uses the base
 * update-with-dialog flow unchanged. The dialog setup only adds a read-only rule. CanExecute
 * offers the command to database administrators, or to users the workspace reports as admin in the
 * current context.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels.Commands
{
    /// <summary>
    /// 'Edit...' command of an <see cref="OrganizationMenuViewModel"/>.
    /// </summary>
    [CommandContext("Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.OrganizationMenuViewModel")]
    [CommandPosition(100)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class OrganizationMenuCommandsEditCommand : UpdateViewWithDialogCmd<ViewModel, OrganizationDialogModel>
    {
        /// <inheritdoc />
        protected override bool GetExecuteAsync(ViewModel contextViewModel, OrganizationDialogModel inputViewModel) => base.GetExecuteAsync(contextViewModel, inputViewModel);

        /// <inheritdoc />
        public override void Execute(ViewModel contextViewModel, object contextView) => base.Execute(contextViewModel, contextView);

        /// <inheritdoc />
        protected override void SetupDialog(ViewModel contextViewModel, OrganizationDialogModel dialogModel)
        {
            // Base setup runs first, so the read-only rule below is applied after it and is not
            // overwritten by it.
            base.SetupDialog(contextViewModel, dialogModel);

            // Only an explicit false triggers read-only. Otherwise IsReadOnly keeps whatever value
            // the base setup left.
            if (dialogModel.HasWriteAccessKind == false)
            {
                dialogModel.IsReadOnly = true;
            }
        }

        /// <inheritdoc />
        public override bool CanExecute(ViewModel contextViewModel)
            => contextViewModel != null
               && (ApplicationService.ActiveDatabaseUser?.IsAdministrator == true
                   || WorkspaceService.CurrentUserIsAdminInContext());
    }
}
