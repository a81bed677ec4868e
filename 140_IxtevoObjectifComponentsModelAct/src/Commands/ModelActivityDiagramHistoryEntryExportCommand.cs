/*
 * Exports a history entry of an activity diagram through RevisionService, using the entry's
 * ElementHistoryEntryView, with a wait cursor that is reset in a finally block. Whether it can run
 * depends only on the user holding the SxmiExport export/import right.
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
    public class ModelActivityDiagramHistoryEntryExportCommand : ViewModelCommand<ModelActivityDiagramHistoryEntryModel>
    {
        /// <summary>
        /// The single export/import right that CanExecute checks.
        /// </summary>
        const ExportImportRights NECESSARY_EXPORT_IMPORT_RIGHTS_SXMI_EXPORT = ExportImportRights.SxmiExport;
        public override void Execute(ModelActivityDiagramHistoryEntryModel contextViewModel, object contextView)
        {                    
            try
            {
                // Set inside the try, so the cursor is reset even if setting it or the export
                // throws.
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ModelActivityDiagramHistoryEntryModel));  
                RevisionService.ExportRevision(contextViewModel.ElementHistoryEntryView);   
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();               
            }               
        }
        
        public override bool CanExecute(ModelActivityDiagramHistoryEntryModel contextViewModel)
        {
            // Neither the context view model nor base.CanExecute is consulted; only the SxmiExport
            // right decides.
            return ExportImportRightsService.HasNecessaryExportImportRights(NECESSARY_EXPORT_IMPORT_RIGHTS_SXMI_EXPORT);
        }
    }
}
