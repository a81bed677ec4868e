/*
 * Exports the revision behind a directory product history entry through RevisionService while a
 * wait cursor is shown. The command is offered only when three checks all pass: the base check,
 * the session's CreateRevisions flag, and the SxmiExport export/import right.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;


namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Commands
{
    [CommandPosition(400)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class DirectoryProductHistoryEntryViewExportCommand : ViewModelCommand<DirectoryProductHistoryEntryViewModel>
    {
        /// <summary>
        /// Right passed to ExportImportRightsService in CanExecute; without it the command is not
        /// offered.
        /// </summary>
        private const ExportImportRights NECESSARY_EXPORT_IMPORT_RIGHTS_SXMI_EXPORT = ExportImportRights.SxmiExport;

        public override bool CanExecute(DirectoryProductHistoryEntryViewModel contextViewModel)
        {
            // The cast requires the session info to be an ObjectifSessionInfo, otherwise it
            // throws; the && chain stops at the first false check.
            return base.CanExecute(contextViewModel) && ((ObjectifSessionInfo)ViewModelService.SessionInfo).CreateRevisions && ExportImportRightsService.HasNecessaryExportImportRights(NECESSARY_EXPORT_IMPORT_RIGHTS_SXMI_EXPORT);
        }

        public override void Execute(DirectoryProductHistoryEntryViewModel contextViewModel, object contextView)
        {
            try
            {
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(DirectoryProductHistoryEntryViewModel));
                RevisionService.ExportRevision(contextViewModel.ElementHistoryEntryView);
            }
            finally
            {
                // Runs in finally so the wait cursor is reset even when the export throws.
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }
    }
}
