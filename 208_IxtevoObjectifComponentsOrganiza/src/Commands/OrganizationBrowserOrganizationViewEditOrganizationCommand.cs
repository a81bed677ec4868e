/*
 * Edit command for an organization node that requires the Write access right. It leaves the whole
 * dialog flow to the update-with-dialog base class and only adjusts the dialog once it is set up,
 * making it read-only when the loaded organization lacks write access.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels;
using Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels.Commands

{
    [CommandPosition(700)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class OrganizationBrowserOrganizationViewEditOrganizationCommand : UpdateViewWithDialogCmd<OrganizationBrowserOrganizationViewModel, OrganizationDialogModel>
    {
        protected override bool GetExecuteAsync(OrganizationBrowserOrganizationViewModel contextViewModel, OrganizationDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        public override void Execute(OrganizationBrowserOrganizationViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        protected override void SetupDialog(OrganizationBrowserOrganizationViewModel contextViewModel, OrganizationDialogModel dialogModel)
        {
            base.SetupDialog(contextViewModel, dialogModel);
            // Runs after base.SetupDialog, so the access flag comes from the dialog model the base
            // has set up. IsReadOnly is only ever set to true here and is never reset.
            if (!dialogModel.HasWriteAccessKind)
            {
                dialogModel.IsReadOnly = true;
            }
        }
    }
}
