/*
 * Exports the revision behind a system context element history entry through RevisionService, with
 * a wait cursor shown meanwhile. Whether it can execute depends only on the SXMI export right,
 * whatever the entry.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands {
    [CommandRequiredAccessRight(AccessKind.Read)]
    [CommandPositionAttribute(200)]
    public class SystemContextElementHistoryEntryExportCommand : ViewModelCommand<SystemContextElementHistoryEntryModel> {
        /// <summary>
        /// This is the single right passed to ExportImportRightsService in CanExecute.
        /// </summary>
        private const ExportImportRights NECESSARY_EXPORT_IMPORT_RIGHTS_SXMI_EXPORT = ExportImportRights.SxmiExport;

        public override void Execute(SystemContextElementHistoryEntryModel contextViewModel, object contextView) {
            // The finally block resets the cursor even when ExportRevision throws, so a failed
            // export does not leave the wait cursor in place.
            try {
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof (SystemContextElementHistoryEntryModel));
                RevisionService.ExportRevision(contextViewModel.ElementHistoryEntryView);
            } finally {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        /// <summary>
        /// This ignores the entry and the base check; only the SxmiExport right decides.
        /// </summary>
        public override bool CanExecute(SystemContextElementHistoryEntryModel contextViewModel) {
            return ExportImportRightsService.HasNecessaryExportImportRights(NECESSARY_EXPORT_IMPORT_RIGHTS_SXMI_EXPORT);
        }
    }
}
