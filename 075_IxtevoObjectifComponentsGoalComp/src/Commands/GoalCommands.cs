/*
 * Two commands act on one planned-system history entry: restore and export. Each passes the
 * entry's ElementHistoryEntryView to RevisionService, for RestoreRevision or ExportRevision. Both
 * show a wait cursor while the service runs and reset it in a finally block, so the cursor is
 * reset even when the call throws; the exception itself still reaches the caller. Export is also
 * gated in CanExecute on the session holding the SxmiExport export/import right. Restore relies
 * only on its Create access-right attribute.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using RiaViewModel = Ixtevo.RiaFramework.RiaViewModel;
using CoreViewModels = Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using EntityEnums = Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    [CommandPosition(300)]
    [CommandRequiredAccessRight(AccessKind.Create)]
    public class PlannedSystemHistoryEntryViewRestoreCommand : ViewModelCommand<PlannedSystemHistoryEntryViewModel>
    {
        public override void Execute(PlannedSystemHistoryEntryViewModel contextViewModel, object contextView)
        {
            try
            {
                // The override set here is undone in the finally block, so a failing restore does
                // not leave the wait cursor showing.
                RiaViewModel.ViewModelService.CursorService.StronglyOverrideCursor(RiaViewModel.CursorState.Wait, typeof(GoalHistoryEntryViewModel));
                CoreViewModels.Services.RevisionService.RestoreRevision(contextViewModel.ElementHistoryEntryView);
            }
            finally
            {
                RiaViewModel.ViewModelService.CursorService.ResetOverrideCursor();
            }
        }
    }

    [CommandPosition(400)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class PlannedSystemHistoryEntryViewExportCommand : ViewModelCommand<PlannedSystemHistoryEntryViewModel>
    {
        private const EntityEnums.ExportImportRights NECESSARY_EXPORT_IMPORT_RIGHTS_SXMI_EXPORT = EntityEnums.ExportImportRights.SxmiExport;
        
        public override void Execute(PlannedSystemHistoryEntryViewModel contextViewModel, object contextView)
        {
            try
            {
                RiaViewModel.ViewModelService.CursorService.StronglyOverrideCursor(RiaViewModel.CursorState.Wait, typeof(GoalHistoryEntryViewModel));
                CoreViewModels.Services.RevisionService.ExportRevision(contextViewModel.ElementHistoryEntryView);
            }
            finally
            {
                RiaViewModel.ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        /// <summary>
        /// Availability depends only on the SxmiExport right and never on which entry is selected,
        /// since contextViewModel is not read.
        /// </summary>
        public override bool CanExecute(PlannedSystemHistoryEntryViewModel contextViewModel)
        {
            return CoreViewModels.Services.ExportImportRightsService.HasNecessaryExportImportRights(
                NECESSARY_EXPORT_IMPORT_RIGHTS_SXMI_EXPORT);
        }
    }
}
