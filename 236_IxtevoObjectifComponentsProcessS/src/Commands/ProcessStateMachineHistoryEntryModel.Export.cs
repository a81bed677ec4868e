/*
 * Exports the revision behind a state machine history entry and shows a busy cursor while
 * RevisionService runs. The cursor is reset in a finally block, so an exception during export does
 * not leave it busy. CanExecute depends only on whether the current user holds the SXMI export
 * right, not on the selected entry.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels.Commands
{
    [CommandPosition(200)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class ProcessStateMachineHistoryEntryExportCommand : ViewModelCommand<ProcessStateMachineHistoryEntryModel>
    {
        /// <summary>
        /// Checked in CanExecute through ExportImportRightsService; this is separate from the Read
        /// access right declared on the class.
        /// </summary>
        const ExportImportRights NECESSARY_EXPORT_IMPORT_RIGHTS_SXMI_EXPORT = ExportImportRights.SxmiExport;

        public override void Execute(ProcessStateMachineHistoryEntryModel contextViewModel, object contextView)
        {
            try
            {
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Busy, typeof(ProcessStateMachineHistoryEntryModel));
                RevisionService.ExportRevision(contextViewModel.ElementHistoryEntryView);
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        public override bool CanExecute(ProcessStateMachineHistoryEntryModel contextViewModel)
        {
            return ExportImportRightsService.HasNecessaryExportImportRights(NECESSARY_EXPORT_IMPORT_RIGHTS_SXMI_EXPORT);
        }
    }
}
