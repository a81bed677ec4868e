/*
 * Provides three commands on one history entry of a block operation. Show queries a
 * BlockOperationDialogModel for the entry, marks it read-only, shows it as a dialog and removes it
 * from the factory when the dialog closes. Restore and export pass the entry's element history
 * view to RevisionService under a wait cursor that is reset in a finally block. Export is enabled
 * only when the user holds the SXMI export right.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    /// <summary>
    /// Command for showing historic revision
    /// </summary>
    [CommandPosition(100)]
    [CommandRequiredAccessRightAttribute(AccessKind.Read)]
    [IsSessionContextIndependent]
    public class BlockOperationHistoryEntryViewShowCommand : 
      ProceedToNextViewCmd<BlockOperationHistoryEntryViewModel, BlockOperationDialogModel>
    {
        /// <inheritdoc />
        public override BlockOperationDialogModel QueryViewModelToProceed(BlockOperationHistoryEntryViewModel contextViewModel)
        {
            // The dialog model is queried with the history entry as its source, so it shows that
            // historic state rather than the current one.
            var vm = ViewModelService.QueryViewModel<BlockOperationDialogModel>(contextViewModel);
            // Read-only keeps the historic revision from being edited through this dialog.
            vm.IsReadOnly = true;
            return vm;
        }

        /// <inheritdoc />
        protected override void ShowView(BlockOperationDialogModel viewModelToShow)
        {
            // No context view or model is passed; the result callback removes the dialog model
            // from the factory once the dialog closes, whatever the result.
            ViewModelService.ViewService.ShowDialog(viewModel: viewModelToShow, contextView: null, contextViewModel: null, result: result => ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow));
        }
    }

    /// <summary>
    /// Command for restoring historic revision
    /// </summary>
    [CommandPosition(200)]
    [CommandRequiredAccessRightAttribute(AccessKind.Write)]
    public class BlockOperationHistoryEntryViewRestoreCommand : ViewModelCommand<BlockOperationHistoryEntryViewModel>
    {
        /// <inheritdoc />
        public override void Execute(BlockOperationHistoryEntryViewModel contextViewModel, object contextView)
        {
            try
            {
                // The wait cursor is keyed to BlockOperationHistoryEntryViewModel and stays while
                // the restore runs.
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(BlockOperationHistoryEntryViewModel));
                CoreComponent.CoreViewModels.Services.RevisionService.RestoreRevision(contextViewModel.ElementHistoryEntryView);
            }
            finally
            {
                // Reset in finally so an exception from RestoreRevision does not leave the wait
                // cursor in place.
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }
    }

    /// <summary>
    /// Command for exporting historic revision
    /// </summary>
    [CommandPosition(300)]
    [CommandRequiredAccessRightAttribute(AccessKind.Read)]
    public class BlockOperationHistoryEntryViewExportCommand : ViewModelCommand<BlockOperationHistoryEntryViewModel>
    {
        /// <summary>
        /// Exporting needs the SXMI export right, even though the command itself only needs
        /// read access.
        /// </summary>
        private const EntityComponent.EntityEnums.ExportImportRights NECESSARY_EXPORT_IMPORT_RIGHTS_SXMI_EXPORT =
          EntityComponent.EntityEnums.ExportImportRights.SxmiExport;
        /// <inheritdoc />
        public override void Execute(BlockOperationHistoryEntryViewModel contextViewModel, object contextView)
        {
            try
            {
                // Same cursor handling as restore: the wait cursor is set before the export and
                // reset in finally even if it fails.
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(BlockOperationHistoryEntryViewModel));
                CoreComponent.CoreViewModels.Services.RevisionService.ExportRevision(contextViewModel.ElementHistoryEntryView);
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        /// <inheritdoc />
        public override bool CanExecute(BlockOperationHistoryEntryViewModel contextViewModel)
        {
            // CanExecute ignores the context model and the base rules; enablement depends only on
            // whether the user has the SXMI export right.
            var result = CoreComponent.CoreViewModels.Services.ExportImportRightsService.HasNecessaryExportImportRights(
             NECESSARY_EXPORT_IMPORT_RIGHTS_SXMI_EXPORT);
            return result;
        }
    }
}
