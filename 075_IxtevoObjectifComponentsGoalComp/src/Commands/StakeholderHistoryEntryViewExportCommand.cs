/*
 * Exports the revision behind a stakeholder history entry through RevisionService and shows a wait
 * cursor during the export. Whether the command can execute depends only on the SXMI export right,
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
    public class StakeholderHistoryEntryViewExportCommand : ViewModelCommand<StakeholderHistoryEntryViewModel> {
        /// <summary>
        /// This is the single right checked in CanExecute.
        /// </summary>
        private const ExportImportRights NECESSARY_EXPORT_IMPORT_RIGHTS_SXMI_EXPORT = ExportImportRights.SxmiExport;

        public override void Execute(StakeholderHistoryEntryViewModel contextViewModel, object contextView) {
            // The finally block resets the cursor even when ExportRevision throws, so a failed
            // export does not leave the wait cursor showing.
            try {
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof (StakeholderHistoryEntryViewModel));
                RevisionService.ExportRevision(contextViewModel.ElementHistoryEntryView);
            } finally {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        /// <summary>
        /// This ignores both the entry and the base check; only the SxmiExport right decides.
        /// </summary>
        public override bool CanExecute(StakeholderHistoryEntryViewModel contextViewModel) {
            return ExportImportRightsService.HasNecessaryExportImportRights(NECESSARY_EXPORT_IMPORT_RIGHTS_SXMI_EXPORT);
        }
    }
}
