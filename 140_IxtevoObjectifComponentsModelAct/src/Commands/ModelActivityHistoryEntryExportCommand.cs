/*
 * Exports an activity history entry through RevisionService, using the entry's
 * ElementHistoryEntryView, with a wait cursor that is reset in a finally block. Whether it can run
 * depends only on the SxmiExport export/import right, the same way as the diagram history export
 * command.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Commands
{
    [CommandPosition(200)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class ModelActivityHistoryEntryExportCommand : ViewModelCommand<ModelActivityHistoryEntryModel>
    {
        /// <summary>
        /// The single export/import right that CanExecute checks.
        /// </summary>
        const ExportImportRights NECESSARY_EXPORT_IMPORT_RIGHTS_SXMI_EXPORT = ExportImportRights.SxmiExport;
        public override void Execute(ModelActivityHistoryEntryModel contextViewModel, object contextView)
        {
            try
            {
                // Set inside the try, so the finally block clears it even when the export throws.
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ModelActivityHistoryEntryModel));
                RevisionService.ExportRevision(contextViewModel.ElementHistoryEntryView);
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }
        
        public override bool CanExecute(ModelActivityHistoryEntryModel contextViewModel)
        {
            // Neither the context view model nor base.CanExecute is consulted.
            return ExportImportRightsService.HasNecessaryExportImportRights(NECESSARY_EXPORT_IMPORT_RIGHTS_SXMI_EXPORT);
        }
    }
}
