/*
 * Adds a create-package command to the organization browser: it builds an empty package dialog
 * from the browser's view model and shows it, with the dialog flagged as belonging to an
 * organization context. The constructor passes "AdditionalChildren" to the base create command,
 * and the generic argument OrgPackageViewModel names the organization package view model type; how
 * both are used is left to the base class. Execute ignores the dialog result, so persisting
 * happens through the dialog's own save commands, such as PackageDialogSaveCommand.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using EntityId = Ixtevo.RiaFramework.RiaViewData.EntityId;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands
{
    /// <summary>
    /// Command <see cref="OrganizationBrowserViewCommandsCreatePackageCommand"/>, which creates a new <see cref="IPackage"/> in the context of a <see cref="IOrganization"/>.
    /// </summary>
    [CommandContext("Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels.OrganizationBrowserViewModel")]
    [CommandPosition(100)]
    public class OrganizationBrowserViewCommandsCreatePackageCommand : CreateViewWithDialogCmd<ViewModel, PackageDialogModel, OrgPackageViewModel>
    {
        /// <summary>
        /// Constructor for <see cref="OrganizationBrowserViewCommandsCreatePackageCommand"/>.
        /// </summary>
        public OrganizationBrowserViewCommandsCreatePackageCommand() : base("AdditionalChildren")
        {
        }

        ///<inheritdoc cref="CreateViewWithDialogCmd{TContextViewModel,TInputViewModel}.GetExecuteAsync"/> 
        protected override bool GetExecuteAsync(ViewModel contextViewModel, PackageDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        /// <summary>
        /// Executes the command <see cref="OrganizationBrowserViewCommandsCreatePackageCommand"/>.
        /// </summary>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // InitViewModel creates a fresh dialog with the browser view model as its context; the
            // trailing null argument is passed explicitly, while the specification and system
            // browser variants use the two-argument overload.
            PackageDialogModel dialogViewModel = ViewModelService.InitViewModel<PackageDialogModel>(contextViewModel, DialogModelQueryDepth, null);
            // Set unconditionally because this command is bound to the organization browser
            // context; PackageDialogSaveCommand picks OrgPackageViewModel or
            // SystemPackageViewModel from OwnerEntityId, not from this flag.
            dialogViewModel.IsContextOrganization = true;

            // The boolean result is discarded, so nothing further happens here whether the user
            // confirms or cancels.
            ViewModelService.ViewService.ShowDialog(dialogViewModel, contextView);
        }
    }
}
