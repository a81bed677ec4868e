/*
 * Provides the write-access edit command for packages and package revisions. Querying, showing and
 * applying the dialog come from the generic update-with-dialog base, and this class only adjusts
 * the queried dialog. The dialog becomes read-only when the user lacks write access or the target
 * is a revision, and it is flagged as an organization context whenever the workspace has an active
 * organization. Redirection is delegated to the context view model's extension using
 * DevianceContextEntityId, the same id that drives the read-only decision.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using EntityId = Ixtevo.RiaFramework.RiaViewData.EntityId;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands
{
    /// <summary>
    /// Command <see cref="PackageCommandsEditPackageCommand"/>, which edits an existing <see cref="IPackage"/> or <see cref="IPackageRevision"/>.
    /// </summary>
    [CommandRequiredAccessRight(AccessKind.Write)]
    [CommandPosition(100)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage")]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IPackageRevision")]
    public class PackageCommandsEditPackageCommand : GenericUpdateViewWithDialogCmd<PackageDialogModel>
    {
        /// <inheritdoc cref="IProceedCommandUpdateViewWithDialog{TContextViewModel}.IsViewModelCommandRedirected"/>       
        public override bool IsViewModelCommandRedirected(ViewModel contextViewModel, bool areModifierKeysPressed, out IViewModelCommand redirectionCommand)
        {
            // The context view model decides from the target entity id and the modifier keys
            // whether another command should run instead; that command comes back through
            // redirectionCommand.
            return contextViewModel.IsViewModelCommandRedirected(this.DevianceContextEntityId, areModifierKeysPressed, out redirectionCommand);
        }

        ///<inheritdoc cref="UpdateViewWithDialogCmd{TContextViewModel,TDialogViewModel}.GetExecuteAsync"/>  
        protected override bool GetExecuteAsync(ViewModel contextViewModel, PackageDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        /// <summary>
        /// Executes the command <see cref="PackageCommandsEditPackageCommand"/>.
        /// </summary>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        /// <inheritdoc cref="UpdateViewWithDialogCmd{TContextViewModel,TDialogViewModel}.QueryDialog"/>
        public override PackageDialogModel QueryDialog(ViewModel contextViewModel)
        {
            // Starts from the dialog the base query supplies, then adjusts its flags before
            // returning it.
            PackageDialogModel dialogViewModel = base.QueryDialog(contextViewModel);
            // Example: an entity id of kind EntityRevision opens read-only even when
            // HasWriteAccessKind is true; a current package with write access stays editable.
            dialogViewModel.IsReadOnly = !dialogViewModel.HasWriteAccessKind || DevianceContextEntityId.EntityIdKind == EntityIdKind.EntityRevision;
            // The flag follows the workspace's active organization rather than the package's own
            // owner, so the same package may open with or without it; this method only ever sets
            // it to true and never clears it.
            if (WorkspaceService.GetActiveOrganization() != null)
            {
                dialogViewModel.IsContextOrganization = true;
            }
            return dialogViewModel;
        }
    }
}
