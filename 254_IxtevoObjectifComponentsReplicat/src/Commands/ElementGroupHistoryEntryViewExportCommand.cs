/*
 * Exports the revision behind an element group history entry through RevisionService and shows a
 * wait cursor while the export runs. Whether the command is available depends only on the user's
 * export/import rights.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

using RevisionService = Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services.RevisionService;
using ExportImportRightsService = Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services.ExportImportRightsService;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.Commands
{
    [CommandPosition(400)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class ElementGroupHistoryEntryViewExportCommand : ViewModelCommand<ElementGroupHistoryEntryViewModel>
    {
        /// <summary>
        /// Necessary <see cref="ExportImportRights"/> to execute command when exporting to SysMLi.
        /// </summary>
        private const ExportImportRights NECESSARY_EXPORT_IMPORT_RIGHTS_SXMI_EXPORT = ExportImportRights.SxmiExport;

        public override void Execute(ElementGroupHistoryEntryViewModel contextViewModel, object contextView)
        {
            try
            {
                // The cursor override is tied to the history entry view model type and is undone
                // in the finally block, so an exception from the export still restores the cursor.
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ElementGroupHistoryEntryViewModel));
                RevisionService.ExportElementGroupRevision(contextViewModel.ElementHistoryEntryView);
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        public override bool CanExecute(ElementGroupHistoryEntryViewModel contextViewModel)
        {
            // base.CanExecute is not consulted, so the SxmiExport right alone enables the command.
            return ExportImportRightsService.HasNecessaryExportImportRights(NECESSARY_EXPORT_IMPORT_RIGHTS_SXMI_EXPORT);
        }
    }
}
