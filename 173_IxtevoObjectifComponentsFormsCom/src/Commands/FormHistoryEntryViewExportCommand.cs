/*
 * Exports the revision behind a form history entry through RevisionService while a wait cursor is
 * shown; the command is available only when the SXMI export right is held.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Commands
{
    [CommandRequiredAccessRight(AccessKind.Read)]
    [CommandPosition(200)]
    public class FormHistoryEntryViewExportCommand : ViewModelCommand<FormHistoryEntryViewModel>
    {
        /// <summary>
        /// Export requires the SXMI export right, whatever the state of the view model.
        /// </summary>
        private const ExportImportRights NECESSARY_EXPORT_IMPORT_RIGHTS_SXMI_EXPORT = ExportImportRights.SxmiExport;
                
        public override void Execute(FormHistoryEntryViewModel contextViewModel, object contextView)
        {
            try
            {
                // The override sits inside the try, so the finally resets the cursor even when the
                // export throws.
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(FormHistoryEntryViewModel));

                // Exceptions are not caught here and go on to the caller.
                RevisionService.ExportRevision(contextViewModel.ElementHistoryEntryView);
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        public override bool CanExecute(FormHistoryEntryViewModel contextViewModel)
        {
            // The check uses only the rights service, so the command's availability is the same
            // for every history entry.
            return ExportImportRightsService.HasNecessaryExportImportRights(NECESSARY_EXPORT_IMPORT_RIGHTS_SXMI_EXPORT);
        }
    }
}
