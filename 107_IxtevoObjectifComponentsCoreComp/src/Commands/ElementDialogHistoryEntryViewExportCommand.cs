/*
 * Exports the revision behind one history entry of an element dialog, showing a wait cursor while
 * the export runs. CanExecute allows the command only when ExportImportRightsService reports the
 * SxmiExport export/import right, since the class attribute asks for no access kind. Execute hands
 * the entry's ElementHistoryEntryView to RevisionService.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;

    /// <summary>
    /// Exports a revision.
    /// </summary>
    [CommandPosition(100)]
    [CommandRequiredAccessRight(AccessKind.None)]
    public class ElementDialogHistoryEntryViewExportCommand : ViewModelCommand<ElementDialogHistoryEntryViewModel>
    {
        /// <summary>
        /// This single right is what CanExecute checks, so the command's availability depends on it
        /// rather than on an access kind.
        /// </summary>
        private const ExportImportRights NECESSARY_EXPORT_IMPORT_RIGHTS_SXMI_EXPORT = ExportImportRights.SxmiExport;

        /// <summary>Executes the specified context view model.</summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <param name="contextView">The context view.</param>
        public override void Execute(ElementDialogHistoryEntryViewModel contextViewModel, object? contextView)
        {
            // The cursor override is set inside the try, so the finally resets it even if
            // ExportRevision throws. The exception itself is not caught here and reaches the
            // caller.
            try
            {
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ElementDialogHistoryEntryViewModel));
                RevisionService.ExportRevision(contextViewModel.ElementHistoryEntryView);
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        /// <summary>Determines whether this instance can execute the specified scope.</summary>
        /// <param name="contextViewModel">The context view model.</param>
        public override bool CanExecute(ElementDialogHistoryEntryViewModel contextViewModel)
            => ExportImportRightsService.HasNecessaryExportImportRights(NECESSARY_EXPORT_IMPORT_RIGHTS_SXMI_EXPORT);
    }
}
