/*
 * Edits a package merge from its link part view. Execute queries the merge dialog for the linked
 * PackageMerge, shows it, and makes it read-only when write access is missing. When the user
 * confirms, the edits are written back through UpdateViewModelAndQueryResult. Either way, the
 * dialog is removed from the view model factory after it closes.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands
{
    /// <Summary>
    ///   Command <see cref="PackageMergeLinkUniquePartViewEditCommand"/>, which opens <see cref="PackageMergeDialog"/> to edit existing <see cref="MergeElement"/>.
    /// </Summary>
    [CommandRequiredAccessRight(AccessKind.Write)]
    [CommandPosition(900)]
    public class PackageMergeLinkUniquePartViewEditCommand : UpdateViewWithDialogCmd<PackageMergeLinkUniquePartViewModel, PackageMergeDialogModel>
    {
        ///<inheritdoc cref="UpdateViewWithDialogCmd{TContextViewModel,TDialogViewModel}.GetExecuteAsync"/>  
        protected override bool GetExecuteAsync(PackageMergeLinkUniquePartViewModel contextViewModel, PackageMergeDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        /// <Summary>
        ///  Executes the edit command for <see cref="PackageMergeLinkUniquePartViewEditCommand"/>.
        /// </Summary>
        public override void Execute(PackageMergeLinkUniquePartViewModel contextViewModel, object contextView)
        {
            // The dialog is built for the linked PackageMerge, not for the link view model, with a
            // query depth of 0.
            PackageMergeDialogModel dialogViewModel = ViewModelService.QueryViewModel<PackageMergeDialogModel>(contextViewModel.PackageMerge, 0);
            // Missing write access still opens the dialog, but read-only.
            dialogViewModel.IsReadOnly = !dialogViewModel.HasWriteAccessKind;

            // Returns once the dialog closes; true means the user confirmed.
            if (ViewModelService.ViewService.ShowDialog(dialogViewModel, contextView))
            {
                // Deregistered before the update is applied; the cancel branch below only
                // deregisters.
                ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogViewModel);
                // The base chooses between an asynchronous and a synchronous update, and the link
                // view model is refreshed with the result.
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
