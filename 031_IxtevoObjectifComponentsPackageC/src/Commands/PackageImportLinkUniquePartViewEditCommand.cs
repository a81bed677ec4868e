/*
 * Edits a package import from its link part view. Execute queries the import dialog for the linked
 * PackageImport and shows it read-only when the user lacks write access. On confirmation the edits
 * are applied through UpdateViewModelAndQueryResult. The dialog instance is removed from the view
 * model factory whichever way it closes.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands
{
    /// <Summary>
    ///   Command <see cref="PackageImportLinkUniquePartViewEditCommand"/>, which opens <see cref="PackageImportDialog"/> to edit existing <see cref="ImportElement"/>.
    /// </Summary>
    [CommandRequiredAccessRight(AccessKind.Write)]
    [CommandPosition(900)]
    public class PackageImportLinkUniquePartViewEditCommand : UpdateViewWithDialogCmd<PackageImportLinkUniquePartViewModel, PackageImportDialogModel>
    {
        ///<inheritdoc cref="UpdateViewWithDialogCmd{TContextViewModel,TDialogViewModel}.GetExecuteAsync"/>  
        protected override bool GetExecuteAsync(PackageImportLinkUniquePartViewModel contextViewModel, PackageImportDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        /// <Summary>
        ///  Executes the edit command for <see cref="PackageImportLinkUniquePartViewEditCommand"/>.
        /// </Summary>
        public override void Execute(PackageImportLinkUniquePartViewModel contextViewModel, object contextView)
        {
            // The dialog is queried for the linked PackageImport, not for the link view model
            // itself, with a query depth of 0.
            PackageImportDialogModel dialogViewModel = ViewModelService.QueryViewModel<PackageImportDialogModel>(contextViewModel.PackageImport, 0);
            // Without write access the dialog still opens, but read-only.
            dialogViewModel.IsReadOnly = !dialogViewModel.HasWriteAccessKind;

            // ShowDialog blocks until the user closes the dialog; true means the edits were
            // confirmed.
            if (ViewModelService.ViewService.ShowDialog(dialogViewModel, contextView))
            {
                // Removal comes before the update here, and in the cancel branch it is the only
                // step, so the dialog is deregistered on either outcome.
                ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogViewModel);
                // The base decides whether the update runs asynchronously, and the context view
                // model is refreshed with the result.
                bool asyncExecution = GetExecuteAsync(contextViewModel, dialogViewModel);
                ViewModelService.UpdateViewModelAndQueryResult(contextViewModel, dialogViewModel, asyncExecution);
            }
            else
            {
                ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogViewModel);
            }
        }
    }
}
