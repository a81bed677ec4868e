/*
 * Exports the revision behind a goal diagram history entry through RevisionService and shows a
 * wait cursor while the export runs. Whether the command can execute depends only on the SXMI
 * export right, not on the entry.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands {
    [CommandRequiredAccessRight(AccessKind.Read)]
    [CommandPositionAttribute(200)]
    public class GoalDiagramHistoryEntryViewExportCommand : ViewModelCommand<GoalDiagramHistoryEntryViewModel> {
        /// <summary>
        /// This right is the single one passed to ExportImportRightsService in CanExecute.
        /// </summary>
        private const ExportImportRights NECESSARY_EXPORT_IMPORT_RIGHTS_SXMI_EXPORT = ExportImportRights.SxmiExport;

        public override void Execute(GoalDiagramHistoryEntryViewModel contextViewModel, object contextView) {
            // The finally block resets the cursor even if ExportRevision throws, so a failed
            // export does not leave the wait cursor in place.
            try {
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof (GoalDiagramHistoryEntryViewModel));
                RevisionService.ExportRevision(contextViewModel.ElementHistoryEntryView);
            } finally {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        /// <summary>
        /// This ignores both the entry and the base check; only the SxmiExport right decides.
        /// </summary>
        public override bool CanExecute(GoalDiagramHistoryEntryViewModel contextViewModel) {
            return ExportImportRightsService.HasNecessaryExportImportRights(NECESSARY_EXPORT_IMPORT_RIGHTS_SXMI_EXPORT);
        }
    }
}
