using System;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands
{
    /// <summary>
    /// Represents the command Show for history entry of package dialog
    /// </summary>
    [CommandPosition(0)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [IsSessionContextIndependent]
    public class PackageHistoryEntryViewShowCommand : ProceedToNextViewCmd<PackageHistoryEntryViewModel, PackageDialogModel>
    {
        /// <summary>
        /// Specifies that command is only enabled if revisions are created
        /// </summary>
        /// <param name="contextViewModel">The command allows an instance of PackageHistoryEntryViewModel</param>
        /// <returns>True if command is enabled</returns>
        public override Boolean CanExecute(PackageHistoryEntryViewModel contextViewModel)
        {
            // The cast assumes the session info is always an ObjectifSessionInfo; when revisions
            // are not being created the command is disabled even if the base check passes.
            return base.CanExecute(contextViewModel) && ((ObjectifSessionInfo)ViewModelService.SessionInfo).CreateRevisions;
        }

        /// <summary>
        /// Open Read-Only package dialog
        /// </summary>
        /// <param name="contextViewModel">ViewModel that opens the new view.</param>
        public override PackageDialogModel QueryViewModelToProceed(PackageHistoryEntryViewModel contextViewModel)
        {
            // The dialog is queried for the history entry, so it shows the package as stored in
            // that revision.
            var packageDialogModel = ViewModelService.QueryViewModel<PackageDialogModel>(contextViewModel);
            // A past revision must not be edited through this dialog, so it is always opened
            // read-only.
            packageDialogModel.IsReadOnly = true;
            // The organization flag is only ever set, never cleared, so a model reused from the
            // factory keeps an earlier true value.
            if (WorkspaceService.GetActiveOrganization() != null)
            {
                packageDialogModel.IsContextOrganization = true;
            }
            return packageDialogModel;
        }

        /// <summary>
        /// Shows the view model with its corresponding view in a dialog 
        /// </summary>
        /// <param name="viewModelToShow">ViewModel to show</param>
        protected override void ShowView(PackageDialogModel viewModelToShow)
        {
            // The dialog result is ignored; Show has nothing to save, so only cleanup runs after
            // close.
            ViewModelService.ViewService.ShowDialog(viewModelToShow, null, null, result =>
                {
                    // Removing the ViewModel from the factory must be done in an extra call.
                    ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow);
                    return;
                }
            );
        }
    }
}
